/*
 * Runs one in-game stage scene: it prepares the HUD and the scripted entry walk, keeps the game
 * clock and depth sorting each frame, handles pause and the options shown in the pause popup, and
 * drives the stage end. When the last boss dies, OnBossDeath slows time, cleans the field and
 * later calls End. End, or a give-up, plays the result effect and then SendGameResult, which
 * copies the scores into B1SceneDataBridge and sends the mode-specific end request. The reply
 * callbacks go to the result screen or the lobby, or open a notice whose OK retries the request.
 * Time.timeScale is shared by pause, the boss-kill slow motion and give-up, so each of them sets
 * it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class B1GameController : MonoBehaviour
{
    /// <summary>
    /// Set once by End and never cleared; while true, any further End call does nothing.
    /// </summary>
    private bool isGameEnd;
    /// <summary>
    /// Number of bosses still alive. IncreaseAllBossCount raises it and OnBossDeath lowers it;
    /// AllBossDeath reads it together with _bossSpawned.
    /// </summary>
    public uint _allBossCount;
    /// <summary>
    /// Stays false until the first boss is counted, so AllBossDeath cannot report true before any
    /// boss has existed.
    /// </summary>
    public bool _bossSpawned;
    /// <summary>
    /// Values copied from B1OptionManager when the pause popup opens. OnClickResume compares the
    /// popup's marks against them to decide which options changed and whether to save.
    /// </summary>
    private bool _joystickPosFix;
    private int _ContorolType;
    private bool _virtualPadSizeOn;
    [SerializeField]
    private dfControl InGameUIBlock;
    /// <summary>
    /// Read-only view of isGameEnd, because the setter stores nothing; only End changes the flag.
    /// </summary>
    public bool IsGameEnd
    {
        get
        {
            return this.isGameEnd;
        }
        private set
        {
        }
    }

    /// <summary>
    /// True only after at least one boss was counted and the count is back at zero. While true,
    /// Update stops adding to playDeltaTime, so the reported play time ends at the last boss kill.
    /// </summary>
    public bool AllBossDeath
    {
        get
        {
            return this._bossSpawned && this._allBossCount == 0;
        }
    }

    public uint AllBossCount
    {
        get
        {
            return this._allBossCount;
        }
    }

    /// <summary>
    /// Called for each boss spawned. It marks that a boss has spawned, so the zero count that
    /// follows the last kill counts as "all bosses dead" and not as "no boss yet".
    /// </summary>
    public void IncreaseAllBossCount()
    {
        this._allBossCount += 1u;
        this._bossSpawned = true;
    }

    /// <summary>
    /// Copied from B1SceneDataBridge in Awake. It later selects the pause-popup text, the give-up
    /// button state and which end request SendGameResult sends.
    /// </summary>
    private B1Enums.GameMode currentGameMode = B1Enums.GameMode.GAMEMODE_NONE;

    public B1Enums.GameMode GetCurrentGameMode()
    {
        return this.currentGameMode;
    }

    [SerializeField]
    public dfControl Blind;

    [SerializeField]
    public GameObject Loading;

    [SerializeField]
    private B1UIPopupPauseIdentity popupPauseIdentity;

    /// <summary>
    /// Delay, in scaled seconds, between the last boss kill and End, and also the wait in
    /// EndGameRemain.
    /// </summary>
    [SerializeField]
    private float EndGameRemainTime;

    /// <summary>
    /// Set to true by each end-request callback when the server reply is Success.
    /// </summary>
    private bool isEndRule;

    private bool isEndRemainTime;

    /// <summary>
    /// Recorded in Awake as Time.time.
    /// </summary>
    private float playStartTime;

    /// <summary>
    /// Play time in seconds. It grows by the scaled frame time only while AllBossDeath is false,
    /// and SendGameResult sends it truncated to whole seconds.
    /// </summary>
    private float playDeltaTime;

    [SerializeField]
    private B1UIPopupNoticeIdentity PopupNoticeIdentity;

    [SerializeField]
    private B1GameResultController gameResultController;

    [SerializeField]
    public B1UIGameSceneTutorialIdentity tutorialIdentity;

    [SerializeField]
    public B1LoadingScreen LodingScreen;

    [SerializeField]
    private dfControl PauseButton;

    [SerializeField]
    private GameObject GameResultSuccessEffect;

    [SerializeField]
    private GameObject GameResultFailEffect;

    [SerializeField]
    private GameObject GameStartEffect;

    [SerializeField]
    private dfPanel GameScreenPanel;

    [SerializeField]
    private dfControl FrameLabel;

    [SerializeField]
    private dfLabel GameTimeLabel;

    /// <summary>
    /// Carries the fraction of a second between frames, so that only whole seconds are applied to
    /// GameTimeSec.
    /// </summary>
    private float _gameAccumTime;

    /// <summary>
    /// Seconds shown on GameTimeLabel. In infinity mode this is the time left and counts down; in
    /// other modes it is the elapsed time and counts up.
    /// </summary>
    private int _curGameTimeSec;

    private bool timeCountingChanged;

    /// <summary>
    /// Setting this value also refreshes the label, so all timer changes should go through the
    /// property and not through the field.
    /// </summary>
    public int GameTimeSec
    {
        get
        {
            return this._curGameTimeSec;
        }
        set
        {
            // Negative values clamp to 0. For example, 2 seconds left minus 3 shows 0:00, not a
            // negative time.
            this._curGameTimeSec = Mathf.Max(value, 0);
            this.GameTimeLabel.Text = B1GlobalHelper.TimeStringToMin((uint)this._curGameTimeSec);

            // In infinity mode the label turns red below 10 seconds and yellow otherwise. The
            // Equals check means the colour is only assigned when it really changes.
            if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
            {
                if (this._curGameTimeSec < 10)
                {
                    if (!this.GameTimeLabel.Color.Equals(Color.red))
                    {
                        this.GameTimeLabel.Color = Color.red;
                    }
                }
                else
                {
                    if (!this.GameTimeLabel.Color.Equals(Color.yellow))
                    {
                        this.GameTimeLabel.Color = Color.yellow;
                    }
                }
            }
        }
    }

    [SerializeField]
    private dfSprite TimePlusKillProgressIcon;

    [SerializeField]
    private dfLabel TimePlusKillProgressLabel;

    [SerializeField]
    private dfProgressBar TimePlusKillProgressBar;

    /// <summary>
    /// Shows the kill progress as "current/max" text and as a bar fraction. For example, 3 kills of
    /// 10 gives "3/10" and a value of 0.3.
    /// </summary>
    public void SetTimePlusKill(int currentKill, int maxKill)
    {
        this.TimePlusKillProgressLabel.Text = B1StringHelper.StrBuilder.Append(currentKill).Append("/").Append(maxKill).ToString();

        // Both values are cast to float before dividing; integer division would give 0 for every
        // value below the maximum.
        this.TimePlusKillProgressBar.Value = (float)currentKill / (float)maxKill;
    }

    /// <summary>
    /// Optional listener, called once GameStartPlayerMove has finished moving the player and has
    /// enabled the move controller again.
    /// </summary>
    public System.Action NotifyGameStartPlayerMove;

    /// <summary>
    /// Inspector-tuned entry walk: the player moves toward StartDest, with the step size scaled by
    /// StartSpeed.
    /// </summary>
    private B1Enums.SkillButtonPos _curSkillButtonPos = B1Enums.SkillButtonPos.SBP_Right;

    private float _virtualPadSizeValue = 0.5f;

    [SerializeField]
    public float StartSpeed = 6f;

    [SerializeField]
    public Vector2 StartDest = new Vector2(4f, 1.5f);

    /// <summary>
    /// Time.timeScale used during the boss-kill slow motion, and how many scaled seconds it lasts
    /// before EndBossKillTimeSlow restores 1.
    /// </summary>
    [SerializeField]
    public float bossKilltimeScale = 0.2f;

    [SerializeField]
    public float timeScaleTime = 0.6f;

    /// <summary>
    /// Sets up the scene before play begins. Player input stays off until the scripted entry walk
    /// finishes. The timer and kill-progress widgets depend on the mode, and the result screen
    /// starts hidden.
    /// </summary>
    private void Awake()
    {
        FrameLabel.gameObject.SetActive(MonoSingleton<B1GameClient>.Instance.FrameVisible());
        if (!B1ObjectHelper.gGameManager.IsLogin)
        {
            this.currentGameMode = B1SceneDataBridge.Instance.startGameMode;
        }
        else
        {
            this.currentGameMode = B1SceneDataBridge.Instance.startGameMode;
        }
        // A banner ad is shown only for logged-in, non-tutorial play when the shop reports banners
        // enabled. In that case the game panel loses the banner's height.
        if (this.currentGameMode != B1Enums.GameMode.GAMEMODE_NONE && B1ObjectHelper.gGameManager.IsLogin == true &&  MonoSingleton<B1GameClient>.Instance.Shop.GetBannerAdsEnabled()) 
        {
            // With a top banner, the panel is moved by the banner height and also shortened. With
            // a bottom banner, only its height is reduced.
            if (MonoSingleton<B1AdMobManager>.Instance.IsBannerPosTop())
            {
                float bannerViewHeight = MonoSingleton<B1AdMobManager>.Instance.GetBannerViewHeight();
                this.GameScreenPanel.Position = new Vector3(this.GameScreenPanel.Position.x, this.GameScreenPanel.Position.y - bannerViewHeight, this.GameScreenPanel.Position.z);
                this.GameScreenPanel.Size = new Vector2(this.GameScreenPanel.Size.x, this.GameScreenPanel.Size.y - bannerViewHeight);
            }
            else
            {
                float bannerViewHeight = MonoSingleton<B1AdMobManager>.Instance.GetBannerViewHeight();
                this.GameScreenPanel.Size = new Vector2(this.GameScreenPanel.Size.x, this.GameScreenPanel.Size.y - bannerViewHeight);
            }
        }

        // Movement input stays disabled until GameStartPlayerMove has walked the player to
        // StartDest one second from now and turns it back on.
        B1ObjectHelper.gMoveController.enabled = false;
        StartCoroutine(GameStartPlayerMove(1.0f));
        playStartTime = Time.time;

        // GAMEMODE_NONE is the tutorial prologue: the tutorial popup is forced on and the intro
        // sequence starts.
        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            tutorialIdentity.PopupTutorial.gameObject.SetActive(true);

            tutorialIdentity.PopupTutorial.IsEnabled = true;
            tutorialIdentity.PopupTutorial.IsVisible = true;
            StartCoroutine(B1TutorialHelper.ProcessIntro());
        }

        // Infinity mode counts down from the mode's configured start time and shows kill progress
        // starting at 0 of the mode's required kill count.
        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            TimePlusKillProgressIcon.IsVisible = true;
            GameTimeLabel.IsVisible = true;
            GameTimeSec = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetInGamePlayStartTimeSec();

            TimePlusKillProgressBar.IsVisible = true;
            SetTimePlusKill(0, MonoSingleton<B1GameClient>.Instance.InfinityMode.GetTimePlusKillCount());
        }
        else
        {
            // All other modes hide the kill-progress widgets and start the timer at 0, after which
            // Update counts it up.
            TimePlusKillProgressIcon.gameObject.SetActive(false);
            TimePlusKillProgressBar.gameObject.SetActive(false);

            GameTimeLabel.IsVisible = true;
            this.GameTimeSec = 0;
        }

        // Hidden here; OnClickPause and the application pause and focus handlers check whether it
        // is active to tell that the result screen is showing.
        this.gameResultController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each frame this handles the Escape key, sets every visible object's z from its minY for
    /// depth ordering, and advances the play time and the game clock.
    /// </summary>
    private void Update()
    {
        // Escape is ignored while the loading overlay is active. Otherwise it acts on the topmost
        // layer: first the intro, then the tutorial popup; while the continue-play popup is open
        // it does nothing; if none of these is open it toggles pause.
        if (Input.GetKeyDown(KeyCode.Escape) && !Loading.activeSelf)
        {
            if (tutorialIdentity.IntroScreen.introBackground.IsVisible == true)
            {
                tutorialIdentity.IntroScreen.OnClickScreen();
            }
            else if (tutorialIdentity.PopupTutorial.IsVisible == true)
            {
                tutorialIdentity.OnClickTouchScreen();
            }
            else if (B1ObjectHelper.gPlayerController._popupContinuPlayIdentity.PopupPanel.IsVisible == true)
            {

            }
            else
            {
                if (this.popupPauseIdentity.PopupPanel.IsVisible == true)
                {
                    OnClickResume();
                }
                else
                {
                    OnClickPause();
                }
            }
        }

        // Objects with a fixed z or that are hidden are skipped. For the rest, z becomes minY -
        // 15, so depth follows vertical position: minY 3 gives z -12 and minY 5 gives z -10.
        foreach (KeyValuePair<ulong, B1Object> item in B1ObjectManager.Instance.getObjectList())
        {
            B1Object bobj = item.Value;
            if (bobj != null)
            {
                if (bobj.IsFixedZ || bobj.IsVisible == false)
                    continue;
                Vector3 p = bobj.GetCachedTransform().position;
                p.z = bobj.minY - 15f;
                bobj.GetCachedTransform().position = p;
            }
        }

        // Players get the same z treatment from their own list, but destroyed players are also
        // skipped.
        List<B1Object> _lstPlayer = B1ObjectManager.Instance.getPlayersAll();
        for (int i = 0; i < _lstPlayer.Count; i++)
        {
            B1Object bobj = _lstPlayer[i];

            if (bobj != null && bobj.IsDestroy == false)
            {
                if (bobj.IsFixedZ || bobj.IsVisible == false)
                    continue;
                Vector3 p = bobj.GetCachedTransform().position;
                p.z = bobj.minY - 15f;
                bobj.GetCachedTransform().position = p;
            }
        }

        // Time.deltaTime is scaled, so nothing advances while paused at timeScale 0, and it moves
        // slowly during the boss-kill slow motion. After all bosses die, the added time is 0.
        float deltaTimeAdd = 0f;
        if (!AllBossDeath)
        {
            deltaTimeAdd = Time.deltaTime;
        }
        playDeltaTime += deltaTimeAdd;

        // The clock only runs while the hero team has at least 1 HP.
        if (B1ObjectHelper.gPlayerController.HeroTeamHPCur >= 1f)
        {
            _gameAccumTime += deltaTimeAdd;
            // Only whole seconds move into GameTimeSec. For example, an accumulated 1.3 applies 1
            // second and keeps 0.3 for later frames.
            if (_gameAccumTime >= 1f)
            {
                float timesec = Mathf.Floor(_gameAccumTime);
                _gameAccumTime -= timesec;

                if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
                {
                    // Infinity mode subtracts the elapsed seconds. Reaching 0 deals lethal damage
                    // to the player, which ends the run through the player's death handling.
                    GameTimeSec -= (int)timesec;
                    if (this.GameTimeSec <= 0)
                    {
                        B1ObjectHelper.gPlayerController.DamagePlayer(999999f, 999999f, null);
                    }
                }
                else
                {
                    // Other modes show the total play time in whole seconds, truncated from
                    // playDeltaTime.
                    this.GameTimeSec = (int)playDeltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Called for each boss killed. Only the kill that brings the count to 0 continues: it starts
    /// the stage-clear effects and cleanup, records clear only if the team still has at least 1 HP,
    /// and schedules End.
    /// </summary>
    public void OnBossDeath()
    {
        _allBossCount--;
        if (_allBossCount > 0)
            return;

        DoStageClear();
        // StageClear is set after DoStageClear, so it reflects the team HP at the moment of the
        // last kill.
        B1GlobalHelper.ScoreObject.StageClear = B1ObjectHelper.gPlayerController.HeroTeamHPCur >= 1f ? true : false;
        StartCoroutine(EndAfterAllDropedItemTranking());
    }

    /// <summary>
    /// Waits EndGameRemainTime in scaled seconds, which leaves time for dropped items to be
    /// collected, and then ends the game as a normal finish.
    /// </summary>
    IEnumerator EndAfterAllDropedItemTranking()
    {
        yield return new WaitForSeconds(EndGameRemainTime);
        End(false);
    }

    /// <summary>
    /// Ends the run once; later calls do nothing. Both paths stop movement and the floor and block
    /// the in-game UI. A give-up sends the result at once. A normal end first plays the success or
    /// fail effect, and its tween's completion calls SendGameResult.
    /// </summary>
    public void End(bool giveUp)
    {
        if (!isGameEnd)
        {
            // A give-up removes every player from play and sets the item magnet radius to 0, so
            // nothing more is picked up before the result is sent.
            if (giveUp == true)
            {
                B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
                for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
                {
                    B1Player p = B1GlobalStaticValue.TempObjectList[i] as B1Player;
                    p.IsDestroy = true;
                    p.IsVisible = false;
                    p.gameObject.SetActive(false);
                }

                B1ObjectHelper.gPlayerController.MagnetItemObtainRadius = 0f;
            }

            // Movement input and floor scrolling stop, and the floor speed type is cleared, so the
            // field stays still behind the result effect.
            B1ObjectHelper.gMoveController.enabled = false;
            B1ObjectHelper.gFloor.normalSpeed = 0f;
            if (this.InGameUIBlock != null)
            {
                this.InGameUIBlock.Enable();
                this.InGameUIBlock.IsVisible = true;
            }
            isGameEnd = true;
            B1ObjectHelper.gFloor.fsTypeprop = B1Enums.FloorSpeedType.FST_NONE;

            // When not logged in, the spawn components on the stage object have their coroutines
            // stopped, so no more objects appear.
            if (!B1ObjectHelper.gGameManager.IsLogin)
            {
                B1SpawnFixedObject[] objsF = B1ObjectHelper.Stage.GetComponents<B1SpawnFixedObject>();
                for (int i = 0; i < objsF.Length; i++)
                {
                    objsF[i].StopAllCoroutines();
                }

                B1SpawnRandomObject[] objsR = B1ObjectHelper.Stage.GetComponents<B1SpawnRandomObject>();
                for (int i = 0; i < objsR.Length; i++)
                {
                    objsR[i].StopAllCoroutines();
                }
            }

            B1GlobalHelper.ScoreObject.GiveUp = giveUp;
            // A give-up skips the effect tweens and goes straight to the result flow.
            if (giveUp)
            {
                SendGameResult();
            }
            else
            {
                B1SimpleTweenComponent tween = null;

                // A normal infinity-mode end always counts as a clear and shows the success effect
                // with its own message. Other modes choose the success or fail effect from
                // StageClear.
                if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
                {
                    B1GlobalHelper.ScoreObject.StageClear = true;

                    this.GameResultSuccessEffect.SetActive(true);

                    dfControl dfc = B1ObjectHelper.GetSafeComponent<dfControl>(this.GameResultSuccessEffect);
                    dfc.Anchor = dfAnchorStyle.CenterHorizontal | dfAnchorStyle.CenterVertical;

                    tween = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(this.GameResultSuccessEffect);

                    dfLabel infDesTxt = this.GameResultSuccessEffect.GetComponentInChildren<dfLabel>();
                    String infTitle = B1DataNodeHelper.GetSystemMessage(1168);

                    infDesTxt.Text = infTitle;
                }
                else
                if (B1GlobalHelper.ScoreObject.StageClear == true)
                {
                    this.GameResultSuccessEffect.SetActive(true);

                    dfControl dfc = B1ObjectHelper.GetSafeComponent<dfControl>(this.GameResultSuccessEffect);
                    dfc.Anchor = dfAnchorStyle.CenterHorizontal | dfAnchorStyle.CenterVertical;

                    tween = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(this.GameResultSuccessEffect);

                    dfLabel txtDesc = this.GameResultSuccessEffect.GetComponentInChildren<dfLabel>();
                    String title = B1DataNodeHelper.GetSystemMessage(1166);

                    txtDesc.Text = title;
                }
                else
                {
                    this.GameResultFailEffect.SetActive(true);

                    dfControl dfc = B1ObjectHelper.GetSafeComponent<dfControl>(this.GameResultFailEffect);
                    dfc.Anchor = dfAnchorStyle.CenterHorizontal | dfAnchorStyle.CenterVertical;

                    // The fail effect starts from zero scale before its tween plays.
                    GameResultFailEffect.transform.localScale = Vector3.zero;

                    tween = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(this.GameResultFailEffect);
                }
                // SendGameResult runs when the effect tween completes, so the result request waits
                // for the animation.
                tween.CompletedNotification += this.SendGameResult;
                tween.Play();
            }
        }
    }
    /// <summary>
    /// Collects the run's figures from the level, player controller and score object, and saves
    /// them into B1SceneDataBridge through DataToReward. It then sends the end request for
    /// currentGameMode, and the callback of that request chooses the next screen.
    /// </summary>
    public void SendGameResult()
    {
        B1LevelRoot levelRoot = B1ObjectHelper.gLevelManager.GetLevelRoot();
        int npcExistCount = levelRoot.GetNPCExistCount();
        int npcSpawnedCount = levelRoot.GetNPCSpawnedCount();
        int npcKillCount = levelRoot.GetNPCKillCount();
        int playTimeSec = (int)playDeltaTime;
        // Remaining team HP as a whole percent clamped to 0..100. For example, 37.5 of 50 HP gives
        // 75.
        int reaminTeamHPPercent = Mathf.Clamp((int)(B1ObjectHelper.gPlayerController.HeroTeamHPCur / B1ObjectHelper.gPlayerController.HeroTeamHPMax * 100), 0, 100);
        int currentRankStyle = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankStyle((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
        bool isRank1Clear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(currentRankStyle, 0);
        bool isRank2Clear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(currentRankStyle, 1);
        bool isRank3Clear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(currentRankStyle, 2);
        bool isMissionClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageMissionClear((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
        // Gold is rounded up, so 12.1 gold is reported as 13.
        uint totalGold = (uint)Mathf.Ceil(B1GlobalHelper.ScoreObject.goldprop);
        int exp = (int)B1GlobalHelper.ScoreObject.GetExp;

        // On a clear, exp is replaced by the mode's table exp minus the exp lost during the run,
        // floored at 0. For example, 120 - 30 = 90, while 20 - 30 gives 0. Infinity mode takes 0
        // from the table. Without a clear, the score object's exp is kept.
        if (B1GlobalHelper.ScoreObject.StageClear)
        {
            int charExpSum = 0;

            if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
            {
                charExpSum = B1DataNodeHelper.GetAdventureModeStageTotalExp((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
            }
            else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
            {
                B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);
                charExpSum = B1DataNodeHelper.GetConquestModeTableCharEXP(stageNode);
            }
            else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
            {
                B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
                B1DataNode dayDifficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
                charExpSum = B1DataNodeHelper.GetDailyModeTableStageTotalCharEXP(dayDifficultyNode);
            }
            else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
            {
                charExpSum = 0;
            }
            
            exp = Mathf.Max(0, charExpSum - (int)B1GlobalHelper.ScoreObject.lossExp);
        }

        // The end requests below read their values from B1SceneDataBridge, so this call has to
        // come before them.
        B1SceneDataBridge.Instance.DataToReward(
            B1GlobalHelper.ScoreObject.StageClear, isRank1Clear, isRank2Clear, isRank3Clear, isMissionClear,
            totalGold, (uint)B1GlobalHelper.ScoreObject._maxCombo, (uint)exp, (uint)npcKillCount, (uint)npcSpawnedCount, (uint)npcExistCount,
            (uint)playTimeSec, (uint)reaminTeamHPPercent, B1GlobalHelper.ScoreObject.SkillUseCount, B1GlobalHelper.ScoreObject.MonsterKillBySkillCount,
            B1GlobalHelper.ScoreObject.GiveUp, (uint)B1GlobalHelper.ScoreObject.RewardBoxCount, B1GlobalHelper.ScoreObject.GameScore);

        // Each mode has its own request. The tutorial prologue reports completion and returns to
        // the lobby without a result screen.
        if (currentGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            RequestAdventureModeStageEndAsync(); // 다음 씬 전환. 결과 통보 및 리워드 체크해서 얻은 보상 정보 로드
        }
        else if (currentGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
        {
            RequestConquestModeStageEndAsync(); // 다음 씬 전환. 결과 통보 및 리워드 체크해서 얻은 보상 정보 로드
        }
        else if (currentGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
        {
            RequestDailyModeStageEndAsync(); // 다음 씬 전환. 결과 통보 및 리워드 체크해서 얻은 보상 정보 로드
        }
        else if (currentGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            RequestInfinityModeStageEndAsync(); // 다음 씬 전환. 결과 통보 및 리워드 체크해서 얻은 보상 정보 로드
        }
        else if (currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            RequestTurorialID1PrologCompleteAsync();
        }
    }

    /// <summary>
    /// Waits EndGameRemainTime in scaled seconds, marks the wait as finished, and opens the result
    /// screen.
    /// </summary>
    IEnumerator EndGameRemain()
    {
        yield return new WaitForSeconds(EndGameRemainTime);
        this.isEndRemainTime = true;
        this.GoToRewardScene();
    }

    /// <summary>
    /// Reports completion of tutorial 1 while the blind and the loading overlay block input.
    /// Success goes to the lobby; any failure opens a notice whose OK repeats this same request.
    /// </summary>
    public void RequestTurorialID1PrologCompleteAsync()
    {
        B1GlobalHelper.SetActive(this.Loading, true);
        B1GlobalHelper.SetVisible(this.Blind, true);
        MonoSingleton<B1GameClient>.Instance.TryTutorialComplete(1u, delegate(B1GameResultCode result)
        {
            B1GlobalHelper.SetVisible(this.Blind, false);
            B1GlobalHelper.SetActive(this.Loading, false);
            if (result == B1GameResultCode.Success)
            {
                this.GoToLobbyScene();
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestTurorialID1PrologCompleteAsync), null);
            }
            else
            {
                this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestTurorialID1PrologCompleteAsync), null);
            }
        });
    }

    /// <summary>
    /// Clears the reward data in B1SceneDataBridge, shows the loading screen, stops the background
    /// music and loads LobbyScene.
    /// </summary>
    public void GoToLobbyScene()
    {
        B1SceneDataBridge.Instance.ClearDataReward();
        this.LodingScreen.LoadingStart();
        MonoSingleton<B1SoundManager>.Instance.StopBGM();
        SceneManager.LoadScene("LobbyScene");
    }

    /// <summary>
    /// Checks one rank or mission goal against the results stored in B1SceneDataBridge. Each goal
    /// kind's numeric id is read from rank-type table node 1 and compared with rankType in turn. An
    /// id that matches no kind returns false.
    /// </summary>
    public static bool RankGoalReached(uint rankType, int goalValue)
    {
        B1DataNode rankNode = B1DataNodeHelper.GetAdventureModeRankTypeTableRankTypeNode(1u);
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "BossKill"))
        {
            return B1SceneDataBridge.Instance.stageClear;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "SkillUseCount"))
        {
            return B1SceneDataBridge.Instance.skillUseCount >= (uint)goalValue;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "SkillNotUse"))
        {
            return B1SceneDataBridge.Instance.skillUseCount == 0u;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "HPRemainPercent"))
        {
            return B1SceneDataBridge.Instance.reaminTeamHPPercent >= (uint)goalValue;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "NoDamage"))
        {
            return B1SceneDataBridge.Instance.reaminTeamHPPercent >= 100u;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "ComboCount"))
        {
            return B1SceneDataBridge.Instance.maxCombo >= (uint)goalValue;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "MonsterKillBySkill"))
        {
            return B1SceneDataBridge.Instance.monsterKillBySkillCount >= (uint)goalValue;
        }
        // MonsterAllKill needs every spawned NPC killed. Equal counts pass, including when both
        // are 0.
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "MonsterAllKill"))
        {
            return B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount;
        }
        // Kill percent is floored. For example, 7 kills of 9 spawned gives 77, so a goal of 78
        // fails. When the counts are equal the percent is 100 and no division is done.
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "MonsterKillPercent"))
        {
            uint npcKillPercent = 0u;
            if (B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount)
            {
                npcKillPercent = 100u;
            }
            else
            {
                npcKillPercent = (uint)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
            }
            return npcKillPercent >= (uint)goalValue;
        }
        // LimitTimeBossKill passes when the play time is at or under the goal. The play time stops
        // when the last boss dies.
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "LimitTimeBossKill"))
        {
            return B1SceneDataBridge.Instance.playTimeSec <= (uint)goalValue;
        }
        // The combined goals join the same checks: full HP means the remaining percent is 100, a
        // skill-free run means skill use is 0, and all-kill means the kill count equals the
        // spawned count.
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "NoDamageMonsterAllKill"))
        {
            uint npcKillPercent2 = 0u;
            if (B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount)
            {
                npcKillPercent2 = 100u;
            }
            else
            {
                npcKillPercent2 = (uint)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
            }
            return B1SceneDataBridge.Instance.reaminTeamHPPercent >= 100u && npcKillPercent2 >= 100u;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "NoDamageMonsterKillPercent"))
        {
            uint npcKillPercent3 = 0u;
            if (B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount)
            {
                npcKillPercent3 = 100u;
            }
            else
            {
                npcKillPercent3 = (uint)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
            }
            return B1SceneDataBridge.Instance.reaminTeamHPPercent >= 100u && npcKillPercent3 >= (uint)goalValue;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "SkillNotUseMonsterAllKill"))
        {
            return B1SceneDataBridge.Instance.skillUseCount <= 0u && B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "SkillNotUseMonsterKillPercent"))
        {
            uint npcKillPercent4 = 0u;
            if (B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount)
            {
                npcKillPercent4 = 100u;
            }
            else
            {
                npcKillPercent4 = (uint)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
            }
            return B1SceneDataBridge.Instance.skillUseCount <= 0u && npcKillPercent4 >= (uint)goalValue;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "HPReaminAllKill"))
        {
            return B1SceneDataBridge.Instance.reaminTeamHPPercent >= (uint)goalValue && B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount;
        }
        if (rankType == B1DataNodeHelper.GetUIntAttribute(rankNode, "LimitTimeMonsterAllKill"))
        {
            return B1SceneDataBridge.Instance.npcKillCount == B1SceneDataBridge.Instance.npcSpawnedCount && B1SceneDataBridge.Instance.playTimeSec <= (uint)goalValue;
        }
        return false;
    }

    /// <summary>
    /// Works out which rank goals and the mission were met, and which higher difficulty this clear
    /// opens, if any. It then sends the adventure stage end with the blind and the loading overlay
    /// shown, and CallbackRequestAdventureModeStageEndAsync handles the reply.
    /// </summary>
    public void RequestAdventureModeStageEndAsync()
    {
        B1GlobalHelper.SetVisible(this.Blind, true);
        B1GlobalHelper.SetActive(this.Loading, true);
        // Floored kill percent sent to the server. For example, 5 of 8 gives 62.
        int npcKillPercent = (int)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
        B1DataNode stageNode = B1DataNodeHelper.GetAdventureModeStageNode(B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, B1SceneDataBridge.Instance.startStageIndex);
        uint rank1Type = B1DataNodeHelper.GetUIntAttribute(stageNode, "Rank1Type");
        int rank1Goal = B1DataNodeHelper.GetIntAttribute(stageNode, "Rank1Goal");
        bool isRank1Clear = RankGoalReached(rank1Type, rank1Goal);
        uint rank2Type = B1DataNodeHelper.GetUIntAttribute(stageNode, "Rank2Type");
        int rank2Goal = B1DataNodeHelper.GetIntAttribute(stageNode, "Rank2Goal");
        bool isRank2Clear = RankGoalReached(rank2Type, rank2Goal);
        uint rank3Type = B1DataNodeHelper.GetUIntAttribute(stageNode, "Rank3Type");
        int rank3Goal = B1DataNodeHelper.GetIntAttribute(stageNode, "Rank3Goal");
        bool isRank3Clear = RankGoalReached(rank3Type, rank3Goal);
        // Rank 1 must be cleared for any style above 0: rank 1 alone gives 1, ranks 1 and 2 give
        // 2, all three give 3, and ranks 1 and 3 without 2 give 4. If rank 1 fails the style is 0,
        // whatever ranks 2 and 3 did.
        int rankStyle = isRank1Clear ? 1 : 0;
        if (isRank1Clear)
        {
            if (isRank2Clear)
            {
                if (isRank3Clear)
                {
                    rankStyle = 3;
                }
                else
                {
                    rankStyle = 2;
                }
            }
            else if (isRank3Clear)
            {
                rankStyle = 4;
            }
    
        }
        uint missionType = B1DataNodeHelper.GetUIntAttribute(stageNode, "MissionType");
        int missionGoal = B1DataNodeHelper.GetIntAttribute(stageNode, "MissionGoal");
        bool isMissionClear = RankGoalReached(missionType, missionGoal);
        // NewOpenDifficultyIndex stays -1 unless this clear is the unlock condition of a
        // difficulty not yet open. The loop checks HARD through NIGHTMARE in order and records the
        // first match.
        if (B1SceneDataBridge.Instance.stageClear)
        {
            B1GlobalValue.NewOpenDifficultyIndex = -1;
            for (int difficulyTabIndex = (int)B1Enums.StageLevelDifficulty.HARD; difficulyTabIndex <= (int)B1Enums.StageLevelDifficulty.NIGHTMARE; difficulyTabIndex++)
            {
                bool stageClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(0, difficulyTabIndex, 0);
                if (!stageClear)
                {
                    B1DataNode newOpenStageNode = B1DataNodeHelper.GetAdventureModeStageNode(0u, (uint)difficulyTabIndex, 0u);
                    int openClearAreaIndex = (int)B1DataNodeHelper.GetUIntAttribute(newOpenStageNode, "OpenClearAreaIndex");
                    int openClearDifficultyIndex = (int)B1DataNodeHelper.GetUIntAttribute(newOpenStageNode, "OpenClearDifficultyIndex");
                    int openClearStageIndex = (int)B1DataNodeHelper.GetUIntAttribute(newOpenStageNode, "OpenClearStageIndex");
                    // A difficulty counts as newly opened only if its first stage is not cleared,
                    // its unlock stage is the stage just played, and the client data does not yet
                    // record that stage as cleared.
                    if (openClearAreaIndex == (int)B1SceneDataBridge.Instance.startAreaIndex && openClearDifficultyIndex == (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex && openClearStageIndex == (int)B1SceneDataBridge.Instance.startStageIndex)
                    {
                        stageClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(openClearAreaIndex, openClearDifficultyIndex, openClearStageIndex);
                        if (!stageClear)
                        {
                            B1GlobalValue.NewOpenDifficultyIndex = difficulyTabIndex;
                            break;
                        }
                    }
                }
            }
        }
        bool autoBattle = B1ObjectHelper.gMoveController.GetAutoBattle();
        bool isPlayerAutoSkillChecked = B1SceneDataBridge.Instance.autoSkillCheckStarted;
        // Max combo is capped at 50 before it is sent, so a 73-hit combo is reported as 50.
        MonoSingleton<B1GameClient>.Instance.TryAdventureModeStageEnd((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex, B1SceneDataBridge.Instance.stageClear, npcKillPercent, (int)B1SceneDataBridge.Instance.totalGold, (int)B1SceneDataBridge.Instance.exp, B1GlobalHelper.ScoreObject.RewardBoxCount, Math.Min(B1GlobalHelper.ScoreObject._maxCombo, 50), (int)B1SceneDataBridge.Instance.reaminTeamHPPercent, rankStyle, isMissionClear, (int)B1SceneDataBridge.Instance.skillUseCount, B1SceneDataBridge.Instance.stageGiveUp, (int)B1SceneDataBridge.Instance.playTimeSec, autoBattle, B1SceneDataBridge.Instance.goldBuffEnabled, (int)B1SceneDataBridge.Instance.gold, new B1GameClient.CallbackTryAdventureModeStageEnd(this.CallbackRequestAdventureModeStageEndAsync));
    }

    /// <summary>
    /// Shared reply handler for the adventure end request. Success stores the reward items and
    /// opens the result screen, or the lobby after a give-up. A network error opens a notice whose
    /// OK resends the request; other errors open a notice whose OK opens the result screen anyway.
    /// </summary>
    public void CallbackRequestAdventureModeStageEndAsync(B1GameResultCode result, List<KeyValuePair<B1ItemData, int>> rewardItems)
    {
        B1GlobalHelper.SetVisible(this.Blind, false);
        B1GlobalHelper.SetActive(this.Loading, false);
        if (result == B1GameResultCode.Success)
        {
            B1SceneDataBridge.Instance.advModeRewardItemList = rewardItems;
            this.isEndRule = true;
            if (B1SceneDataBridge.Instance.stageGiveUp == true)
            {
                GoToLobbyScene();
            }
            else
            {
                this.GoToRewardScene();
            }
        }
        else if (result == B1GameResultCode.NetworkError)
        {
            this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestAdventureModeStageEndAsync), null);
        }
        else
        {
            this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.GoToRewardScene), null);
        }

    }

    /// <summary>
    /// Sends the conquest stage end with the HP values of up to three deployed heroes and the boss
    /// HP left. The inline callback has the same branches as the adventure handler, but a
    /// network-error retry calls this method again.
    /// </summary>
    public void RequestConquestModeStageEndAsync()
    {
        B1GlobalHelper.SetVisible(this.Blind, true);
        B1GlobalHelper.SetActive(this.Loading, true);
        int npcKillPercent = (int)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
        B1DataNode stageNode = B1DataNodeHelper.GetAdventureModeStageNode(B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, B1SceneDataBridge.Instance.startStageIndex);
        List<B1Object> players = B1ObjectManager.Instance.getPlayersAll();
        int deployHpValue = 0;
        uint deployTableId = 0u;
        int reinforceA1HpValue = 0;
        uint reinforceA1TableId = 0u;
        int reinforceA2HpValue = 0;
        uint reinforceA2TableId = 0u;
        // On a clear, scbr is the ratio of the team's end HP to its start HP, and each hero
        // reports its max HP minus its start HP scaled by that ratio. For example, team 600 of
        // 1000 gives 0.6, so a hero with 400 max and 400 start reports 400 - 240 = 160.
        if (B1SceneDataBridge.Instance.stageClear)
        {
            int cbstarthp = B1ObjectHelper.gPlayerController.HeroTeamHPStart;
            int cbendhp = (int)B1ObjectHelper.gPlayerController.HeroTeamHPCur;
            int scbhp = Mathf.Max(0, cbstarthp - cbendhp);
            float scbr = (float)cbendhp / (float)cbstarthp;
            for (int i = 0; i < players.Count; i++)
            {
                B1Player _player = players[i] as B1Player;
                int _hp = (int)_player.GetMaxHP() - Mathf.FloorToInt(_player.GetStartHP() * scbr);
                // DeployIndex 0 is the main deploy and 1 and 2 are the reinforcements. Other
                // indexes are ignored, and if two players share an index the later one in the list
                // wins.
                if (_player.DeployIndex == 0)
                {
                    deployTableId = _player.GetTableID();
                    deployHpValue = _hp;
                }
                else if (_player.DeployIndex == 1)
                {
                    reinforceA1TableId = _player.GetTableID();
                    reinforceA1HpValue = _hp;
                }
                else if (_player.DeployIndex == 2)
                {
                    reinforceA2TableId = _player.GetTableID();
                    reinforceA2HpValue = _hp;
                }
            }
        }
        else
        {
            // Without a clear, each deployed hero reports its full max HP.
            for (int i2 = 0; i2 < players.Count; i2++)
            {
                B1Player b1Player = players[i2] as B1Player;
                if (b1Player.DeployIndex == 0)
                {
                    deployTableId = b1Player.GetTableID();
                    deployHpValue = (int)b1Player.GetMaxHP();
                }
                else if (b1Player.DeployIndex == 1)
                {
                    reinforceA1TableId = b1Player.GetTableID();
                    reinforceA1HpValue = (int)b1Player.GetMaxHP();
                }
                else if (b1Player.DeployIndex == 2)
                {
                    reinforceA2TableId = b1Player.GetTableID();
                    reinforceA2HpValue = (int)b1Player.GetMaxHP();
                }
            }

        }

        List<B1NPC> bossNPCs = B1ObjectManager.Instance.GetBossNPCList();
        int bossRemainHPPercent = 100;
        // Boss HP left is only measured on a failed run that was not a give-up and had bosses.
        // Clears, give-ups and runs with no boss report 100.
        if (!B1SceneDataBridge.Instance.stageClear && !B1SceneDataBridge.Instance.stageGiveUp && bossNPCs.Count > 0)
        {
            int bossCurHP = 0;
            int bossMaxHP = 0;
            for (int i3 = 0; i3 < bossNPCs.Count; i3++)
            {
                bossCurHP += (int)bossNPCs[i3].HP;
                bossMaxHP += (int)bossNPCs[i3].GetMaxHP();
            }
            // Percent over all bosses together, floored but never below 1. For example, bosses at
            // 150/500 and 0/500 give 15, and 2/1000 floors to 0 and is raised to 1.
            bossRemainHPPercent = Mathf.Max(1, Mathf.FloorToInt(bossCurHP / (float)bossMaxHP * 100));
        }

        bool autoBattle = B1ObjectHelper.gMoveController.GetAutoBattle();
        MonoSingleton<B1GameClient>.Instance.TryConquestModeStageEnd(B1SceneDataBridge.Instance.conquestModeStageIndex, B1SceneDataBridge.Instance.stageClear, npcKillPercent, deployTableId, deployHpValue, reinforceA1TableId, reinforceA1HpValue, reinforceA2TableId, reinforceA2HpValue, bossRemainHPPercent, (int)B1SceneDataBridge.Instance.totalGold, (int)B1SceneDataBridge.Instance.exp, B1GlobalHelper.ScoreObject.RewardBoxCount, Math.Min(B1GlobalHelper.ScoreObject._maxCombo, 50), (int)B1SceneDataBridge.Instance.reaminTeamHPPercent, false, (int)B1SceneDataBridge.Instance.skillUseCount, B1SceneDataBridge.Instance.stageGiveUp, (int)B1SceneDataBridge.Instance.playTimeSec, autoBattle, B1SceneDataBridge.Instance.goldBuffEnabled, (int)B1SceneDataBridge.Instance.gold,
            delegate(B1GameResultCode result, List<KeyValuePair<B1ItemData, int>> rewardItems)
            {
                B1GlobalHelper.SetVisible(this.Blind, false);
                B1GlobalHelper.SetActive(this.Loading, false);
                if (result == B1GameResultCode.Success)
                {
                    B1SceneDataBridge.Instance.advModeRewardItemList = rewardItems;
                    this.isEndRule = true;
                    if (B1SceneDataBridge.Instance.stageGiveUp == true)
                    {
                        GoToLobbyScene();
                    }
                    else
                    {
                        this.GoToRewardScene();
                    }
                }
                else if (result == B1GameResultCode.NetworkError)
                {
                    this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestConquestModeStageEndAsync), null);
                }
                else
                {
                    this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.GoToRewardScene), null);
                }
            });
    }

    /// <summary>
    /// Sends the daily stage end for the stored day of week and difficulty. The reply branches are
    /// the same as in the other modes, and the retry calls this method again.
    /// </summary>
    public void RequestDailyModeStageEndAsync()
    {
        B1GlobalHelper.SetVisible(this.Blind, true);
        B1GlobalHelper.SetActive(this.Loading, true);
        int npcKillPercent = (int)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);
        bool autoBattle = B1ObjectHelper.gMoveController.GetAutoBattle();
        MonoSingleton<B1GameClient>.Instance.TryDailyModeStageEnd(B1SceneDataBridge.Instance.dailyModeDayOfWeek, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex, B1SceneDataBridge.Instance.stageClear, (int)B1SceneDataBridge.Instance.totalGold, (int)B1SceneDataBridge.Instance.exp, B1GlobalHelper.ScoreObject.RewardBoxCount, Math.Min(B1GlobalHelper.ScoreObject._maxCombo, 50), B1SceneDataBridge.Instance.stageGiveUp, (int)B1SceneDataBridge.Instance.playTimeSec, autoBattle, B1SceneDataBridge.Instance.goldBuffEnabled, (int)B1SceneDataBridge.Instance.gold,
            delegate(B1GameResultCode result, List<KeyValuePair<B1ItemData, int>> rewardItems)
            {
                B1GlobalHelper.SetVisible(this.Blind, false);
                B1GlobalHelper.SetActive(this.Loading, false);
                if (result == B1GameResultCode.Success)
                {
                    B1SceneDataBridge.Instance.advModeRewardItemList = rewardItems;
                    this.isEndRule = true;
                    if (B1SceneDataBridge.Instance.stageGiveUp == true)
                    {
                        GoToLobbyScene();
                    }
                    else
                    {
                        this.GoToRewardScene();
                    }
                }
                else if (result == B1GameResultCode.NetworkError)
                {
                    this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestDailyModeStageEndAsync), null);
                }
                else
                {
                    this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.GoToRewardScene), null);
                }
            });
    }

    /// <summary>
    /// Sends the infinity stage end with the wave count, infinity points and game score. The reply
    /// branches are the same as in the other modes, and the retry calls this method again.
    /// </summary>
    public void RequestInfinityModeStageEndAsync()
    {
        B1GlobalHelper.SetVisible(this.Blind, true);
        B1GlobalHelper.SetActive(this.Loading, true);
        int npcKillPercent = (int)Mathf.Floor(B1SceneDataBridge.Instance.npcKillCount / (float)B1SceneDataBridge.Instance.npcSpawnedCount * 100f);

        bool autoBattle = B1ObjectHelper.gMoveController.GetAutoBattle();
        MonoSingleton<B1GameClient>.Instance.TryInfinityModeStageEnd(B1SceneDataBridge.Instance.infinityStageIndex, B1GlobalHelper.ScoreObject.SpawnedOwnerWaveCount, B1SceneDataBridge.Instance.stageClear, (int)B1SceneDataBridge.Instance.totalGold, (int)B1SceneDataBridge.Instance.exp, B1GlobalHelper.ScoreObject.RewardBoxCount, Math.Min(B1GlobalHelper.ScoreObject._maxCombo, 50), B1SceneDataBridge.Instance.stageGiveUp, (int)B1SceneDataBridge.Instance.playTimeSec, B1GlobalHelper.ScoreObject.InfinityPoint, B1SceneDataBridge.Instance.gameScore, autoBattle, B1SceneDataBridge.Instance.goldBuffEnabled, (int)B1SceneDataBridge.Instance.gold,
        delegate(B1GameResultCode result, List<KeyValuePair<B1ItemData, int>> rewardItems)
        {
            B1GlobalHelper.SetVisible(this.Blind, false);
            B1GlobalHelper.SetActive(this.Loading, false);
            if (result == B1GameResultCode.Success)
            {
                B1SceneDataBridge.Instance.advModeRewardItemList = rewardItems;
                this.isEndRule = true;
                if (B1SceneDataBridge.Instance.stageGiveUp == true)
                {
                    GoToLobbyScene();
                }
                else
                {
                    this.GoToRewardScene();
                }
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestInfinityModeStageEndAsync), null);
            }
            else
            {
                this.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.GoToRewardScene), null);
            }
        });
    }

    /// <summary>
    /// Removes every object from the object manager before the result controller takes over the
    /// screen.
    /// </summary>
    public void GoToRewardScene()
    {
        B1ObjectManager.Instance.removeAllObject();
        this.gameResultController.EnterResult();
    }

    /// <summary>
    /// Clears the field after the last boss kill. NPC bullets are released, every NPC, including
    /// those not yet entered, is killed and knocked back, and items far off the playfield are
    /// released. The shared TempObjectList is refilled for each query.
    /// </summary>
    public void CleanupStage()
    {
        B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_BULLET_NPC, B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
        {
            B1Object o1 = B1GlobalStaticValue.TempObjectList[i];
            B1ObjectManager.Instance.ReleaseObject(o1);
        }

        // NPCs are marked destroyed with 0 HP and their move scripts are stopped, not released at
        // once, so they can play a knock-back first.
        B1ObjectManager.Instance.getObjectsContainNotEntered(B1Enums.ObjectTypeDef.OTD_NPC, B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
        {
            B1NPC npc = B1GlobalStaticValue.TempObjectList[i] as B1NPC;
            npc.HP = 0f;
            npc.IsDestroy = true;
            npc.UpdateHealthBar();
            // Knock-back strength is 1 minus immunity × 0.0001, clamped to 0..1. For example,
            // immunity 2500 gives 0.75, and 10000 or more gives 0.
            npc.MoveBack(1f - Mathf.Clamp(npc.LevelOfImmunity * 0.0001f, 0f, 1f), Vector3.zero, null, 0.2f);
            B1ObjectHelper.stopMoveScripts(npc.gameObject);
        }

        B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_ITEM, B1GlobalStaticValue.TempObjectList);

        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
        {
            B1Object o3 = B1GlobalStaticValue.TempObjectList[i];
            // Only items with y above 14 or below 0 are released; items inside that band stay so
            // the player can still collect them.
            if (o3.GetCachedTransform().position.y > 14 || o3.GetCachedTransform().position.y < 0)
            {
                B1ObjectManager.Instance.ReleaseObject(o3);
            }
        }
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time, so at the default scale 0.2 the 0.6-second wait lasts
    /// about 3 real seconds before normal speed returns.
    /// </summary>
    IEnumerator EndBossKillTimeSlow()
    {
        yield return new WaitForSeconds(this.timeScaleTime);
        Time.timeScale = 1.0f;
        if (B1ObjectHelper.gFloor != null)
        {
            B1ObjectHelper.gFloor.RemoveAbnormal(4003);
        }
    }

    /// <summary>
    /// Starts the boss-kill slow motion, clears the field, makes the player vulnerable again, and
    /// makes the end-of-stage pickup radius much larger so the remaining drops are gathered.
    /// </summary>
    public void DoStageClear()
    {
        Time.timeScale = bossKilltimeScale;
        StartCoroutine(EndBossKillTimeSlow());

        CleanupStage();

        B1ObjectHelper.gPlayerController.Invincible(0f, false);
        B1ObjectHelper.gPlayerController.StageEndObtainBonusRadiusMulti = 100f;
    }

    /// <summary>
    /// Shows the start effect centred on screen and plays its tween.
    /// </summary>
    public void FadeInComplete()
    {
        GameStartEffect.SetActive(true);
        dfControl dfc = B1ObjectHelper.GetSafeComponent<dfControl>(GameStartEffect);
        dfc.Anchor = dfAnchorStyle.CenterHorizontal | dfAnchorStyle.CenterVertical;
        B1SimpleTweenComponent tween = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(GameStartEffect);
        tween.Play();
    }

    /// <summary>
    /// After StartOffsetTime, moves the player toward StartDest by the same step each frame. When y
    /// reaches StartDest.y, the player snaps to StartDest with z kept, and input is handed back.
    /// </summary>
    private IEnumerator GameStartPlayerMove(float StartOffsetTime)
    {
        yield return new WaitForSeconds(StartOffsetTime);
        Vector3 p = B1PlayerHelper.getPosition();
        p.z = 0;

        B1GlobalStaticValue.TempVector3.x = StartDest.x;
        B1GlobalStaticValue.TempVector3.y = StartDest.y;
        B1GlobalStaticValue.TempVector3.z = 0;
        // The step is computed once from the starting gap, scaled by StartSpeed and a fixed
        // factor, so each frame moves the same distance whatever the frame time.
        Vector3 vc = (B1GlobalStaticValue.TempVector3 - p) * StartSpeed * 0.020833334f;

        while (true)
        {
            yield return B1GlobalStaticValue.frameWait;
            p = B1PlayerHelper.getPosition();
            B1PlayerHelper.setPosition(p + vc);

            // Only y is tested, so the walk finishes when the vertical target is reached, and the
            // snap then fixes x.
            if (B1PlayerHelper.getPosition().y >= StartDest.y)
            {
                B1GlobalStaticValue.TempVector3.x = StartDest.x;
                B1GlobalStaticValue.TempVector3.y = StartDest.y;
                B1GlobalStaticValue.TempVector3.z = p.z;
                B1PlayerHelper.setPosition(B1GlobalStaticValue.TempVector3);
                break;
            }
        }
        B1ObjectHelper.gMoveController.enabled = true;

        if (NotifyGameStartPlayerMove != null)
        {
            this.NotifyGameStartPlayerMove();
        }
    }

    /// <summary>
    /// Each notice helper returns silently when no notice popup is assigned, so callers get no
    /// popup and no callback in that case.
    /// </summary>
    public void OpenPopupNoticeOkOnly(string title, string desc, string okBtn, B1UIPopupNoticeIdentity.CallbackOk callbackOK = null)
    {
        if (this.PopupNoticeIdentity == null)
        {
            return;
        }
        this.PopupNoticeIdentity.SetDataOkOnly(title, desc, okBtn, callbackOK);
        this.PopupNoticeIdentity.Open();
    }

    public void OpenPopupNoticeOkAndCancel(string title, string desc, string okBtn)
    {
        if (this.PopupNoticeIdentity == null)
        {
            return;
        }
        this.PopupNoticeIdentity.SetDataOkAndCancel(title, desc, okBtn, null, null);
        this.PopupNoticeIdentity.Open();
    }

    public void OpenPopupNotice(B1GameResultCode gameResultCode, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (this.PopupNoticeIdentity == null)
        {
            return;
        }
        this.PopupNoticeIdentity.SetData(gameResultCode, okCallback, cancelCallback);
        this.PopupNoticeIdentity.Open();
    }

    public void OpenPopupNotice(string noticeKey, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (this.PopupNoticeIdentity == null)
        {
            return;
        }
        this.PopupNoticeIdentity.SetData(noticeKey, okCallback, cancelCallback);
        this.PopupNoticeIdentity.Open();
    }

    public void OnClickPopupNoticeOK()
    {
        this.PopupNoticeIdentity.OnClickOK();
    }

    public void OnClickPopupNoticeCancel()
    {
        this.PopupNoticeIdentity.OnClickCancel();
    }

    public bool IsVisiblePausePopup()
    {
        return this.popupPauseIdentity.PopupPanel.IsVisible;
    }

    /// <summary>
    /// Freezes the game with timeScale 0 and fills the pause popup with the stage name, the mission
    /// or completion text and the current control options. It does nothing during the intro or
    /// while the result screen is showing.
    /// </summary>
    public void OnClickPause()
    {
        if (this.tutorialIdentity.IntroScreen.introBackground.IsVisible == true)
        {
            return;
        }

        if (this.gameResultController.gameObject.activeSelf == true)
        {
            return;
        }

        Time.timeScale = 0f;
        this.popupPauseIdentity.PopupPanel.IsVisible = true;

        // The stage name depends on the mode. Adventure mode puts the difficulty label, a space
        // and the stage name together.
        string stageName = string.Empty;

        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            stageName = B1DataNodeHelper.GetSystemMessage(9671);
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            stageName = B1DataNodeHelper.GetAdventureModeStageName(B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, B1SceneDataBridge.Instance.startStageIndex);
            string stageNumber = B1DataNodeHelper.GetAdventureModeStageName(B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, B1SceneDataBridge.Instance.startStageIndex);
            string stageDifficultyName = "";
            if (B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == (uint)B1Enums.StageLevelDifficulty.NOMAL)
            {
                stageDifficultyName = B1DataNodeHelper.GetSystemMessage(9554);
            }
            else if (B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == (uint)B1Enums.StageLevelDifficulty.HARD)
            {
                stageDifficultyName = B1DataNodeHelper.GetSystemMessage(9555);
            }
            else if (B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == (uint)B1Enums.StageLevelDifficulty.NIGHTMARE)
            {
                stageDifficultyName = B1DataNodeHelper.GetSystemMessage(9556);
            }
            else
            {
                stageDifficultyName = B1DataNodeHelper.GetSystemMessage(9554); // Default .. 사용되지 않아야함
            }
            stageName = B1StringHelper.StrBuilder.Append(stageDifficultyName).Append(" ").Append(stageName).ToString();
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            B1DataNode newOpenStageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(B1SceneDataBridge.Instance.infinityStageIndex);
            stageName = B1DataNodeHelper.GetInfinityModeTableStageName(newOpenStageNode);
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
        {
            B1DataNode conquestModeTableStageNode = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);
            stageName = B1DataNodeHelper.GetConquestModeTableStageName(conquestModeTableStageNode);
        }
        else if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
        {
            B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
            B1DataNode dailyModeTableDayDifficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
            stageName = B1DataNodeHelper.GetDailyModeTableStageName(dailyModeTableDayDifficultyNode);
        }
        this.popupPauseIdentity.StageName.Text = stageName;

        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
        {
            int stageRankCount = 3;
            if (MonoSingleton<B1GameClient>.Instance.AdventureMode != null)
            {
                stageRankCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankCount((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
            }
            // Once three or more ranks are recorded for the stage, the popup shows the completion
            // label and not the mission. If AdventureMode is null, the default of 3 applies.
            if (stageRankCount >= 3)
            {
                this.popupPauseIdentity.MissionRankDesc.IsVisible = false;
                this.popupPauseIdentity.MissionRankRewardPanel.IsVisible = false;
                this.popupPauseIdentity.AllMissionCompleteLabel.IsVisible = true;

                String strFin = B1DataNodeHelper.GetSystemMessage(1169);
                popupPauseIdentity.AllMissionCompleteLabel.Text = strFin;
            }
            else
            {
                this.popupPauseIdentity.AllMissionCompleteLabel.IsVisible = false;

                this.popupPauseIdentity.MissionRankDesc.IsVisible = true;
                this.popupPauseIdentity.MissionRankRewardPanel.IsVisible = true;
                B1DataNode stageNode = B1DataNodeHelper.GetAdventureModeStageNode(B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, B1SceneDataBridge.Instance.startStageIndex);
                uint missionType = B1DataNodeHelper.GetUIntAttribute(stageNode, "MissionType");
                int missionGoal = B1DataNodeHelper.GetIntAttribute(stageNode, "MissionGoal");
                uint missionDescLinkID = B1DataNodeHelper.GetUIntAttribute(stageNode, "MissionDescLinkID");
                // The mission text is the linked message with the mission goal put into it.
                string desc = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(missionDescLinkID), new string[]
                {
                    missionGoal.ToString()
                });
                int missionRewardType = B1DataNodeHelper.GetIntAttribute(stageNode, "MissionRewardType");
                int missionRewardCount = B1DataNodeHelper.GetIntAttribute(stageNode, "MissionRewardCount");
                this.popupPauseIdentity.MissionRankDesc.Text = desc;
                uint MissionRewardType_Gold = 1u;
                uint MissionRewardType_Key = 2u;
                uint MissionRewardType_CharacterExp = 3u;
                // Reward type 1 shows the gold icon, 2 the key icon and 3 no icon. Any other type
                // leaves the icon as it was.
                if (MissionRewardType_Gold == missionRewardType)
                {
                    this.popupPauseIdentity.MissionRankRewardIcon.SpriteName = "icon_gold";
                }
                else
                {
                    if (MissionRewardType_Key == missionRewardType)
                    {
                        this.popupPauseIdentity.MissionRankRewardIcon.SpriteName = "icon_key";
                    }
                    else
                    {
                        if (MissionRewardType_CharacterExp == missionRewardType)
                        {
                            this.popupPauseIdentity.MissionRankRewardIcon.SpriteName = string.Empty;
                        }
                    }
                }
                this.popupPauseIdentity.MissionRankRewardCountLabel.Text = B1StringHelper.StrBuilder.Append("X ").Append(missionRewardCount).ToString();
            }
        }
        else
        {
            // Modes other than adventure always show the completion label with a different
            // message.
            this.popupPauseIdentity.MissionRankDesc.IsVisible = false;
            this.popupPauseIdentity.MissionRankRewardPanel.IsVisible = false;
            this.popupPauseIdentity.AllMissionCompleteLabel.IsVisible = true;
            String strFin = B1DataNodeHelper.GetSystemMessage(1170);
            popupPauseIdentity.AllMissionCompleteLabel.Text = strFin;
        }

        // Each option is shown as a pair of check marks, and the visible mark stands for the
        // selected value. OnClickResume later reads these marks back.
        this.popupPauseIdentity.ControlTypeVirtualPadCheck.IsVisible = (MonoSingleton<B1OptionManager>.Instance.GetControlType() == 0);
        this.popupPauseIdentity.ControlTypeTouchPosRelativeCheck.IsVisible = (MonoSingleton<B1OptionManager>.Instance.GetControlType() == 1);
        this.popupPauseIdentity.SkillButtonPosRightCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight();
        this.popupPauseIdentity.SkillButtonPosLeftCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight();
        this.popupPauseIdentity.JoystickPosFixOnCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();
        this.popupPauseIdentity.JoystickPosFixOffCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();

        // Init.
        this.popupPauseIdentity.JoystickPosFixBlind.IsVisible = !(MonoSingleton<B1OptionManager>.Instance.GetControlType() == 0);
        // The blinds cover the joystick options whenever the control type is not the virtual pad
        // (type 0).
        this.popupPauseIdentity.JoystickSizeSlider.Value = MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSizeValue();
        this.popupPauseIdentity.JoystickSizeBlind.IsVisible = !(MonoSingleton<B1OptionManager>.Instance.GetControlType() == 0);

        // Init.
        this._curSkillButtonPos = (B1Enums.SkillButtonPos)((MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight() == true) ? 1 : 0);
        // Snapshot used by OnClickResume to detect changes.
        this._joystickPosFix = MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();
        this._virtualPadSizeValue = MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSizeValue();
        this._ContorolType = MonoSingleton<B1OptionManager>.Instance.GetControlType();

        // Give-up is disabled in the tutorial prologue.
        if (this.currentGameMode == B1Enums.GameMode.GAMEMODE_NONE)
        {
            this.popupPauseIdentity.GiveupButton.Disable();
        }
        else
        {
            this.popupPauseIdentity.GiveupButton.Enable();
        }
    }

    /// <summary>
    /// Closes the pause popup and applies any option changes. Normal speed comes back only if no
    /// tutorial or continue-play popup is still open, because those keep time stopped.
    /// </summary>
    public void OnClickResume()
    {
        if (!this.tutorialIdentity.PopupTutorial.IsVisible && !B1ObjectHelper.gPlayerController._popupContinuPlayIdentity.PopupPanel.IsVisible)
        {
            Time.timeScale = 1f;
        }
        B1Enums.SkillButtonPos skillButtonPos = (this.popupPauseIdentity.SkillButtonPosLeftCheck.IsVisible == true) ? B1Enums.SkillButtonPos.SBP_Left : B1Enums.SkillButtonPos.SBP_Right;

        // virtual pad, touchpos ,touchpos relative
        int ControlType = 0;
        // The control type is read back from the marks. If neither mark is visible, ControlType
        // stays 0.
        if (this.popupPauseIdentity.ControlTypeVirtualPadCheck.IsVisible == true)
        {
            ControlType = 0;
        }
        else if (this.popupPauseIdentity.ControlTypeTouchPosRelativeCheck.IsVisible == true)
        {
            ControlType = 1;
        }

        bool joystickPosFix = this.popupPauseIdentity.JoystickPosFixOnCheck.IsVisible;
        float virtualPadSizeValue = this.popupPauseIdentity.JoystickSizeSlider.Value;

        // Options are compared against the snapshot from OnClickPause. Only changed options are
        // written, and the save and the move-button refresh run once, only when at least one
        // changed.
        bool dirty = this._ContorolType != ControlType || this._curSkillButtonPos != skillButtonPos || this._joystickPosFix != joystickPosFix || this._virtualPadSizeValue != virtualPadSizeValue;

        if (this._ContorolType != ControlType)
        {
            MonoSingleton<B1OptionManager>.Instance.SetControlType(ControlType);
        }

        if (this._curSkillButtonPos != skillButtonPos)
        {
            MonoSingleton<B1OptionManager>.Instance.SetSkillButtonRight((skillButtonPos == B1Enums.SkillButtonPos.SBP_Right) ? true : false);
        }

        if (this._joystickPosFix != joystickPosFix)
        {
            MonoSingleton<B1OptionManager>.Instance.SetJoystickPositionFix(joystickPosFix);
        }

        if (this._virtualPadSizeValue != virtualPadSizeValue)
        {
            MonoSingleton<B1OptionManager>.Instance.SetVirtualPadSizeValue(virtualPadSizeValue);
        }

        if (dirty == true)
        {
            MonoSingleton<B1OptionManager>.Instance.SaveOption();
            B1ObjectHelper.gMoveController.UpdateMoveButtonUI();
        }
        this.popupPauseIdentity.PopupPanel.IsVisible = false;
    }

    /// <summary>
    /// Left empty; nothing happens when this is called.
    /// </summary>
    public void OnClickVirtualPadSizeOnOffCheck()
    {

    }

    public void OnVirtualPadSizeChanged()
    {

    }

    /// <summary>
    /// Asks for confirmation with the "Giveup" notice; its OK goes to OnClickGiveupOk.
    /// </summary>
    public void OnClickGiveup()
    {
        this.OpenPopupNotice("Giveup", new B1UIPopupNoticeIdentity.CallbackOk(this.OnClickGiveupOk), null);
    }

    public void OnClickGiveupOk()
    {
        B1ObjectHelper.gGameController.End(true);
        // The pause popup set timeScale to 0, so it is set back to 1 after ending the run, and the
        // following scenes run at normal speed.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Selects the virtual pad mark and uncovers the joystick options, which only apply to that
    /// control type.
    /// </summary>
    public void OnClickVirtualPadCheck()
    {
        this.popupPauseIdentity.ControlTypeVirtualPadCheck.IsVisible = true;
        this.popupPauseIdentity.ControlTypeTouchPosRelativeCheck.IsVisible = false;

        popupPauseIdentity.JoystickPosFixBlind.IsVisible = false;
        popupPauseIdentity.JoystickSizeBlind.IsVisible = false;
    }

    /// <summary>
    /// Clears both control-type marks and covers the joystick options.
    /// </summary>
    public void OnClickTouchCheck()
    {
        this.popupPauseIdentity.ControlTypeVirtualPadCheck.IsVisible = false;
        this.popupPauseIdentity.ControlTypeTouchPosRelativeCheck.IsVisible = false;

        popupPauseIdentity.JoystickPosFixBlind.IsVisible = true;
        popupPauseIdentity.JoystickSizeBlind.IsVisible = true;
    }

    public void OnClickTouchPosCheck()
    {
        this.popupPauseIdentity.ControlTypeVirtualPadCheck.IsVisible = false;
        this.popupPauseIdentity.ControlTypeTouchPosRelativeCheck.IsVisible = false;

        popupPauseIdentity.JoystickPosFixBlind.IsVisible = true;
        popupPauseIdentity.JoystickSizeBlind.IsVisible = true;
    }

    public void OnClickTouchPosRelativeCheck()
    {
        this.popupPauseIdentity.ControlTypeVirtualPadCheck.IsVisible = false;
        this.popupPauseIdentity.ControlTypeTouchPosRelativeCheck.IsVisible = true;

        popupPauseIdentity.JoystickPosFixBlind.IsVisible = true;
        popupPauseIdentity.JoystickSizeBlind.IsVisible = true;
    }

    /// <summary>
    /// The skill-button marks work as a pair: selecting one hides the other.
    /// </summary>
    public void OnClickSkillButtonLeftCheck()
    {
        this.popupPauseIdentity.SkillButtonPosLeftCheck.IsVisible = true;
        this.popupPauseIdentity.SkillButtonPosRightCheck.IsVisible = false;
    }

    public void OnClickSkillButtonRightCheck()
    {
        this.popupPauseIdentity.SkillButtonPosLeftCheck.IsVisible = false;
        this.popupPauseIdentity.SkillButtonPosRightCheck.IsVisible = true;
    }

    /// <summary>
    /// The joystick-fix marks work the same way as a pair.
    /// </summary>
    public void OnClickJoystickPosFixOnCheck()
    {
        this.popupPauseIdentity.JoystickPosFixOnCheck.IsVisible = true;
        this.popupPauseIdentity.JoystickPosFixOffCheck.IsVisible = false;
    }

    public void OnClickJoystickPosFixOffCheck()
    {
        this.popupPauseIdentity.JoystickPosFixOnCheck.IsVisible = false;
        this.popupPauseIdentity.JoystickPosFixOffCheck.IsVisible = true;
    }

    /// <summary>
    /// Opens an OK-only notice built from system messages.
    /// </summary>
    public void OnClickControlTypeHelp()
    {
        string strTitle = B1DataNodeHelper.GetSystemMessage(1361);
        string strMsg = B1DataNodeHelper.GetSystemMessage(1373);
        string strButtonName = B1DataNodeHelper.GetSystemMessage(103);

        this.OpenPopupNoticeOkOnly(strTitle, strMsg, strButtonName);
    }

    /// <summary>
    /// Going to the background pauses the game, but only outside the Windows and macOS editors,
    /// when the result screen is not showing and the pause button is enabled.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (this.gameResultController.gameObject.activeSelf == false && Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor && pause == true)
        {
            if (this.PauseButton.IsEnabled == true)
            {
                this.OnClickPause();
            }
        }
    }

    /// <summary>
    /// Regaining focus opens the pause popup under the same conditions.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (this.gameResultController.gameObject.activeSelf == false && Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor && focus == true)
        {
            if (this.PauseButton.IsEnabled == true)
            {
                this.OnClickPause();
            }
        }
    }
}
