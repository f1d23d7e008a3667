/*
 * Sets up one stage scene from the game mode chosen before the scene loaded. Initialize reads the
 * mode and stage indices from B1SceneDataBridge, looks up that stage's gold and experience totals
 * in the data tables, then calls the Start method for that mode. Each Start method resolves a
 * level prefab, instantiates it under the floor transform, and rebuilds the hero team HP totals,
 * bar and label on the shared player controller. Once a level exists, the NPC getters read tuning
 * values from its B1LevelRoot, which is cached lazily; until then they return defaults.
 */
using UnityEngine;

public class B1LevelManager : MonoBehaviour
{
    /// <summary>
    /// Used as the mode when not logged in; Initialize overwrites it from the bridge when logged
    /// in. It decides which indices, totals and Start method are used.
    /// </summary>
    public B1Enums.GameMode currentGameMode = B1Enums.GameMode.GAMEMODE_NONE;

    /// <summary>
    /// Instance of the current level prefab. It stays null until a Start method instantiates one,
    /// and GetLevelRoot and the NPC getters treat null as no level and return defaults.
    /// </summary>
    private GameObject LevelIns = null;

    /// <summary>
    /// Filled lazily by GetLevelRoot. Each Start method clears it before instantiating, so a root
    /// from an earlier level is never returned for the new one.
    /// </summary>
    private B1LevelRoot _levelRoot = null;

    /// <summary>
    /// World position at which every level prefab is instantiated, always with identity rotation.
    /// </summary>
    [SerializeField]
    private Vector3 LevelSpawnPos = new Vector3(0, 0, 0);

    [SerializeField]
    public Vector3 LevelStartUIPos = new Vector3(4, 7.5f, -10);

    /// <summary>
    /// Set once per Initialize from the current mode's table and returned unchanged by
    /// GetCurrentModeStageTotalGold and GetCurrentModeStageTotalExp.
    /// </summary>
    private int _curStageTotalGold = 0;
    private int _curStageTotalExp = 0;

    /// <summary>
    /// Stage, area and difficulty indices start at 1. Adventure, conquest and none modes copy them
    /// from the bridge, while daily and infinity modes set all three to 0. Table lookups receive
    /// them in area, difficulty, stage order.
    /// </summary>
    [SerializeField]
    private uint currentAdventureModeStageIndex = 1;
    private uint currentAdventureModeAreaIndex = 1;
    private uint _currentAdventureModeStageLevelDifficultyIndex = 1;

    /// <summary>
    /// Prefab name that the adventure, conquest, daily and infinity Start methods use when not
    /// logged in. If it is null or empty, those methods return without instantiating anything or
    /// touching HP.
    /// </summary>
    [SerializeField]
    string testStageLevelFrefabName = null;

    /// <summary>
    /// Prefab name the tutorial start loads for none mode, whether or not the player is logged in.
    /// </summary>
    [SerializeField]
    string tutorialStageLevelFrefabName = null;

    public uint GetCurrentAdventureModeStageIndex()
    {
        return this.currentAdventureModeStageIndex;
    }

    public uint GetCurrentAdventureModeArearIndex()
    {
        return this.currentAdventureModeAreaIndex;
    }

    public uint GetCurrentAdventureModeStageLevelDifficultyIndex()
    {
        return this._currentAdventureModeStageLevelDifficultyIndex;
    }

