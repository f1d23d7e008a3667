/*
 * Keeps one shared HP pool for the hero team. It takes damage off that pool and can spread
 * leftover damage over the other living characters. In infinity mode it swaps a fallen character
 * for a reserve, and when the pool reaches zero it either ends the stage or opens a continue-play
 * popup. Update rebuilds a bounding box around all players each frame and ticks three timed buffs
 * (magnet, critical, attack speed), each driven by a countdown, an enable flag and a changed flag.
 * Continue-play pauses the game through Time.timeScale, and the cash button unpauses it and starts
 * a coroutine that revives destroyed players. Several methods share scratch lists on
 * B1GlobalStaticValue, so a method sees whatever the last getPlayers call left there unless it
 * refills the list itself.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class B1PlayerController : MonoBehaviour
{
    #region Value
    // Life
    SkeletonAnimation[] LifeObjectSkels = null;

    // 데미지 입었을 때 깜빡이는 텀
    [SerializeField] private float DamageInvincibleTime = 1.0f;
    [SerializeField] private float DamageBlinkTime = 0.04f;

    /// <summary>
    /// Built once in Awake from DamageBlinkTime and reused by every blink coroutine; if
    /// DamageBlinkTime changes after Awake, the countdown step changes but the actual wait stays
    /// the same.
    /// </summary>
    WaitForSeconds DamageBlinkWait = null;

    /// <summary>
    /// Skeleton alpha for the dim half of a blink; the blink loops switch between this value and 1.
    /// </summary>
    [SerializeField] private float DamageAlpha = 0.5f;

    /// <summary>
    /// Each pass fades the overlay alpha from 1 to 0 over this many seconds, and there are
    /// ScreenDamageEffRepeat passes, so 0.2 with 2 lasts about 0.4 s.
    /// </summary>
    [SerializeField] private float ScreenDamageEffTime = 0.2f;
    [SerializeField] private int ScreenDamageEffRepeat = 2;

    /// <summary>
    /// GameIDs in the order AddDeath received them; single Resurrection revives the last one added
    /// first.
    /// </summary>
    List<ulong> DeathOrder = new List<ulong>();

    /// <summary>
    /// Frame count at 30 fps, turned into seconds and divided by the effect's AnimationSpeed; 45
    /// frames at speed 1.5 gives 1.5 s / 1.5 = 1 s.
    /// </summary>
    [SerializeField] private float InvincibleEndFrame = 0.0f;

    #region CachedComponent
    private B1GameUISlotController _gameUISlotController = null;
    #endregion

    #region CachedResource
    [SerializeField] private GameObject ScreenDamageEffUp = null;
    [SerializeField] private GameObject ScreenDamageEffDown = null;
    #endregion

    #region CameraShake
    [SerializeField] private string DamageCameraShakeName;
    #endregion

    #region RedAlert
    [SerializeField] B1SimpleTweenComponent _redAlertTween;
    #endregion

    public float _itemObtainRadiusOrigin = 1.0f;
    public float _stageEndObtainBonusRadiusMulti = 1.0f;
    /// <summary>
    /// Current and maximum team HP. DamagePlayer floors Cur and clamps it at 0, and ApplyHeroTeamHP
    /// caps it at Max; many ratios divide Cur by Max.
    /// </summary>
    public float HeroTeamHPCur = 0;
    public float HeroTeamHPMax = 0;
    public int HeroTeamHPStart = 0;

    public dfProgressBar HeroTeamHPProgress = null;
    public dfLabel HeroTeamHPLabel = null;

    /// <summary>
    /// Hidden in Awake and shown by OpenContinuePlay; both popup buttons hide it again.
    /// </summary>
    [SerializeField] public B1UIPopupContinuePlayIdentity _popupContinuPlayIdentity = null;

    private Transform _thisTransform = null;

    /// <summary>
    /// Floor for team HP after damage; 0 turns it off. Awake sets 500 only in a logged-in tutorial.
    /// </summary>
    float _tutorialMiniumTeamHP = 0f;

    /// <summary>
    /// Raised each time the continue popup opens; once it is 1 or more, the next team wipe ends the
    /// game without offering the popup again.
    /// </summary>
    int _revivalCount = 0;

    bool _firstApplyMagnet = true;
    /// <summary>
    /// Magnet effect objects parented to players; UpdateMagnet releases them all when the buff
    /// ends.
    /// </summary>
    List<GameObject> _magnetEffect = new List<GameObject>();

    #region magnet
    /// <summary>
    /// Magnet pickup radius while the buff runs; reset to 0 when it expires.
    /// </summary>
    float _magnetItemObtainRadius = 0;
    public float _goldAcquireIncPercent = 0;

    /// <summary>
    /// Enable holds the buff state, and Changed asks the next Update call to act on a state switch
    /// exactly once; the critical and attack-speed regions use the same pattern.
    /// </summary>
    bool _magnetEffectEnable = false;
    bool _magnetEffectEnableChanged = false;
    /// <summary>
    /// Remaining magnet seconds; a new activation adds to this rather than replacing it.
    /// </summary>
    float _magnetDurationTimeSec = 0;
    #endregion

    #region critical
    /// <summary>
    /// Remaining critical-buff seconds; a new activation replaces this rather than adding to it.
    /// </summary>
    float _criticalDurationTimeSec = 0;
    internal bool _criticalDurationEffectEnable = false;
    internal bool _criticalDurationEffectEnableChanged = false;
    /// <summary>
    /// Critical effect objects attached to players, released when the buff expires.
    /// </summary>
    List<GameObject> _criticalDurationEffect = new List<GameObject>();
    #endregion

    #region atkSpeedup
    /// <summary>
    /// One effect attached to the leader, created on first use and afterwards only switched on and
    /// off with SetActive.
    /// </summary>
    internal GameObject _atkSpeedupDurationEffect = null;
    float _atkSpeedupDurationTimeSec = 0;
    internal bool _atkSpeedupDurationEffectEnable = false;
    internal bool _atkSpeedupDurationEffectEnableChanged = false;

    /// <summary>
    /// True until the first attack-speed buff, which snapshots the base speeds into
    /// _firstAtkSpeedRatios.
    /// </summary>
    internal bool _firstAffectAtkSpeedup = true;
    /// <summary>
    /// Base attack speed per player in TempPlayerList order at the first buff; each boost scales
    /// from these, so boosts do not compound, and expiry restores them.
    /// </summary>
    internal List<float> _firstAtkSpeedRatios = new List<float>();
    #endregion
    #endregion

    public Transform GetCachedTransform()
    {
        return _thisTransform;
    }

	#region getValue
	/// <summary>
	/// Union of all player boxes, offset relative to this transform; rebuilt each frame by
	/// updateBoundingBox.
	/// </summary>
	B1BoundingBox box = new B1BoundingBox();
	#endregion
	#region getValue_end

	/// <summary>
	/// Reserve characters spawned inactive in Awake, in candidateCharList order. DamagePlayer takes
	/// them from the front and removes index 0 from both lists together so they stay aligned.
	/// </summary>
	private List<B1Player> _playerCandidateList = new List<B1Player>();
    /// <summary>
    /// Players swapped out by the reserve logic, kept after being removed from the object manager.
    /// </summary>
    private List<B1Player> _playerDestroyedList = new List<B1Player>();

    /// <summary>
    /// The IsTimeout passed to the last Invincible call; Resurrection(true) passes it on again.
    /// </summary>
    bool lastIsTimeout = true;

    public B1BoundingBox getBoundingBox() { return box; }
    public float GetItemObtainRadiusOrigin() { return _itemObtainRadiusOrigin; }
    public float StageEndObtainBonusRadiusMulti { get { return _stageEndObtainBonusRadiusMulti; } set { _stageEndObtainBonusRadiusMulti = value; } }
    public float MagnetItemObtainRadius { get { return _magnetItemObtainRadius; } set { _magnetItemObtainRadius = value; } }
    public float GoldAcquireIncPercent { get { return _goldAcquireIncPercent; } set { _goldAcquireIncPercent = value; } }
    #endregion

    #region MonoBehaviourFunc

    /// <summary>
    /// Hides the popup, caches components, spawns the reserve roster and sets per-run values.
    /// </summary>
    void Awake()
    {
        _popupContinuPlayIdentity.gameObject.SetActive(false);

        _thisTransform = transform;

        _gameUISlotController = GetComponent<B1GameUISlotController>();

        // One reserve per candidate entry; a null entry or a failed spawn adds nothing to
        // _playerCandidateList.
        foreach (var playerData in B1SceneDataBridge.Instance.candidateCharList)
        {
            if (null == playerData) { continue; }
            // Spawned far off-screen at 10000 on each axis and deactivated until a swap moves it
            // into place.
            GameObject characterObject = B1ObjectManager.Instance.ObjectWithoutInitial(B1DataNodeHelper.GetCharacterName(playerData.ID), new Vector3(10000f, 10000f, 10000f), B1PlayerHelper.getRotation());
            if (characterObject != null)
            {
                characterObject.SetActive(false);

                playerData.charData.UpdateStatus();

                B1Player player = B1ObjectHelper.GetSafeComponent<B1Player>(characterObject);
                _playerCandidateList.Add(player);

                player.GroupID = 1UL;
            }
        }

        // Built here because the serialized DamageBlinkTime is loaded before Awake runs.
        DamageBlinkWait = new WaitForSeconds(DamageBlinkTime);

        UpdateGoldAcquireIncOption();

        if( B1ObjectHelper.gGameManager.IsLogin )
        {
            if( B1Enums.GameMode.GAMEMODE_TUTORIAL == B1SceneDataBridge.Instance.startGameMode )
            {
                _tutorialMiniumTeamHP = 500f;
            }
        }
    }

    /// <summary>
    /// Sums TotalGoldAcquireIncPercent over current players; with 5, 10 and 0 the team gets 15.
    /// DamagePlayer calls it again after a reserve swap.
    /// </summary>
    public void UpdateGoldAcquireIncOption()
    {
        float goldIncPercent = 0f;

        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            B1Player p = B1GlobalStaticValue.TempPlayerList[i];
            if (null != p)
            {
                goldIncPercent += p.sceneCharData.charData.TotalGoldAcquireIncPercent;
            }
        }

        GoldAcquireIncPercent = goldIncPercent;
    }

    /// <summary>
    /// Starts the red-alert tween when HP is at or below half (400/1000 = 0.4) and stops it above
    /// half. Each branch first checks IsPlaying, so repeated calls with no state change do nothing.
    /// </summary>
    public void UpdateRedAlert()
    {
        if (HeroTeamHPCur / HeroTeamHPMax <= 0.5f)
        {
            if (_redAlertTween.IsPlaying() == false)
            {
                _redAlertTween.gameObject.SetActive(true);
                _redAlertTween.Play();
            }
        }
        else
        {
            if (_redAlertTween.IsPlaying() == true)
            {
                _redAlertTween.Stop();
                _redAlertTween.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The bounding box is refreshed first, and each buff then counts down by Time.deltaTime.
    /// </summary>
    void Update()
    {
        updateBoundingBox();

        UpdateMagnet();
        UpdateCriticalDuration();
        UpdateAtkSpeedUp();
    }

    /// <summary>
    /// Ignores zero or negative amounts. Heals up to Max: Cur 900, Max 1000 and hp 300 gives 1000.
    /// Then it refreshes the bar and shows floor(Cur) / Max.
    /// </summary>
    public void ApplyHeroTeamHP(float hp)
    {
        if (hp > 0)
        {
            HeroTeamHPCur = Mathf.Min(HeroTeamHPCur + hp, HeroTeamHPMax);
            if (null != HeroTeamHPProgress)
            {
                HeroTeamHPProgress.Value = Mathf.Clamp(HeroTeamHPCur / HeroTeamHPMax, 0.0f, 1.0f);
            }
            B1GlobalHelper.SetText(HeroTeamHPLabel, B1StringHelper.StrBuilder.Append(Mathf.Floor(HeroTeamHPCur)).Append(" / ").Append((int)HeroTeamHPMax).ToString());
        }
    }

	/// <summary>
	/// Seeds min at 10000 and max at -10000 so the first box replaces both; with no boxed players
	/// the box stays inverted (min above max).
	/// </summary>
	public void updateBoundingBox()
	{
		//TempVector2x = min
		//TempVector2y = max
		B1GlobalStaticValue.TempVector2.x = 10000f;
		B1GlobalStaticValue.TempVector2.y = 10000f;
		B1GlobalStaticValue.TempVector2_2.x = -10000f;
		B1GlobalStaticValue.TempVector2_2.y = -10000f;
		// Vector2 is a struct, so min and max are copies; reusing TempVector2 for positions below
		// does not change them.
		Vector2 min = B1GlobalStaticValue.TempVector2;
		Vector2 max = B1GlobalStaticValue.TempVector2_2;

		B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
		for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
		{
			B1Object obj = (B1Object)B1GlobalStaticValue.TempObjectList[i];
			if (null != obj)
			{
				B1GlobalStaticValue.TempVector2.x = obj.GetCachedTransform().position.x;
				B1GlobalStaticValue.TempVector2.y = obj.GetCachedTransform().position.y;
				Vector2 pos = B1GlobalStaticValue.TempVector2;

				// Players without a Box are skipped after their position is read.
				if (obj.Box == null) continue;
				Vector2 temp_min = obj.Box.getMin();
				Vector2 temp_max = obj.Box.getMax();
				B1GlobalStaticValue.TempVector3 = _thisTransform.position;
				// Shifts the box by the player position minus the controller position. Player at
				// (3,1), controller at (1,1) and box min (-0.5,0) give (1.5,0).
				temp_min.x = pos.x - B1GlobalStaticValue.TempVector3.x + temp_min.x;
				temp_min.y = pos.y - B1GlobalStaticValue.TempVector3.y + temp_min.y;
				temp_max.x = pos.x - B1GlobalStaticValue.TempVector3.x + temp_max.x;
				temp_max.y = pos.y - B1GlobalStaticValue.TempVector3.y + temp_max.y;

				if (min.x > temp_min.x) min.x = temp_min.x;
				if (min.y > temp_min.y) min.y = temp_min.y;

				if (max.x < temp_max.x) max.x = temp_max.x;
				if (max.y < temp_max.y) max.y = temp_max.y;
			}
		}

		box.setBox(min, max);
	}

	/// <summary>
	/// Applies one hit. It takes the damage off the team pool and may spread leftover damage to
	/// others. In infinity mode it swaps fallen characters for reserves. It then handles a team
	/// wipe and refreshes HP UI, alert, camera shake and combo.
	/// </summary>
	public void DamagePlayer(float teamDamage, float remainDamageToAnotherChar, B1Player damagedChar)
    {
        HeroTeamHPCur -= teamDamage;
        // Floors and clamps at zero: 100.7 - 10.2 = 90.5 becomes 90.
        HeroTeamHPCur = Mathf.Max(0f, Mathf.Floor(HeroTeamHPCur));

        #region 데미지 깜빡임
        // In infinity mode, while reserves remain, leftover damage is not spread to other
        // characters.
        bool reallocateDamageToAnotherCharacter = true;
        if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode)
        {
            if (_playerCandidateList.Count > 0)
                reallocateDamageToAnotherCharacter = false;
        }

        List<B1Player> players = B1GlobalStaticValue.TempPlayerList;
        players.Clear();
        B1ObjectManager.Instance.getPlayers(players);
        if (reallocateDamageToAnotherCharacter && remainDamageToAnotherChar > 0f)
        {
            // Splits the leftover evenly over other living characters: 60 over two gives 30 each,
            // with HP not going below 0. If none qualify, the second loop does nothing.
            int count = 0;
            for (int index = 0; index < players.Count; ++index)
                if (damagedChar != players[index] && 0 < players[index].HP)
                    count += 1;

            for (int index = 0; index < players.Count; ++index)
                if (damagedChar != players[index] && 0 < players[index].HP)
                {
                    players[index].HP = Mathf.Max(0, players[index].HP - (remainDamageToAnotherChar / count));
                    if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode)
                        players[index].UpdateUIHPPercentText();
                }
        }
        // The tutorial floor is applied after damage: Cur 200, floor 500 and Max 2000 give 500;
        // with Max 300 it gives 300.
        if (0 < _tutorialMiniumTeamHP && HeroTeamHPCur < _tutorialMiniumTeamHP)
        {
            HeroTeamHPCur = Mathf.Min(_tutorialMiniumTeamHP, HeroTeamHPMax);
        }

        #endregion // 데미지 깜빡임

        // Each player below 1 HP is replaced by the front reserve, which takes its DeployIndex and
        // position; when there are more fallen players than reserves, the rest are left as they
        // are.
        if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode && _playerCandidateList.Count > 0)
        {
            bool isReallocated = false;

            B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
            for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
            {
                B1Player player = B1GlobalStaticValue.TempPlayerList[i];
                if (player != null && _playerCandidateList.Count > 0 && player.HP < 1.0f)
                {
                    B1Player candidate = _playerCandidateList[0];
                    candidate.DeployIndex = player.DeployIndex;

                    candidate.gameObject.SetActive(true);

                    // Deploy index 0, 1 or 2 picks the leader, secondary or third slot data;
                    // candidateCharList[0] matches the reserve at index 0 because both lists drop
                    // their front together.
                    if (candidate.DeployIndex == 0)
                        B1SceneDataBridge.Instance.leader.SetData(B1SceneDataBridge.Instance.candidateCharList[0].charData, 0);
                    else if (candidate.DeployIndex == 1)
                        B1SceneDataBridge.Instance.secondary.SetData(B1SceneDataBridge.Instance.candidateCharList[0].charData, 0);
                    else if (candidate.DeployIndex == 2)
                        B1SceneDataBridge.Instance.third.SetData(B1SceneDataBridge.Instance.candidateCharList[0].charData, 0);
                    else
                        System.Diagnostics.Debug.Assert(false);

                    candidate.Initialize();

                    // Initialize runs before the reserve is parented under the player root and
                    // moved onto the fallen player's spot.
                    candidate.GetCachedTransform().parent = B1ObjectHelper.PlayerCachedTransform;
                    candidate.GetCachedTransform().position = player.GetCachedTransform().position;

                    // The fallen player is zeroed, flagged destroyed, moved off-screen, kept in
                    // _playerDestroyedList, hidden and removed from the manager.
                    player.HP = 0;
                    player.IsDestroy = true;
                    player.GetCachedTransform().parent = null;
                    player.GetCachedTransform().position = new Vector3(10000f, 10000f, 10000f);
                    _playerDestroyedList.Add(player);
                    player.gameObject.SetActive(false);

                    B1ObjectManager.Instance.removePlayer(player);

                    candidate.UpdateUIHPPercentText();

                    // Rekeys this slot's movement offset to the reserve's GameID while keeping the
                    // same formation offset vector.
                    B1ObjectHelper.gMoveController.Offsets[player.DeployIndex] = new KeyValuePair<ulong, Vector3>(candidate.GameID, B1ObjectHelper.gMoveController.Offsets[player.DeployIndex].Value);

                    B1SceneDataBridge.Instance.candidateCharList.RemoveAt(0);
                    _playerCandidateList.RemoveAt(0);

                    isReallocated = true;

                    // Invincibility and resurrection effects follow the reserve; each is skipped
                    // when its effect name is empty.
                    if (!string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_Invincible))
                    {
                        GameObject invincible = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Invincible, candidate.GetCachedTransform().position, Quaternion.identity);
                        if (invincible != null)
                            invincible.transform.parent = candidate.GetCachedTransform();
                    }
                    if (!string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_Resurrection))
                    {
                        GameObject resurrection = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Resurrection, candidate.GetCachedTransform().position, Quaternion.identity);
                        if (resurrection != null)
                            resurrection.transform.parent = candidate.GetCachedTransform();
                    }
                }
            }

            // Rebuilds the pool from the new lineup, so Max also changes: three players with max
            // HP 300, 500 and 800 give Max 1600.
            if (isReallocated)
            {
                HeroTeamHPCur = 0;
                HeroTeamHPMax = 0;
                B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
                for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
                {
                    B1Player player = (B1Player)B1GlobalStaticValue.TempPlayerList[i];
                    HeroTeamHPCur += Mathf.Max(player.HP, 0);
                    HeroTeamHPMax += player.GetMaxHP();
                }
            }

            // The new lineup changes move speed, gold bonus and slot UI, so these are refreshed
            // once after the swaps.
            if (isReallocated)
            {
                B1ObjectHelper.gMoveController.UpdateMoveSpeedIncOption();
                UpdateGoldAcquireIncOption();
                _gameUISlotController.SetupSlotUI();
            }
        }

        #region 팀 전원 사망

        {
            // Refetched because a swap may have changed the player set.
            players.Clear();
            B1ObjectManager.Instance.getPlayers(players);

            // On a wipe, every remaining player is flagged destroyed before deciding between
            // ending the stage and continuing.
            if (HeroTeamHPCur <= 0)
            {
                for (int index = 0; index < players.Count; index++)
                {
                    B1Object iter = players[index];
                    if (null == iter) continue;

                    iter.IsDestroy = true;
                }

                bool autoStart = false;
                // Adventure auto-restarts only if auto-replay and its buff are enabled and the
                // stage is flagged cleared. Infinity needs auto-replay already started, still
                // enabled and a replay count of at least 1.
                if (B1Enums.GameMode.GAMEMODE_ADVENTURE == B1SceneDataBridge.Instance.startGameMode)
                {
                    B1SceneDataBridge.Instance.autoReplayStarted = (B1ObjectHelper.gMoveController.GetAutoReplayEnabled() && MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayBuffEnabled() && B1ObjectHelper.gMoveController.GetAutoReplayEnabled());
                    autoStart = (B1SceneDataBridge.Instance.autoReplayStarted == true) && (B1ObjectHelper.gMoveController.GetAutoReplayEnabled() == true) && (B1SceneDataBridge.Instance.stageClear == true);
                }
                else if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode)
                {
                    B1SceneDataBridge.Instance.autoReplayStarted = (B1SceneDataBridge.Instance.autoReplayStarted && B1ObjectHelper.gMoveController.GetAutoReplayEnabled() && B1ObjectHelper.gMoveController.GetAutoReplayEnabled());

                    if(B1SceneDataBridge.Instance.autoReplayStarted == true)
                    {
                        autoStart = (B1SceneDataBridge.Instance.autoReplayStarted && MonoSingleton<B1GameClient>.Instance.InfinityMode.GetAutoReplayCount() >= 1 && B1ObjectHelper.gMoveController.GetAutoReplayEnabled());
                    }
                }

                // If a continue was already offered or an auto-restart applies, the stage ends;
                // otherwise the popup opens after a delay.
                if (_revivalCount >= 1 || autoStart)
                {
                    B1ObjectHelper.gGameController.End(false);
                }
                else
                {
                    StartCoroutine(OpenContinuePlay());
                }
            }
        }
        #endregion // 팀 전원 사망

        if (null != HeroTeamHPProgress)
        {
            HeroTeamHPProgress.Value = Mathf.Clamp(HeroTeamHPCur / HeroTeamHPMax, 0.0f, 1.0f);
        }
        // The label uses the ceiling, so a fractional sum from a swap such as 90.2 shows 91.
        B1GlobalHelper.SetText(HeroTeamHPLabel, B1StringHelper.StrBuilder.Append(Mathf.CeilToInt(HeroTeamHPCur)).Append(" / ").Append((int)HeroTeamHPMax).ToString());

        // Pulses the alert on each hit unless it is already playing, and loops it at or below 20%
        // (150/1000 = 0.15).
        if (_redAlertTween.IsPlaying() == false)
        {
            _redAlertTween.Loop = (HeroTeamHPCur / HeroTeamHPMax <= 0.2f);
            _redAlertTween.gameObject.SetActive(true);
            _redAlertTween.Play();
        }
        
        B1ObjectHelper.gCameraShakeController.Action(DamageCameraShakeName, false);

        if (null != B1GlobalHelper.ScoreObject)
        {
            B1GlobalHelper.ScoreObject._combo = 0;
        }
    }

    /// <summary>
    /// Started by the cash continue after time is unpaused. In infinity mode it first sets
    /// GameTimeSec to 20. After one second it revives destroyed players; with none, it stops.
    /// </summary>
    IEnumerator ResurrectionInternal()
    {
        if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode)
        {
            B1ObjectHelper.gGameController.GameTimeSec = 20;
        }

        yield return new WaitForSeconds(1f);  

        B1ObjectManager.Instance.getPlayersDestroyed(B1GlobalStaticValue.TempPlayerList);

        if (B1GlobalStaticValue.TempPlayerList.Count == 0) yield break;

        B1ObjectHelper.gMoveController.rearrangeDeployMode_Rivival(true);

        int percent = B1DataNodeHelper.GetPlayerInfoHPRecoveryPercent(B1DataNodeHelper.GetPlayerInfoTable());
        float _teamHP = HeroTeamHPMax * percent * 0.01f;
        float _lastTempHP = 0f;

        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            // _teamHP / HeroTeamHPMax equals percent / 100, so each player gets ceil(maxHP *
            // percent / 100): 50% of 333 is 166.5, which becomes 167.
            B1GlobalStaticValue.TempPlayerList[i].HP = Mathf.Ceil(B1GlobalStaticValue.TempPlayerList[i].GetMaxHP() * _teamHP / HeroTeamHPMax);
            B1GlobalStaticValue.TempPlayerList[i].UpdateUIHPPercentText();
            _lastTempHP += B1GlobalStaticValue.TempPlayerList[i].HP;
        }

        // The revived HP is added to the pool, which the wipe left at 0; ApplyHeroTeamHP caps it
        // at Max.
        ApplyHeroTeamHP(_lastTempHP);
    }

    /// <summary>
    /// Blinks all players, dim first, every DamageBlinkTime until DamageInvincibleTime runs out,
    /// then sets their alpha back to 1.
    /// </summary>
    IEnumerator InvincibleDirection()
    {
        float dTime = DamageInvincibleTime;
        float Alpha = DamageAlpha;

        while (true)
        {
            B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
            for (int index = 0; index < B1GlobalStaticValue.TempObjectList.Count; index++)
            {
                B1Object iter = (B1Object)B1GlobalStaticValue.TempObjectList[index];
                iter.Skel.skeleton.A = Alpha;
            }

            if (Alpha < 1f) { Alpha = 1f; }
            else { Alpha = DamageAlpha; }

            yield return DamageBlinkWait;

            dTime -= DamageBlinkTime;
            if (dTime <= 0)
            {
                for (int index = 0; index < B1GlobalStaticValue.TempObjectList.Count; index++)
                {
                    B1Object iter = (B1Object)B1GlobalStaticValue.TempObjectList[index];
                    iter.Skel.skeleton.A = 1f;
                }
                yield break;
            }
        }
    }

    /// <summary>
    /// Each frame sets both overlays' alpha to the remaining share of ScreenDamageEffTime; after
    /// 0.05 of 0.2 s it is 0.75. At zero it resets and uses up one repeat.
    /// </summary>
    IEnumerator ScreenDamageEffect()
    {
        B1GlobalHelper.SetActive(ScreenDamageEffUp, true);
        B1GlobalHelper.SetActive(ScreenDamageEffDown, true);

        float dTime = ScreenDamageEffTime;
        int repeatCount = ScreenDamageEffRepeat;
        while (repeatCount > 0)
        {
            dTime -= Time.deltaTime;

            // The implicit UnityEngine.Object bool check on ScreenDamageEffDown means the fade
            // only advances while both overlays exist.
            if (null != ScreenDamageEffUp && ScreenDamageEffDown)
            {
                Color c = ScreenDamageEffUp.GetComponent<Renderer>().material.color;
                c.a = Mathf.Max(dTime / ScreenDamageEffTime, 0.0f);

                ScreenDamageEffUp.GetComponent<Renderer>().material.color = c;
                ScreenDamageEffDown.GetComponent<Renderer>().material.color = c;
                if (dTime <= 0.0f)
                {
                    repeatCount -= 1;
                    dTime = ScreenDamageEffTime;
                }
            }

            yield return B1GlobalStaticValue.frameWait;
        }

        B1GlobalHelper.SetActive(ScreenDamageEffUp, false);
        B1GlobalHelper.SetActive(ScreenDamageEffDown, false);
    }

    public void DeaciveScreenDamageEffect()
    {
        B1GlobalHelper.SetActive(ScreenDamageEffUp, false);
        B1GlobalHelper.SetActive(ScreenDamageEffDown, false);
    }
    #endregion // MonoBehaviourFunc

    #region Resurrection

    /// <summary>
    /// Records the death order only; the deploy index is not stored.
    /// </summary>
    public void AddDeath(ulong GameID, int DeployIndex)
    {
        DeathOrder.Add(GameID);
    }

    /// <summary>
    /// Returns false when no players are present or no death is recorded. A single revive restores
    /// the most recent death, adds effects and time-limited invincibility effects on every player,
    /// then forgets that GameID even if the lookup failed. IsAll only grants team invincibility and
    /// rearranges the deployment.
    /// </summary>
    public bool Resurrection(bool IsAll = false)
    {
        if (0 == B1ObjectManager.Instance.getPlayers().Count || 0 == DeathOrder.Count) return false;

        float invincibleTime = 0f;
        if (!IsAll)
        {
            ulong GameID = DeathOrder[DeathOrder.Count - 1];
            B1Player player = B1ObjectManager.Instance.getObject(GameID) as B1Player;
            if (null != player)
            {
                player.Resurrection();

                if (B1ObjectHelper.gValue.Eff_Resurrection != null)
                {
                    GameObject effect = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Resurrection, player.transform.position, Quaternion.identity);
                    if (null != effect) effect.transform.parent = player.GetCachedTransform();
                }
            }

            if (B1ObjectHelper.gValue.Eff_Invincible != null)
            {
                B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
                for (int index = 0; index < B1GlobalStaticValue.TempObjectList.Count; index++)
                {
                    B1Object iter = (B1Object)B1GlobalStaticValue.TempObjectList[index];
                    GameObject effect = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Invincible,
                        iter.transform.position, Quaternion.identity);

                    if (effect != null)
                    {
                        B1EffectBase eBase = B1ObjectHelper.GetSafeComponent<B1EffectBase>(effect);
                        if (eBase)
                        {
                            // Frames become seconds at 30 fps and are scaled by animation speed;
                            // with several players the last computed value is the one kept.
                            invincibleTime = (InvincibleEndFrame / 30f) / eBase.AnimationSpeed;
                        }

                        eBase.GetCachedTransform().parent = iter.GetCachedTransform();

                        B1Destroy_TimeOver auto = B1ObjectHelper.GetSafeComponent<B1Destroy_TimeOver>(effect);
                        // The timer component is added when the effect prefab lacks one, so every
                        // invincibility effect removes itself after invincibleTime.
                        if (null == auto) auto = effect.AddComponent<B1Destroy_TimeOver>();

                        auto.DestroyTime = invincibleTime;
                        auto.Initialize();
                    }
                }
            }

            DeathOrder.Remove(GameID);
        }
        else
        {
            // invincibleTime is still 0 here, so each player ends up with the longest timer
            // already running.
            Invincible(invincibleTime, lastIsTimeout);
            B1ObjectHelper.gMoveController.rearrangeDeployMode_Rivival(false);
        }

        return true;
    }

    /// <summary>
    /// Takes the longest of InvTime and every player's current timer, then gives that to all
    /// players; with timers 2 and 3 and InvTime 1, everyone gets 3, so a shorter grant never cuts a
    /// longer one.
    /// </summary>
    public void Invincible(float InvTime, bool IsTimeout = true)
    {
        lastIsTimeout = IsTimeout;

        #region Customize
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int index = 0; index < B1GlobalStaticValue.TempObjectList.Count; index++)
        {
            B1Object iter = (B1Object)B1GlobalStaticValue.TempObjectList[index];
            if (null != iter)
            {
                InvTime = Mathf.Max((iter as B1Player)._InvincibleTime, InvTime);
            }
        }

        foreach (B1Player iter in B1ObjectManager.Instance.getPlayers())
        {
            if (null != iter)
            {
                iter.Invincible = true;
                iter._InvincibleTime = InvTime;
                iter._IsTimeoutInv = IsTimeout;
            }
        }
        #endregion
    }

    /// <summary>
    /// Single-player form: the player keeps the longer of its own timer and InvTime.
    /// </summary>
    public void Invincible(B1Player player, float InvTime, bool IsTimeout = true)
    {
        lastIsTimeout = IsTimeout;

        #region Customize
        if(null != player)
        {
            InvTime = Mathf.Max(player._InvincibleTime, InvTime);
        }

        if(null != player)
        {
            player.Invincible = true;
            player._InvincibleTime = InvTime;
            player._IsTimeoutInv = IsTimeout;
        }
        #endregion
    }

    public void InvincibleEffectTeam(float invincibleTime)
    {
        StartCoroutine(_InvincibleBlinkEffectTeam(invincibleTime));
    }

    /// <summary>
    /// Blinks the team for invincibleTime; players are fetched again at the end so anyone added
    /// meanwhile also ends at alpha 1.
    /// </summary>
    IEnumerator _InvincibleBlinkEffectTeam(float invincibleTime)
    {
        float dTime = invincibleTime;
        float Alpha = DamageAlpha;

        while (true)
        {
            B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
            for (int index = 0; index < B1GlobalStaticValue.TempObjectList.Count; index++)
            {
                B1Object iter = (B1Object)B1GlobalStaticValue.TempObjectList[index];
                iter.Skel.skeleton.A = Alpha;
            }

            if (Alpha < 1f) { Alpha = 1f; }
            else { Alpha = DamageAlpha; }

            yield return DamageBlinkWait;

            dTime -= DamageBlinkTime;
            if (dTime <= 0)
            {
                B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
                for (int index = 0; index < B1GlobalStaticValue.TempObjectList.Count; index++)
                {
                    B1Object iter = (B1Object)B1GlobalStaticValue.TempObjectList[index];
                    iter.Skel.skeleton.A = 1f;
                }
                yield break;
            }
        }
    }

    public void InvincibleEffect(B1Player player, float invincibleTime)
    {
        StartCoroutine(_InvincibleBlinkEffect(player, invincibleTime));
    }

    /// <summary>
    /// Blinks one player and exits at once when the player or its skeleton is missing.
    /// </summary>
    IEnumerator _InvincibleBlinkEffect(B1Player player, float invincibleTime)
    {
        if (null == player || null == player.Skel)
            yield break;

        float dTime = invincibleTime;
        float Alpha = DamageAlpha;

        while (true)
        {
            player.Skel.skeleton.A = Alpha;

            if (Alpha < 1f) { Alpha = 1f; }
            else { Alpha = DamageAlpha; }

            yield return DamageBlinkWait;

            dTime -= DamageBlinkTime;
            if (dTime <= 0)
            {
                player.Skel.skeleton.A = 1f;
                yield break;
            }
        }
    }

    #endregion Resurrection

    #region Buff
    /// <summary>
    /// Effects are attached only when the buff is off. The radius takes the latest value, and the
    /// duration stacks: 3 s left plus 5 gives 8. The immediate UpdateMagnet also subtracts one
    /// deltaTime.
    /// </summary>
    public void StartApplyMagnet(float affectRadius, float durationTimeSec)
    {
        if (false == _magnetEffectEnable)
        {
            _firstApplyMagnet = false;

            if (!string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_Magnet))
            {
                List<B1Object> objs = B1GlobalStaticValue.TempObjectList;
                objs.Clear();

                B1ObjectManager.Instance.getPlayers(objs);
                {
                    for (int i = 0; i < objs.Count; ++i)
                    {
                        GameObject magnetEff = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Magnet, objs[i].GetCachedTransform().position, Quaternion.identity);
                        magnetEff.transform.parent = objs[i].GetCachedTransform();
                        _magnetEffect.Add(magnetEff);
                    }
                }
            }
        }

        MagnetItemObtainRadius = affectRadius;
        _magnetEffectEnableChanged = true;
        _magnetEffectEnable = true;
        _magnetDurationTimeSec += durationTimeSec;

        UpdateMagnet();
    }

    /// <summary>
    /// Counts down and on expiry flags a change. Only the off state does work: it detaches and
    /// releases the effects and zeroes the radius.
    /// </summary>
    public void UpdateMagnet()
    {
        if (_magnetDurationTimeSec > 0)
        {
            _magnetDurationTimeSec -= Time.deltaTime;
            if (_magnetDurationTimeSec <= 0)
            {
                _magnetDurationTimeSec = 0f;

                _magnetEffectEnableChanged = true;
                _magnetEffectEnable = false;
            }
        }

        if (_magnetEffectEnableChanged)
        {
            _magnetEffectEnableChanged = false;

            if (false == _magnetEffectEnable)
            {
                for (int i = 0; i < _magnetEffect.Count; ++i)
                {
                    _magnetEffect[i].transform.parent = null;
                    B1ObjectManager.Instance.ReleaseObject(_magnetEffect[i]);
                }
                _magnetEffect.Clear();
            }

            if (false == _magnetEffectEnable)
            {
                MagnetItemObtainRadius = 0f;
            }
        }
    }

    /// <summary>
    /// Effects are attached only when the buff is off. Duration is replaced: 3 s left and a new 5
    /// gives 5. Players in TempPlayerList, not refilled here, get critical percent +50 capped at
    /// 100, so 70 becomes 100.
    /// </summary>
    public void StartApplyCritical(float durationTimeSec)
    {
        if (false == _criticalDurationEffectEnable)
        {
            if (!string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_CriticalDuration))
            {
                List<B1Object> objs = B1GlobalStaticValue.TempObjectList;
                objs.Clear();

                B1ObjectManager.Instance.getPlayers(objs);
                {
                    for (int i = 0; i < objs.Count; ++i)
                    {
                        GameObject criEff = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_CriticalDuration, objs[i].GetCachedTransform().position, Quaternion.identity);
                        criEff.transform.parent = objs[i].GetCachedTransform();
                        _criticalDurationEffect.Add(criEff);
                    }
                }
            }
        }

        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            B1GlobalStaticValue.TempPlayerList[i].sceneCharData.charData.UpdateStatusCriticalRatio();
            B1GlobalStaticValue.TempPlayerList[i].sceneCharData.charData.CharCriticalPercent = Mathf.Clamp(B1GlobalStaticValue.TempPlayerList[i].sceneCharData.charData.CharCriticalPercent + 50, 0.0f, 100.0f);
        }

        _criticalDurationEffectEnableChanged = true;
        _criticalDurationEffectEnable = true;
        _criticalDurationTimeSec = durationTimeSec;
        UpdateCriticalDuration();
    }

    /// <summary>
    /// On expiry it releases the critical effects and calls UpdateStatusCriticalRatio on the
    /// players currently in TempPlayerList.
    /// </summary>
    public void UpdateCriticalDuration()
    {
        if (_criticalDurationTimeSec > 0)
        {
            _criticalDurationTimeSec -= Time.deltaTime;
            if (_criticalDurationTimeSec <= 0)
            {
                _criticalDurationTimeSec = 0f;

                _criticalDurationEffectEnableChanged = true;
                _criticalDurationEffectEnable = false;
            }
        }

        if (_criticalDurationEffectEnableChanged)
        {
            _criticalDurationEffectEnableChanged = false;

            if (false == _criticalDurationEffectEnable)
            {
                for (int i = 0; i < _criticalDurationEffect.Count; ++i)
                {
                    _criticalDurationEffect[i].transform.parent = null;
                    B1ObjectManager.Instance.ReleaseObject(_criticalDurationEffect[i]);
                }
                _criticalDurationEffect.Clear();
            }

            if (false == _criticalDurationEffectEnable)
            {
                for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
                    B1GlobalStaticValue.TempPlayerList[i].sceneCharData.charData.UpdateStatusCriticalRatio();
            }
        }
    }

    /// <summary>
    /// The first call snapshots base speeds and creates the leader effect. Each call sets speed =
    /// base * (1 + pct/100), so 1.2 at 50% gives 1.8, and it replaces the duration.
    /// </summary>
    public void StartAtkSpeedUp(float atkSpeedUpPercent, float durationTimeSec)
    {
        if (_firstAffectAtkSpeedup)
        {
            _firstAffectAtkSpeedup = false;

            B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
            for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
            {
                _firstAtkSpeedRatios.Add(B1GlobalStaticValue.TempPlayerList[i].AtkSpeedPerSecond);
            }

            if (null == _atkSpeedupDurationEffect)
            {
                if (!string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_AtkSpeedUp))
                {
                    _atkSpeedupDurationEffect = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_AtkSpeedUp, B1ObjectManager.Instance.getLeader().GetCachedTransform().position, Quaternion.identity);
                    if (null != _atkSpeedupDurationEffect)
                    {
                        _atkSpeedupDurationEffect.transform.parent = B1ObjectManager.Instance.getLeader().GetCachedTransform();
                    }
                }
            }
        }

        // Indexes the snapshot by position in TempPlayerList, so the list must hold the same
        // players in the same order as at the first call.
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            float atkSpeedPerSec = _firstAtkSpeedRatios[i] * (1.0f + ((float)atkSpeedUpPercent) * 0.01f);
            B1GlobalStaticValue.TempPlayerList[i].SetAtkSpeedPerSecond(atkSpeedPerSec);
        }

        _atkSpeedupDurationEffectEnableChanged = true;
        _atkSpeedupDurationEffectEnable = true;
        _atkSpeedupDurationTimeSec = durationTimeSec;
        UpdateAtkSpeedUp();
    }
    
    /// <summary>
    /// Shows or hides the leader effect on each state change, and on expiry restores each player's
    /// snapshotted base speed.
    /// </summary>
    public void UpdateAtkSpeedUp()
    {
        if (_atkSpeedupDurationTimeSec > 0)
        {
            _atkSpeedupDurationTimeSec -= Time.deltaTime;
            if (_atkSpeedupDurationTimeSec <= 0)
            {
                _atkSpeedupDurationTimeSec = 0f;

                _atkSpeedupDurationEffectEnableChanged = true;
                _atkSpeedupDurationEffectEnable = false;
            }
        }

        if (_atkSpeedupDurationEffectEnableChanged)
        {
            _atkSpeedupDurationEffectEnableChanged = false;

            if (null != _atkSpeedupDurationEffect)
                _atkSpeedupDurationEffect.SetActive(_atkSpeedupDurationEffectEnable);

            if (false == _atkSpeedupDurationEffectEnable)
            {
                for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
                    B1GlobalStaticValue.TempPlayerList[i].SetAtkSpeedPerSecond(_firstAtkSpeedRatios[i]);
            }
        }
    }
    #endregion

    #region Continueplay
    public bool IsVisibleContinuePlayPopup()
    {
        return _popupContinuPlayIdentity.gameObject.activeSelf;
    }

    /// <summary>
    /// Waits one second in scaled time before pausing with timeScale 0. It counts the revival and
    /// fills the popup with the reward box count, the revival cash price and mode-specific texts.
    /// </summary>
    public IEnumerator OpenContinuePlay()
    {
        yield return new WaitForSeconds(1f);

        Time.timeScale = 0.0f;
        _revivalCount += 1;
        _popupContinuPlayIdentity.gameObject.SetActive(true);
        _popupContinuPlayIdentity.PopupPanel.IsVisible = true;
        _popupContinuPlayIdentity.RewardBoxCount.Text = B1StringHelper.StrBuilder.Append("X ").Append(B1GlobalHelper.ScoreObject.RewardBoxCount).ToString();

        B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();

        int cash = B1DataNodeHelper.GetPlayerInfoRivivalCashCount(playerInfoNode);
        string immediatelyTitle = B1StringHelper.StrBuilder.Append(B1DataNodeHelper.GetSystemMessage(9225)).Append(" ").ToString();
        B1GlobalHelper.PriceString(_popupContinuPlayIdentity.ImmediatelyRevivalLabel, cash, "cashpoint", true, string.Empty, immediatelyTitle);

        if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode)
        {
            string descString = B1DataNodeHelper.GetSystemMessage(1218);
            string descGiveUpString = B1DataNodeHelper.GetSystemMessage(1219);
            string giveUpString = B1DataNodeHelper.GetSystemMessage(710);

            _popupContinuPlayIdentity.DescContinueAdvantage.Text = descString;
            _popupContinuPlayIdentity.DescGiveup.IsVisible = true;
            _popupContinuPlayIdentity.DescGiveup.Text = descGiveUpString;
            _popupContinuPlayIdentity.GiveupLabel.Text = giveUpString;
        }
        else
        {
            string descString = B1DataNodeHelper.GetSystemMessage(1220);
            string descGiveUpString = B1DataNodeHelper.GetSystemMessage(1221);
            string giveUpString = B1DataNodeHelper.GetSystemMessage(1217);

            _popupContinuPlayIdentity.DescContinueAdvantage.Text = descString;
            _popupContinuPlayIdentity.DescGiveup.IsVisible = true;
            _popupContinuPlayIdentity.DescGiveup.Text = descGiveUpString;
            _popupContinuPlayIdentity.GiveupLabel.Text = giveUpString;
        }
    }

    /// <summary>
    /// With too little cash it shows a notice and the game stays paused. Otherwise it deducts and
    /// saves the cost, unpauses, hides the popup, starts the revival and records analytics.
    /// </summary>
    public void OnClickContinuePlayCash()
    {
        B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();

        int revivalCost = B1DataNodeHelper.GetPlayerInfoRivivalCashCount(playerInfoNode);
        int cash = MonoSingleton<B1GameClient>.Instance.Player.GetCash();

        if (cash < revivalCost)
        {
            string title = B1DataNodeHelper.GetSystemMessage(812);
            string content = B1DataNodeHelper.GetSystemMessage(799);
            string button = B1DataNodeHelper.GetSystemMessage(812);
            B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(title, content, button);
            return;
        }

        MonoSingleton<B1GameClient>.Instance.Player.DecreaseCash(revivalCost);
        MonoSingleton<B1GameClient>.Instance.Save();

        Time.timeScale = 1f;
        _popupContinuPlayIdentity.gameObject.SetActive(false);

        StartCoroutine(ResurrectionInternal());

        #region Analytics
        int recovery = B1DataNodeHelper.GetPlayerInfoHPRecoveryPercent(playerInfoNode);
        MonoSingleton<B1AnalyticsManager>.Instance.RecordContinuePlay(B1SceneDataBridge.Instance.startGameMode, revivalCost, recovery,
            (int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
        #endregion // Analytics
    }

    /// <summary>
    /// Unpauses and ends the stage as not cleared.
    /// </summary>
    public void OnClickContinuewPlayGiveup()
    {
        Time.timeScale = 1f;
        _popupContinuPlayIdentity.gameObject.SetActive(false);
        B1ObjectHelper.gGameController.End(false);
    }
    #endregion
}
