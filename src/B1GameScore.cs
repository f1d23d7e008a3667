/*
 * Holds the per-stage combat tallies for the scene and mirrors some of them onto dfLabels: the
 * gold, combo, reward-box, infinity-point and score setters store the value and write it into the
 * matching label. Awake registers the instance as B1GlobalHelper.ScoreObject and clears the
 * counters through ChangedLevel. It then reads the game mode from B1SceneDataBridge to set the
 * reward-box limit, the reward icon and whether the score label shows. Player hits reported
 * through AddDamageTotal are summed into four lists indexed by the player's DeployIndex, split by
 * boss versus other NPC and by skill versus normal damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1GameScore : MonoBehaviour
{
    [SerializeField]
    private dfLabel labelGold;
    [SerializeField]
    private dfLabel labelCombo;

    [SerializeField]
    private dfLabel dropRewardItemLabel;
    [SerializeField]
    private dfSprite dropRewardItemIcon;

    [SerializeField]
    private dfLabel GameScoreLabel;

    private int _rewardBoxCount = 0;
    /// <summary>
    /// Shares dropRewardItemLabel with RewardBoxMaxCount, so both setters print "count/max" from
    /// the two fields; e.g. count 2 with max 5 shows "2/5".
    /// </summary>
    public int RewardBoxCount
    {
        get { return _rewardBoxCount; }
        set
        {
            _rewardBoxCount = value;

            B1GlobalHelper.SetText(dropRewardItemLabel, B1StringHelper.StrBuilder.Append(_rewardBoxCount).Append("/").Append(_rewardBoxMaxCount).ToString(), true);
        }
    }

    private int _rewardBoxMaxCount = 0;
    /// <summary>
    /// Setting the limit redraws the same "count/max" text, so the current count shown is whatever
    /// _rewardBoxCount holds at that moment.
    /// </summary>
    public int RewardBoxMaxCount
    {
        get { return _rewardBoxMaxCount; }
        set
        {
            _rewardBoxMaxCount = value;

            B1GlobalHelper.SetText(dropRewardItemLabel, B1StringHelper.StrBuilder.Append(_rewardBoxCount).Append("/").Append(_rewardBoxMaxCount).ToString(), true);
        }
    }

    private int _infinityPoint = 0;
    /// <summary>
    /// Writes into the same label as the reward-box pair and replaces its "count/max" text with the
    /// bare number. In infinity mode Awake sets RewardBoxMaxCount to 3 and then InfinityPoint to 0,
    /// so the label ends as "0".
    /// </summary>
    public int InfinityPoint
    {
        get { return _infinityPoint; }
        set
        {
            _infinityPoint = value;

            B1GlobalHelper.SetText(dropRewardItemLabel, _infinityPoint.ToString(), true);
        }
    }

    private int _SpawnedOwnerWaveCount = 0;
    public int SpawnedOwnerWaveCount
    {
        get { return _SpawnedOwnerWaveCount; }
        set
        {
            _SpawnedOwnerWaveCount = value;
        }
    }

    private int kill = 0;
    public int killprop
    {
        get { return kill; }
        set
        {
            kill = value;
        }
    }

    private float gold = 0;
    /// <summary>
    /// The label shows the value rounded down, e.g. 12.7 gold displays as "12", while the stored
    /// float keeps the fraction.
    /// </summary>
    public float goldprop
    {
        get { return gold; }
        set
        {
            gold = value;
            B1GlobalHelper.SetText(labelGold, Mathf.Floor(gold).ToString(), true);
            
        }
    }

    private int score = 0;
    public int _score
    {
        get { return score; }
        set
        {
            score = value;
        }
    }

    private int viewScore = 0;

    private int combo = 0;
    /// <summary>
    /// Also raises maxCombo to the highest combo seen, so the best run survives a later reset of
    /// the combo to 0. Without a combo label only the tallies change.
    /// </summary>
    public int _combo
    {
        get { return combo; }
        set
        {
            combo = value;
            maxCombo = Mathf.Max(maxCombo, combo);
            if (labelCombo != null)
            {
                // A combo of 0 hides the label; a positive value shows "N COMBO" and replays the
                // B1DamageFloatingController on the label.
                B1GlobalHelper.SetVisible(labelCombo, combo > 0 ? true : false);
                B1GlobalHelper.SetText(labelCombo, B1StringHelper.StrBuilder.Append(combo).Append(" COMBO").ToString(), true);

                if (combo > 0)
                {
                    B1DamageFloatingController floatingController = B1ObjectHelper.GetSafeComponent<B1DamageFloatingController>(labelCombo);
                    floatingController.Play();
                }
            }
        }
    }

    private int maxCombo = 0;
    public int _maxCombo
    {
        get { return maxCombo; }
        set
        {
            maxCombo = value;
        }
    }

    private int _gameScore = 0;
    /// <summary>
    /// Only this setter updates the label; the null check lets scenes without a score label still
    /// track the value.
    /// </summary>
    public int GameScore
    {
        get { return _gameScore; }
        set
        {
            _gameScore = value;

            if (GameScoreLabel != null)
            {
                GameScoreLabel.Text = _gameScore.ToString();
            }
        }
    }

    private float getExp = 0f;
    public float GetExp
    {
        get { return getExp; }
        set
        {
            getExp = value;
        }
    }

    public float lossExp = 0;

    public bool StageClear = false;
    public bool GiveUp = false;
    /// <summary>
    /// Damage to non-boss NPCs per DeployIndex; entries are added on demand, so the list is one
    /// longer than the highest index reported so far.
    /// </summary>
    public List<int> MonsterDamageTotal = new List<int>();
    public List<int> MonsterSkillDamageTotal = new List<int>();
    public uint SkillUseCount = 0;
    public uint StageClearProgressCurrent = 0;
    public uint StageClearProgressMax = 0;

    // 보스 딜로그 문의 해소용
    public List<int> BossDamageTotal = new List<int>();
    public List<int> BossSkillDamageTotal = new List<int>();

    // Skill로 몬스터를 잡았을 때
    public uint MonsterKillBySkillCount = 0;

    // B1Object에서 공격정보 받아서 데미지 누적시키는 함수들.
    public void AddDamageTotal(B1Object attackerObj, B1Object targetObj, int damage, bool isSkillDamage = false)
    {
        // Hits on anything that is not an NPC are ignored, and so are hits whose attacker is not a
        // player. The attacker's DeployIndex picks the slot and isSkillDamage picks the skill or
        // normal list.
        if (false == targetObj.IsNPC())
            return;

        B1NPC target = (B1NPC)targetObj;
        // Bosses and ordinary NPCs go to separate pairs of lists.
        if (true == target.IsBoss())
        {
            if (true == attackerObj.IsPlayer())
            {
                if (true == isSkillDamage)
                    AddBossSkillDamageTotal(((B1Player)attackerObj).DeployIndex, damage);
                else
                    AddBossDamageTotal(((B1Player)attackerObj).DeployIndex, damage);
            }
        }
        else
        {
            if (true == attackerObj.IsPlayer())
            {
                if (true == isSkillDamage)
                    AddMonsterSkillDamageTotal(((B1Player)attackerObj).DeployIndex, damage);
                else
                    AddMonsterDamageTotal(((B1Player)attackerObj).DeployIndex, damage);
            }
        }
    }

    /// <summary>
    /// Pads the list with zeros up to charPosIndex before adding; e.g. index 3 on an empty list
    /// appends four zeros and then adds damage at [3]. The three methods below follow the same rule
    /// for their own lists.
    /// </summary>
    public void AddMonsterDamageTotal(int charPosIndex, int damage)
    {
        while (charPosIndex >= MonsterDamageTotal.Count)
            MonsterDamageTotal.Add(0);

        MonsterDamageTotal[charPosIndex] += damage;
    }

    public void AddMonsterSkillDamageTotal(int charPosIndex, int damage)
    {
        while (charPosIndex >= MonsterSkillDamageTotal.Count)
            MonsterSkillDamageTotal.Add(0);

        MonsterSkillDamageTotal[charPosIndex] += damage;
    }

    public void AddBossDamageTotal(int charPosIndex, int damage)
    {
        while (charPosIndex >= BossDamageTotal.Count)
            BossDamageTotal.Add(0);

        BossDamageTotal[charPosIndex] += damage;
    }

    public void AddBossSkillDamageTotal(int charPosIndex, int damage)
    {
        while (charPosIndex >= BossSkillDamageTotal.Count)
            BossSkillDamageTotal.Add(0);

        BossSkillDamageTotal[charPosIndex] += damage;
    }

    void Awake()
    {
        B1GlobalHelper.ScoreObject = this;
        // ChangedLevel clears gold through the field without touching the label, so goldprop is
        // then set to 0 to redraw labelGold.
        ChangedLevel();
        goldprop = 0;

        // Each branch sets RewardBoxMaxCount from its mode's stage data; adventure and any
        // unlisted mode both use the level manager's current area, difficulty and stage indexes.
        if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
        {
            // 정복 모드
            B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);
            RewardBoxMaxCount = B1DataNodeHelper.GetConquestModeTableRewardBoxDropCount(stageNode);
        }
        else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
        {
            // 데일리 모드
            B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
            // Daily mode finds the day node for the chosen weekday, then the difficulty node
            // inside it, and reads the box count from that.
            B1DataNode dayDiffNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
            RewardBoxMaxCount = B1DataNodeHelper.GetDailyModeTableStageDropRewardBoxCount(dayDiffNode);
        }
        else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            // 모험 모드
            RewardBoxMaxCount = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount(
                (int)B1ObjectHelper.gLevelManager.GetCurrentAdventureModeArearIndex(),
                (int)B1ObjectHelper.gLevelManager.GetCurrentAdventureModeStageLevelDifficultyIndex(),
                (int)B1ObjectHelper.gLevelManager.GetCurrentAdventureModeStageIndex());
        }
        else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            // Infinity mode uses a fixed limit of 3 and resets the point and score displays.
            RewardBoxMaxCount = 3;
            InfinityPoint = 0;
            GameScore = 0;
        }
        else
        {
            RewardBoxMaxCount = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount(
                (int)B1ObjectHelper.gLevelManager.GetCurrentAdventureModeArearIndex(),
                (int)B1ObjectHelper.gLevelManager.GetCurrentAdventureModeStageLevelDifficultyIndex(),
                (int)B1ObjectHelper.gLevelManager.GetCurrentAdventureModeStageIndex());
        }

        // 보상 아이콘 셋팅
        if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            dropRewardItemIcon.SpriteName = "Icon_InfinityPoint";   // 다이아 모양

            // The score label is shown only in infinity mode; every other mode hides it.
            GameScoreLabel.gameObject.SetActive(true);
        }
        else
        {
            dropRewardItemIcon.SpriteName = "Icon_RewardBox";   // 보물 상자

            GameScoreLabel.gameObject.SetActive(false);
        }

        SpawnedOwnerWaveCount = 0;
    }
    void Update()
    {
    }
    void ChangedLevel()
    {
        // Resets the stage counters; GiveUp, SkillUseCount, _score, GameScore, InfinityPoint,
        // SpawnedOwnerWaveCount and the four damage lists are left as they are.
        maxCombo = 0;
        killprop = 0;
        gold = 0;
        // Going through _combo rather than the field also hides the combo label.
        _combo = 0;
        getExp = 0.0f;
        lossExp = 0.0f;
        StageClear = false;

        StageClearProgressCurrent = 0;
        StageClearProgressMax = 0;

        MonsterKillBySkillCount = 0;

        // Going through the property redraws the reward label with a count of 0.
        RewardBoxCount = 0;
    }
}