    /// <summary>
    /// Makes three passes over the same mode: copy the indices, compute the totals, then start the
    /// stage. The order matters because the adventure totals and the adventure and conquest prefab
    /// names read the indices set in the first pass.
    /// </summary>
    public void Initialize()
    {
        // When logged in, the mode comes from the bridge. Otherwise the mode on this component is
        // written into the bridge, so the two agree afterwards.
        if (B1ObjectHelper.gGameManager.IsLogin)
            this.currentGameMode = B1SceneDataBridge.Instance.startGameMode;
        else
            B1SceneDataBridge.Instance.startGameMode = this.currentGameMode;

        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            this.currentAdventureModeStageIndex = B1SceneDataBridge.Instance.startStageIndex;
            this.currentAdventureModeAreaIndex = B1SceneDataBridge.Instance.startAreaIndex;
            this._currentAdventureModeStageLevelDifficultyIndex = B1SceneDataBridge.Instance.startStageLevelDifficultyIndex;
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
        {
            this.currentAdventureModeStageIndex = B1SceneDataBridge.Instance.startStageIndex;
            this.currentAdventureModeAreaIndex = B1SceneDataBridge.Instance.startAreaIndex;
            this._currentAdventureModeStageLevelDifficultyIndex = B1SceneDataBridge.Instance.startStageLevelDifficultyIndex;
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
        {
            this.currentAdventureModeStageIndex = 0;
            this.currentAdventureModeAreaIndex = 0;
            this._currentAdventureModeStageLevelDifficultyIndex = 0;
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            this.currentAdventureModeStageIndex = 0;
            this.currentAdventureModeAreaIndex = 0;
            this._currentAdventureModeStageLevelDifficultyIndex = 0;
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            this.currentAdventureModeStageIndex = B1SceneDataBridge.Instance.startStageIndex;
            this.currentAdventureModeAreaIndex = B1SceneDataBridge.Instance.startAreaIndex;
            this._currentAdventureModeStageLevelDifficultyIndex = B1SceneDataBridge.Instance.startStageLevelDifficultyIndex;
        }

        // Adventure totals are looked up from the three indices cast to int. The other modes use
        // table nodes chosen by their own bridge fields, and daily and infinity modes give no
        // experience.
        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            this._curStageTotalGold = B1DataNodeHelper.GetAdventureModeStageTotalGold(
                (int)this.currentAdventureModeAreaIndex,
                (int)this._currentAdventureModeStageLevelDifficultyIndex,
                (int)this.currentAdventureModeStageIndex
            );
            this._curStageTotalExp = B1DataNodeHelper.GetAdventureModeStageTotalExp(
                (int)this.currentAdventureModeAreaIndex,
                (int)this._currentAdventureModeStageLevelDifficultyIndex,
                (int)this.currentAdventureModeStageIndex
            );
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
        {
            // The daily stage is found in two steps: first the day-of-week node, then the
            // difficulty node inside it, which supplies the drop gold.
            B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
            B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
            this._curStageTotalGold = B1DataNodeHelper.GetDailyModeTableStageTotalDropGold(difficultyNode);
            this._curStageTotalExp = 0;
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
        {
            B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);
            this._curStageTotalGold = B1DataNodeHelper.GetConquestModeTableStageTotalDropGold(stageNode);
            this._curStageTotalExp = B1DataNodeHelper.GetConquestModeTableCharEXP(stageNode);
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            B1DataNode stageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(B1SceneDataBridge.Instance.infinityStageIndex);
            this._curStageTotalGold = B1DataNodeHelper.GetInfinityModeTableStageTotalGold(stageNode);
            this._curStageTotalExp = 0;
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            // None mode uses fixed totals, 100 gold and no experience, with no table lookup.
            this._curStageTotalGold = 100;
            this._curStageTotalExp = 0;
        }

        // A mode value not tested here starts no stage and leaves the totals and indices as they
        // were.
        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            StartAdventureModeStage();
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
        {
            StartConquestModeStage();
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
        {
            StartDailyModeStage();
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            StartInfinityModeStage();
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            StartTutorialModeStage();
        }
    }

    /// <summary>
    /// Loads the tutorial level by the name set on this component, even when not logged in,
    /// and fills the team HP with no damage carried over.
    /// </summary>
    public void StartTutorialModeStage()
    {
        Object levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, this.tutorialStageLevelFrefabName, typeof(Object));

        // Level Ins
        this._levelRoot = null;
        // The instance is cast with as. If the result is not a GameObject, LevelIns becomes null
        // and the parenting and Cache call are skipped.
        this.LevelIns = Instantiate(levelPrefab, this.LevelSpawnPos, Quaternion.identity) as GameObject;
        if (this.LevelIns != null)
        {
            this.LevelIns.transform.parent = B1ObjectHelper.FloorCachedTransform;
            // The new level is parented under the floor transform, then Cache is called once on
            // its level root.
            B1ObjectHelper.GetSafeComponent<B1LevelRoot>(this.LevelIns).Cache();
        }

        // Hero team HP
        B1ObjectHelper.gPlayerController.HeroTeamHPMax = 0f;
        B1ObjectHelper.gPlayerController.HeroTeamHPCur = 0f;
        // The player list is filled into a shared temporary list, and each entry is cast to
        // B1Player.
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        // Both sums add each player's max HP, so the team starts full. For example, players with
        // 300 and 450 max HP give 750 / 750.
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempObjectList[i] as B1Player;
            B1ObjectHelper.gPlayerController.HeroTeamHPMax += player.GetMaxHP();
            B1ObjectHelper.gPlayerController.HeroTeamHPCur += player.GetMaxHP();
        }
        if (B1ObjectHelper.gPlayerController.HeroTeamHPProgress != null)
        {
            // The bar value is current HP divided by max HP, clamped to the range 0 to 1.
            B1ObjectHelper.gPlayerController.HeroTeamHPProgress.Value = Mathf.Clamp(B1ObjectHelper.gPlayerController.HeroTeamHPCur / B1ObjectHelper.gPlayerController.HeroTeamHPMax, 0.0f, 1.0f);
        }
        // The label shows current HP rounded up and max HP truncated. For example, current 99.2
        // and max 150.7 display as "100 / 150".
        B1GlobalHelper.SetText(
            B1ObjectHelper.gPlayerController.HeroTeamHPLabel,
            (B1StringHelper.StrBuilder).Append(Mathf.CeilToInt(B1ObjectHelper.gPlayerController.HeroTeamHPCur)).Append(" / ").Append((int)B1ObjectHelper.gPlayerController.HeroTeamHPMax).ToString(),
            true
        );
    }

    public void StartAdventureModeStage()
    {
        // The table name is looked up in both cases but is only used when logged in.
        string levelPrefabName = B1DataNodeHelper.GetAdventureModeStageLevelPrefabName(this.currentAdventureModeAreaIndex, this._currentAdventureModeStageLevelDifficultyIndex, this.currentAdventureModeStageIndex);

        Object levelPrefab = null;
        if (B1ObjectHelper.gGameManager.IsLogin)
        {
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, levelPrefabName, typeof(Object));
        }
        else
        {
            // When not logged in, the test prefab is used instead. An empty name ends the method
            // here, with no level created and HP unchanged.
            if (string.IsNullOrEmpty(this.testStageLevelFrefabName))
                return;
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, this.testStageLevelFrefabName, typeof(Object));
        }

        // Level Ins
        this._levelRoot = null;
        this.LevelIns = Instantiate(levelPrefab, this.LevelSpawnPos, Quaternion.identity) as GameObject;
        if (this.LevelIns != null)
        {
            this.LevelIns.transform.parent = B1ObjectHelper.FloorCachedTransform;
            B1ObjectHelper.GetSafeComponent<B1LevelRoot>(this.LevelIns).Cache();
        }

        // Hero team HP

        // Initialize to zeros
        B1ObjectHelper.gPlayerController.HeroTeamHPMax = 0f;
        B1ObjectHelper.gPlayerController.HeroTeamHPCur = 0f;
        // Max hp is calculated from all players
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempObjectList[i] as B1Player;
            B1ObjectHelper.gPlayerController.HeroTeamHPMax += player.GetMaxHP();
            B1ObjectHelper.gPlayerController.HeroTeamHPCur += player.GetMaxHP();
        }

        // Update Hp Bar
        if (B1ObjectHelper.gPlayerController.HeroTeamHPProgress != null)
        {
            B1ObjectHelper.gPlayerController.HeroTeamHPProgress.Value = Mathf.Clamp(B1ObjectHelper.gPlayerController.HeroTeamHPCur / B1ObjectHelper.gPlayerController.HeroTeamHPMax, 0.0f, 1.0f);
        }
        // Update Hp Text
        B1GlobalHelper.SetText(
            B1ObjectHelper.gPlayerController.HeroTeamHPLabel,
            (B1StringHelper.StrBuilder).Append(Mathf.CeilToInt(B1ObjectHelper.gPlayerController.HeroTeamHPCur)).Append(" / ").Append((int)B1ObjectHelper.gPlayerController.HeroTeamHPMax).ToString(),
            true
        );
    }

    public void StartConquestModeStage()
    {
        // Conquest mode reuses the adventure prefab lookup, with the indices that Initialize
        // copied from the bridge.
        string levelPrefabName = B1DataNodeHelper.GetAdventureModeStageLevelPrefabName(this.currentAdventureModeAreaIndex, this._currentAdventureModeStageLevelDifficultyIndex, this.currentAdventureModeStageIndex);

        Object levelPrefab = null;
        if (B1ObjectHelper.gGameManager.IsLogin)
        {
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, levelPrefabName, typeof(Object));
        }
        else
        {
            if (string.IsNullOrEmpty(this.testStageLevelFrefabName))
                return;
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, this.testStageLevelFrefabName, typeof(Object));
        }

        // Level Ins
        this._levelRoot = null;
        this.LevelIns = Instantiate(levelPrefab, this.LevelSpawnPos, Quaternion.identity) as GameObject;
        if (this.LevelIns != null)
        {
            this.LevelIns.transform.parent = B1ObjectHelper.FloorCachedTransform;
            B1ObjectHelper.GetSafeComponent<B1LevelRoot>(this.LevelIns).Cache();
        }

        // Hero team HP
        // Initialize to zeros
        B1ObjectHelper.gPlayerController.HeroTeamHPMax = 0f;
        B1ObjectHelper.gPlayerController.HeroTeamHPCur = 0f;
        // Max hp is calculated from all players
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempObjectList[i] as B1Player;

            // Carried damage for this character comes from the conquest-mode state, keyed by table
            // ID. Negative values are clamped to 0, so current HP cannot rise above max.
            int damagedHP = (int)MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(player.GetTableID());
            damagedHP = System.Math.Max(0, damagedHP);

            B1ObjectHelper.gPlayerController.HeroTeamHPMax += player.GetMaxHP();
            // Current HP is max HP minus carried damage. For example, max 500 with damage 120 adds
            // 380, and damage -30 is clamped to 0, which adds 500. HeroTeamHPStart is increased by
            // the same amount, truncated to int.
            B1ObjectHelper.gPlayerController.HeroTeamHPCur += player.GetMaxHP() - damagedHP;
            B1ObjectHelper.gPlayerController.HeroTeamHPStart += (int)(player.GetMaxHP() - damagedHP);
        }

        // Update Hp Bar
        if (B1ObjectHelper.gPlayerController.HeroTeamHPProgress != null)
        {
            B1ObjectHelper.gPlayerController.HeroTeamHPProgress.Value = Mathf.Clamp(B1ObjectHelper.gPlayerController.HeroTeamHPCur / B1ObjectHelper.gPlayerController.HeroTeamHPMax, 0.0f, 1.0f);
        }
        // Update Hp Text
        B1GlobalHelper.SetText(
            B1ObjectHelper.gPlayerController.HeroTeamHPLabel,
            (B1StringHelper.StrBuilder).Append(Mathf.CeilToInt(B1ObjectHelper.gPlayerController.HeroTeamHPCur)).Append(" / ").Append((int)B1ObjectHelper.gPlayerController.HeroTeamHPMax).ToString(),
            true
        );
    }


    public void StartDailyModeStage()
    {
        // The prefab name comes from the difficulty node, found through the bridge's day of week
        // and difficulty index, as in Initialize.
        B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
        B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
        string levelPrefabName = B1DataNodeHelper.GetDailyModeTableStagePrefabName(difficultyNode);

        Object levelPrefab = null;
        if (B1ObjectHelper.gGameManager.IsLogin)
        {
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, levelPrefabName, typeof(Object));
        }
        else
        {
            if (string.IsNullOrEmpty(this.testStageLevelFrefabName))
                return;
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, this.testStageLevelFrefabName, typeof(Object));
        }

        // Level Ins
        this._levelRoot = null;
        this.LevelIns = Instantiate(levelPrefab, this.LevelSpawnPos, Quaternion.identity) as GameObject;
        if (this.LevelIns != null)
        {
            this.LevelIns.transform.parent = B1ObjectHelper.FloorCachedTransform;
            B1ObjectHelper.GetSafeComponent<B1LevelRoot>(this.LevelIns).Cache();
        }

        // Hero team HP
        // Initialize to zeros
        B1ObjectHelper.gPlayerController.HeroTeamHPMax = 0f;
        B1ObjectHelper.gPlayerController.HeroTeamHPCur = 0f;
        // Max hp is calculated from all players
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempObjectList[i] as B1Player;

            int damagedHP = (int)MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(player.GetTableID());
            damagedHP = System.Math.Max(0, damagedHP);

            // Every player adds their full max HP to the current and start totals, so the team
            // begins full.
            B1ObjectHelper.gPlayerController.HeroTeamHPMax += player.GetMaxHP();
            B1ObjectHelper.gPlayerController.HeroTeamHPCur += player.GetMaxHP();
            B1ObjectHelper.gPlayerController.HeroTeamHPStart += (int)player.GetMaxHP();
        }

        // Update Hp Bar
        if (B1ObjectHelper.gPlayerController.HeroTeamHPProgress != null)
        {
            B1ObjectHelper.gPlayerController.HeroTeamHPProgress.Value = Mathf.Clamp(B1ObjectHelper.gPlayerController.HeroTeamHPCur / B1ObjectHelper.gPlayerController.HeroTeamHPMax, 0.0f, 1.0f);
        }
        // Update Hp Text
        B1GlobalHelper.SetText(
            B1ObjectHelper.gPlayerController.HeroTeamHPLabel,
            (B1StringHelper.StrBuilder).Append(Mathf.CeilToInt(B1ObjectHelper.gPlayerController.HeroTeamHPCur)).Append(" / ").Append((int)B1ObjectHelper.gPlayerController.HeroTeamHPMax).ToString(),
            true
        );
    }

    public void StartInfinityModeStage()
    {
        // The stage node is chosen by the bridge's infinity index, and its prefab name is used
        // when logged in.
        B1DataNode stageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(B1SceneDataBridge.Instance.infinityStageIndex);
        string levelPrefabName = B1DataNodeHelper.GetInfinityModeTableStagePrefabName(stageNode);

        Object levelPrefab = null;
        if (B1ObjectHelper.gGameManager.IsLogin)
        {
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, levelPrefabName, typeof(Object));
        }
        else
        {
            if (string.IsNullOrEmpty(this.testStageLevelFrefabName))
                return;
            levelPrefab = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_LEVEL, this.testStageLevelFrefabName, typeof(Object));
        }

        // Level Ins
        this._levelRoot = null;
        this.LevelIns = Instantiate(levelPrefab, this.LevelSpawnPos, Quaternion.identity) as GameObject;
        if (this.LevelIns != null)
        {
            this.LevelIns.transform.parent = B1ObjectHelper.FloorCachedTransform;
            B1ObjectHelper.GetSafeComponent<B1LevelRoot>(this.LevelIns).Cache();
        }

        // Hero team HP
        // Initialize to zeros
        B1ObjectHelper.gPlayerController.HeroTeamHPMax = 0f;
        B1ObjectHelper.gPlayerController.HeroTeamHPCur = 0f;
        // Max hp is calculated from all players
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempObjectList[i] as B1Player;

            int damagedHP = (int)MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(player.GetTableID());
            damagedHP = System.Math.Max(0, damagedHP);

            // As in daily mode, every player adds their full max HP to the current and start
            // totals.
            B1ObjectHelper.gPlayerController.HeroTeamHPMax += player.GetMaxHP();
            B1ObjectHelper.gPlayerController.HeroTeamHPCur += player.GetMaxHP();
            B1ObjectHelper.gPlayerController.HeroTeamHPStart += (int)player.GetMaxHP();
        }

        // Update Hp Bar
        if (B1ObjectHelper.gPlayerController.HeroTeamHPProgress != null)
        {
            B1ObjectHelper.gPlayerController.HeroTeamHPProgress.Value = Mathf.Clamp(B1ObjectHelper.gPlayerController.HeroTeamHPCur / B1ObjectHelper.gPlayerController.HeroTeamHPMax, 0.0f, 1.0f);
        }
        // Update Hp Text
        B1GlobalHelper.SetText(
            B1ObjectHelper.gPlayerController.HeroTeamHPLabel,
            (B1StringHelper.StrBuilder).Append(Mathf.CeilToInt(B1ObjectHelper.gPlayerController.HeroTeamHPCur)).Append(" / ").Append((int)B1ObjectHelper.gPlayerController.HeroTeamHPMax).ToString(),
            true
        );
    }

    /// <summary>
    /// Returns null when there is no level. Otherwise it fetches the B1LevelRoot from the instance
    /// once and reuses it until a Start method clears the cache.
    /// </summary>
    public B1LevelRoot GetLevelRoot()
    {
        if (LevelIns == null)
            return null;

        if (this._levelRoot != null)
            return this._levelRoot;

        this._levelRoot = B1ObjectHelper.GetSafeComponent<B1LevelRoot>(LevelIns);
        return this._levelRoot;
    }

    /// <summary>
    /// Falls back to 1 when there is no level or no root; otherwise returns the root's
    /// NPCSpawnLevel cast to uint.
    /// </summary>
    public uint GetCurrentNCPSpawnLevel()
    {
        if (LevelIns == null)
            return 1;
        if (GetLevelRoot() == null)
            return 1;

        return (uint)GetLevelRoot().NPCSpawnLevel;
    }

    /// <summary>
    /// Returns a 0 percent bonus when there is no level. This getter and the boss getter both read
    /// from the same cached root.
    /// </summary>
    public float GetCurrentNPCStatAddPercent()
    {
        if (LevelIns == null)
            return 0f;
        if (GetLevelRoot() == null)
            return 0f;

        return GetLevelRoot().NPCStatAddPercent;
    }

    public float GetCurrentNPCBossStatAddPercent()
    {
        if (LevelIns == null)
            return 0f;
        if (GetLevelRoot() == null)
            return 0f;

        return GetLevelRoot().NPCBossStatAddPercent;
    }

    /// <summary>
    /// Returns the constant 1 whatever level is loaded.
    /// </summary>
    public uint GetCurrentObstacleSpawnLevel()
    {
        return 1;
    }

    public int GetCurrentModeStageTotalGold()
    {
        return this._curStageTotalGold;
    }

    public int GetCurrentModeStageTotalExp()
    {
        return this._curStageTotalExp;
    }

    /// <summary>
    /// Both message methods return an empty string, and NextLevel does nothing.
    /// </summary>
    public string CurrLevelMessage()
    {
        return string.Empty;
    }

    public string NextLevelMessage()
    {
        return string.Empty;
    }

    public void NextLevel()
    {
    }
}
