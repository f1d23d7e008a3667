/*
 * Drives the infinity-mode lobby popup. It shows the daily reset countdown, point progress, reward
 * box slots, goal-score rewards and a platform leaderboard, and turns button clicks into
 * asynchronous B1GameClient requests. Most requests follow one pattern: block input and show
 * loading, call a Try... method with a callback, then on success go on to a scene change, effect
 * coroutine or result popup, and on failure open a notice. Delayed steps run as coroutines started
 * on B1LobbyManager, and several of them end in UpdateUI. Leaderboard loading steps through three
 * bool flags: UpdateUIRankList issues the next request, and each platform handler sets its flag
 * and calls UpdateUIRankList again. Enter must run first, since it resolves the _identity view
 * that the rest reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;
using SA.Common.Pattern;

public class B1PopupInfinityMode : B1PopupBase
{
	public B1PopupInfinityMode(string name) : base(name)
	{
	}

	/// <summary>
	/// View component found on the popup's panel; it is resolved once in Enter and reused on every
	/// later entry.
	/// </summary>
	private B1UIPopupInfinityModeIdentity _identity = null;
	/// <summary>
	/// Enchant effect instance, created on the first successful reward box buy and reused
	/// (re-activated and re-positioned) on later buys.
	/// </summary>
	GameObject RewardBoxBuyEffect = null;
	/// <summary>
	/// Seconds left until the daily reset, refreshed by UpdateUI and by the once-per-second tick in
	/// Update.
	/// </summary>
	long _remainTimeSec = 0L;
	/// <summary>
	/// Frame time summed in Update; once it reaches 1 second the countdown label is rebuilt and the
	/// sum goes back to 0.
	/// </summary>
	float _timeAccumSec = 0f;
	/// <summary>
	/// Gacha effect shown while a reward box opens; it is created once, hidden by
	/// RewardBoxOpenResultDelay and DelayOpenPopup, and reused afterwards.
	/// </summary>
	GameObject TryOpenEffectObj;
	/// <summary>
	/// Screen-change effect played after the open animation; GachaScreenChangeEffectDelayDeactive
	/// hides it after its animation length.
	/// </summary>
	GameObject ScreenChangeEffect;
	bool IsOpenEnd = false;
	/// <summary>
	/// Leaderboard flags: while _leaderBoardLoaded is false, UpdateUIRankList requests the
	/// leaderboard info. Once it is true and _TopListLoaded is false, it requests the top list
	/// instead. Enter, OnClickLogin and NeedResetRankList clear all three flags to start over.
	/// </summary>
	bool _leaderBoardLoaded = false;
	bool _playerCenterdLoaded = false;
	bool _TopListLoaded = false;
	/// <summary>
	/// Rows for the goal-score list. A true value marks the single "current score" row, whose key
	/// is always 0. A false value marks an unclaimed goal whose key is its index in
	/// GetGoalScoreList.
	/// </summary>
	List<KeyValuePair<int, bool>> _scoreRewardList = new List<KeyValuePair<int, bool>>();
	/// <summary>
	/// Box index kept so that RequestRewardBoxOpen, which takes no arguments and so can serve as a
	/// retry callback, knows which box to open; -1 means none.
	/// </summary>
	int _lastSelectedRewardBoxIndex = -1;
	/// <summary>
	/// Top-list rows as (rank, source) pairs: the source is 0 when filled from Google Play and 1
	/// when filled from Game Center.
	/// </summary>
	List<KeyValuePair<int, int>> _rankList = new List<KeyValuePair<int, int>>();
	/// <summary>
	/// Box index remembered for the info popup, so DelayOpenRewardBox can pass it on one frame
	/// after the popup is created.
	/// </summary>
	int _infinityModeRewardBoxIndex = 0;
	
	public override void Enter()
	{
		// The panel lookup and component fetch happen only on the first Enter; later entries reuse
		// the cached view.
		if (_identity == null)
		{
			dfPanel panel = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupInfinityModeIdentity>(panel);
		}

		// Resetting the three flags makes the next UpdateUIRankList reload the leaderboard from
		// scratch. RankScrollPanel.Reset clears rows left over from the last visit.
		_timeAccumSec = 0f;
		_leaderBoardLoaded = false;
		_playerCenterdLoaded = false;
		_TopListLoaded = false;
		_identity.RankScrollPanel.Reset();
		UpdateUI();
	}

	public override void Leave()
	{
	}

	public override void Pause(bool invisible = false)
	{

	}

	public override void Resume()
	{
	}

	public override void UpdateUI()
	{
		// UpdateUI can be reached from callbacks and coroutines, so it returns quietly if Enter
		// has not yet resolved the view.
		if (_identity == null)
		{
			return;
		}

		// The cheat-clear button, which triggers OnClickCheatClear, is shown only when the client
		// reports cheats as enabled.
		_identity.CheatClearBtn.IsVisible = B1GameClient.Instance.IsCheatEnabled();
		
		// Holds the Ticks of the unbiased UTC clock, not milliseconds; the same value feeds both
		// the reset check and the remaining-time query so they agree.
		long milliSec = UnbiasedTime.Instance.UtcNow().Ticks;
		// When a daily reset is due, the reset time is advanced and saved before the remaining
		// time is read, so the countdown shows the time to the next reset.
		if (B1GameClient.Instance.InfinityMode.NeedUpdateDailyReset(milliSec))
		{
			B1GameClient.Instance.InfinityMode.UpdateResetTime(milliSec);
			B1GameClient.Instance.Save();
		}

		
		_remainTimeSec = B1GameClient.Instance.InfinityMode.GetResetRemainTimeSec(milliSec);
		
		string infinityModeReseTimetText = B1DataNodeHelper.GetSystemMessage(1236u);
		string timeString = B1GlobalHelper.SecondsToTimeString(_remainTimeSec);
		_identity.ResetRemainTimeLabel.Text = B1StringHelper.StrBuilder.Append(infinityModeReseTimetText).Append(timeString).ToString();

		B1DataNode infinityModeTableNode = B1DataNodeHelper.GetInfinityModeTableStageNode(0);
		// Label reads "points/max", for example "7/10"; the reward notice shows once points reach
		// or pass the max.
		_identity.InfinityPointCountLabel.Text = B1StringHelper.StrBuilder.Append(B1GameClient.Instance.InfinityMode.GetInfinityPoint()).Append("/").Append(B1GameClient.Instance.InfinityMode.GetInfinityPointMax()).ToString();
		_identity.InfinityPointRewardNotice.IsVisible = B1GameClient.Instance.InfinityMode.GetInfinityPoint() >= B1GameClient.Instance.InfinityMode.GetInfinityPointMax();

		// Float division, so 3 of 10 points gives a bar value of 0.3. A max of 0 gives infinity or
		// NaN here rather than an exception.
		_identity.InfinityPointProgress.Value = (float)B1GameClient.Instance.InfinityMode.GetInfinityPoint() / (float)B1GameClient.Instance.InfinityMode.GetInfinityPointMax();
		// Reward box views are filled lazily. An empty slot gets a clone of rewardBoxControl
		// placed on the slot, and the clone's component is cached in rewardBoxList. This expects
		// rewardBoxSlotList to be at least as long as rewardBoxList.
		for (int i = 0; i < _identity.rewardBoxList.Length; ++i)
		{
			B1UIPopupInfinityModeRewardBoxIdentity Iden = _identity.rewardBoxList[i];
			if (Iden == null)
			{
				dfControl boxSlot = _identity.rewardBoxSlotList[i];
				if (boxSlot.Controls.Count <= 0)
				{
					dfControl clone = boxSlot.AddPrefab(_identity.rewardBoxControl.gameObject);
					clone.transform.position = boxSlot.transform.position; ;
				}
				Iden = boxSlot.Controls[0].GetComponent<B1UIPopupInfinityModeRewardBoxIdentity>();
				_identity.rewardBoxList[i] = Iden;
			}
			// The box index is passed so each view can show its own box state.
			Iden.UpdateUI(i);
		}
		// The multiplier text matches the replay count set in
		// RequestInfinityModeAutoReplayBattleStartAsync: 5 normally, 10 with the double option.
		string cashTxt = " X 5";
		if(B1GameClient.Instance.Player.GetAutoReplayDoubleEnabeld()==true)
			cashTxt = " X 10";

		// Without the auto-replay buff, the button label gets an ad icon line, because
		// OnClickAutoReplayBattleStart then plays a rewarded ad before starting.
		if (B1GameClient.Instance.Player.GetAutoReplayBuffEnabled())
		{
			string AutoReplyText = B1StringHelper.StrBuilder.Append(B1DataNodeHelper.GetSystemMessage(1378u)).Append(cashTxt).ToString();

			_identity.AutoReplayBtnLabel.Text = AutoReplyText;
		}
		else
		{
			string AutoReplyText = B1StringHelper.StrBuilder.Append(B1DataNodeHelper.GetSystemMessage(1378u))
				.Append(cashTxt).Append("\n[sprite Icon_Ad]").ToString();

			_identity.AutoReplayBtnLabel.Text = AutoReplyText;
		}

		// The shield cost comes from the stage-0 table node, the same node
		// OnClickAutoReplayBattleStart checks against, and it is shown on the start button.
		int shieldCost = B1DataNodeHelper.GetInfinityModeTableShieldCount(infinityModeTableNode);

		string baseText = B1DataNodeHelper.GetSystemMessage(9702u);
		_identity.startBtnLabel.Text = B1StringHelper.StrBuilder.Append(baseText).Append("\n[sprite icon_shield]X").Append(shieldCost).ToString();

		UpdateUIGoalScoreRewardList();
	}

	/// <summary>
	/// Refreshes a single box view. Only the upper bound is checked, and the entry must already
	/// have been filled by UpdateUI.
	/// </summary>
	public void UpdateUIRewardBox(int rewardBoxIndex)
	{
		if (rewardBoxIndex < _identity.rewardBoxList.Length)
		{
			B1UIPopupInfinityModeRewardBoxIdentity Iden = _identity.rewardBoxList[rewardBoxIndex];
			Iden.UpdateUI(rewardBoxIndex);
		}
	}
	public override void Update()
	{
		_timeAccumSec += Time.deltaTime;
		// Work is throttled to once per second: for example, at 60 fps the label is rebuilt about
		// every 60 frames rather than every frame.
		if (_timeAccumSec >= 1f)
		{
			_timeAccumSec = 0f;

			_remainTimeSec = B1GameClient.Instance.InfinityMode.GetResetRemainTimeSec(UnbiasedTime.Instance.UtcNow().Ticks);
			string infinityModeReseTimetText = B1DataNodeHelper.GetSystemMessage(1236u);
			string timeString = B1GlobalHelper.SecondsToTimeString(_remainTimeSec);
			_identity.ResetRemainTimeLabel.Text = B1StringHelper.StrBuilder.Append(infinityModeReseTimetText).Append(timeString).ToString();


			// When the countdown hits zero, a notice opens and UpdateUI runs; UpdateUI's reset
			// check is where the reset time actually moves forward.
			if (_remainTimeSec <= 0)
			{
				string title = B1DataNodeHelper.GetSystemMessage(713u);
				string text = B1DataNodeHelper.GetSystemMessage(1237u);
				string okBtnText = B1DataNodeHelper.GetSystemMessage(103u);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, text, okBtnText);

				UpdateUI();
			}
		}
	}

	public void OnClickBattleStart()
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		// Stage start설정은 LobbyScene에서 했다. GameScene에서 game 설정하는 부분 조금 정리함
		B1SceneDataBridge.Instance.startAreaIndex = 0;
		// All three start indices are 0, because infinity mode always starts from stage 0 of the
		// table.
		B1SceneDataBridge.Instance.startStageIndex = 0;
		B1SceneDataBridge.Instance.startStageLevelDifficultyIndex = 0;
		B1SceneDataBridge.Instance.startGameMode = B1Enums.GameMode.GAMEMODE_INFINITY;
		RequestInfinityModeStageStartAsync();
	}

	/// <summary>
	/// Also passed as the NetworkError retry callback, so it must read everything it needs itself
	/// and take no arguments.
	/// </summary>
	public void RequestInfinityModeStageStartAsync()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// Stage 시작할 때 Skill loadout에 등록된 스킬을 자동으로 슬롯에 등록

		bool autoSkillCheck = true;

		B1GameClient.Instance.TryInfinityModeStageStart(autoSkillCheck, (result) =>
		{
			// The block and loading are lifted for every result. On success they are set again at
			// once and stay on until SceneChangeToGameScene clears them right before loading the
			// scene.
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				B1LobbyManager.Instance.PopupTopEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				B1LobbyManager.Instance.LoadingScreen.LoadingStart();

				bool goldBuffCheck = B1GameClient.Instance.Player.GetGoldBuffEnabled();
				// 경험치는 버프를 받지 않는다
				bool autoBattleCheck = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled();

				// A manual start never enables auto-replay; only
				// RequestInfinityModeAutoReplayBattleStartAsync passes true here.
				bool autoReplayBattleCheck = false;
				// The start options are handed to the scene bridge before the scene change, so the
				// game scene can read them after loading.
				B1SceneDataBridge.Instance.DataToGameInfinityMode(autoSkillCheck, autoReplayBattleCheck, autoBattleCheck, goldBuffCheck);

				B1LobbyManager.Instance.StartCoroutine(SceneChangeToGameScene());
			}
			else if (result == B1GameResultCode.InfinityMode_NeedDailyReset)
			{
				string title = B1DataNodeHelper.GetSystemMessage(713u);
				string text = B1DataNodeHelper.GetSystemMessage(1237u);
				string okBtnText = B1DataNodeHelper.GetSystemMessage(103u);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, text, okBtnText);

				UpdateUI();
			}
			else
			{
				// Only a network error gets a retry button, which re-runs this whole request;
				// every other failure shows a plain notice.
				if (result == B1GameResultCode.NetworkError)
					B1LobbyManager.Instance.OpenPopupNotice(result, RequestInfinityModeStageStartAsync);
				else
					B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	public void OnClickAutoReplayBattleStart()
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		// The checks run in this order, and each one that fails shows a notice and returns before
		// anything is changed. The order is: daily reset due, item inventory full, then shields. A
		// due reset is applied and saved here, so the next tap passes this check.
		long milliSec = UnbiasedTime.Instance.UtcNow().Ticks;
		if (B1GameClient.Instance.InfinityMode.NeedUpdateDailyReset(milliSec))
		{
			B1GameClient.Instance.InfinityMode.UpdateResetTime(milliSec);
			B1GameClient.Instance.Save();

			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.InfinityMode_NeedDailyReset);

			return;
		}

		if (B1GameClient.Instance.ItemInven.IsItemInvenFull())
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.AdventureMode_ItemInvenMax);
			return;
		}

		int curShield = B1GameClient.Instance.Player.GetShield();

		B1DataNode infinityModeTableNode = B1DataNodeHelper.GetInfinityModeTableStageNode(0);
		int shieldCost = B1DataNodeHelper.GetInfinityModeTableShieldCount(infinityModeTableNode);
		// Shields are only checked here, as UseShield would pass them: the start request takes them,
		// so a skipped ad costs none.
		bool bRet = curShield >= shieldCost || B1GameClient.Instance.Shop.HasInfinityShieldPackage();
		// The start passes the shield check with enough shields or with the infinity shield
		// package, whatever the shield count.
		if (bRet == false)
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_ShieldShortage);
			return;
		}
		

		B1SceneDataBridge.Instance.startAreaIndex = 0;
		B1SceneDataBridge.Instance.startStageIndex = 0;
		B1SceneDataBridge.Instance.startStageLevelDifficultyIndex = 0;
		B1SceneDataBridge.Instance.startGameMode = B1Enums.GameMode.GAMEMODE_INFINITY;

		// 보상형 광고를 모두 시청해야 다음 스텝으로 진행한다.
		if (B1GameClient.Instance.Player.GetAutoReplayBuffEnabled())
		{
			RequestInfinityModeAutoReplayBattleStartAsync();
		}
		else
		{
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			MonoSingleton<B1AdsManager>.Instance.Show((showResult) =>
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (showResult == B1AdsManager.ShowResult.Finished)
				{
					// The ad view is recorded for analytics before the request is sent.
					MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiMode_AutoReplay", 1);
					RequestInfinityModeAutoReplayBattleStartAsync();

				}
			}, false);
		}
	}

	public void RequestInfinityModeAutoReplayBattleStartAsync()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// The count must be stored in InfinityMode before the start request, so the replay run
		// uses 5 normally or 10 with the double option.
		int autoReplayCount = 5;// 자동반복 횟수 5로 하드코딩
		if (B1GameClient.Instance.Player.GetAutoReplayDoubleEnabeld())
		{// 더블자동반복때 횟수 10으로 수정
			autoReplayCount = 10;
		}
			

		B1GameClient.Instance.InfinityMode.SetAutoReplayCount(autoReplayCount);

		// Stage 시작할 때 Skill loadout에 등록된 스킬을 자동으로 슬롯에 등록
		bool autoSkillCheck = true;

		B1GameClient.Instance.TryInfinityModeStageStart(autoSkillCheck, (result) =>
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				B1LobbyManager.Instance.PopupTopEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				B1LobbyManager.Instance.LoadingScreen.LoadingStart();

				bool goldBuffCheck = B1GameClient.Instance.Player.GetGoldBuffEnabled();
				// 경험치는 버프를 받지 않는다

				bool autoReplayBattleCheck = true;
				// Because autoSkillCheck is true, this is always true: auto-replay runs always
				// start with auto battle on.
				bool autoBattleCheck = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled() || autoSkillCheck;

				B1SceneDataBridge.Instance.DataToGameInfinityMode(autoSkillCheck, autoReplayBattleCheck, autoBattleCheck, goldBuffCheck);

				B1LobbyManager.Instance.StartCoroutine(SceneChangeToGameScene());
			}
			else if (result == B1GameResultCode.InfinityMode_NeedDailyReset)
			{
				string title = B1DataNodeHelper.GetSystemMessage(713u);
				string text = B1DataNodeHelper.GetSystemMessage(1237u);
				string okBtnText = B1DataNodeHelper.GetSystemMessage(103u);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, text, okBtnText);

				UpdateUI();
			}
			else
			{
				if (result == B1GameResultCode.NetworkError)
					B1LobbyManager.Instance.OpenPopupNotice(result);
				else
					B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	/// <summary>
	/// Waits one frame so the loading screen started in the callback can show, then lifts the block
	/// and loading just before the synchronous LoadScene.
	/// </summary>
	public IEnumerator SceneChangeToGameScene()
	{
		yield return B1GlobalStaticValue.frameWait;

		B1LobbyManager.Instance.PopupTopEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		SceneManager.LoadScene("GameScene");
	}

	public void OnClickClose()
	{
		B1SoundManager.Instance.PlaySound("UIButton");
		B1LobbyManager.Instance.ClosePopup(PopupName, false);
	}

	
	public void OnClickStarPointRewardBox()
	{
		B1SoundManager.Instance.PlaySound("UIButton");
	}

	public void OnClickInfinityPointRewardBox()
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		RequestInfinityRewardBoxBuy();
	}

	/// <summary>
	/// Also the NetworkError retry callback. The slot index is taken before the request, so it
	/// names the slot the new box will fill and not the state after the purchase.
	/// </summary>
	public void RequestInfinityRewardBoxBuy()
	{
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);

		int rewardBoxSlotIndex = B1GameClient.Instance.InfinityMode.FistEmptyRewardBoxSlot();

		B1GameClient.Instance.TryInfinityModeRewardBoxBuy((result) =>
		{
			// Only loading is lifted here. On success the popup block stays on until
			// RewardBoxBuyResultDelay lifts it after the effect; on failure it is lifted in the
			// else branch.
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				if (RewardBoxBuyEffect == null)
				{
					GameObject gObj = B1LobbyManager.Instance._Enchant_Effect;
					if (gObj != null)
					{
						RewardBoxBuyEffect = GameObject.Instantiate(B1LobbyManager.Instance._Enchant_Effect);
					}
				}

				if (RewardBoxBuyEffect != null)
				{
					// The effect is moved to the slot's screen center only when the index is a
					// valid slot; otherwise it plays wherever it last was.
					if (rewardBoxSlotIndex < _identity.rewardBoxSlotList.Length)
					{
						dfGUIManager guiManager = _identity.rewardBoxSlotList[rewardBoxSlotIndex].GetManager();
						Vector3 worldPos = guiManager.GUICenterToWorldPoint(_identity.rewardBoxSlotList[rewardBoxSlotIndex]);
						RewardBoxBuyEffect.transform.position = worldPos;
						RewardBoxBuyEffect.SetActive(true);
					}

					// The wait is the first animation's length divided by the time scale: a
					// 2-second clip at timeScale 2 waits 1 second. Without a skeleton the default
					// is 1 second.
					float delay = 1f;
					SkeletonAnimation skeleton = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(RewardBoxBuyEffect);
					if (skeleton != null)
					{
						skeleton.state.SetAnimation(0, skeleton.AnimationName, false);
						delay = skeleton.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeleton.timeScale;
					}

					MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");
					B1LobbyManager.Instance.StartCoroutine(RewardBoxBuyResultDelay(delay));
				}

				// 파이어 로그 기록
				if(rewardBoxSlotIndex == 0)
				{
					MonoSingleton<B1AnalyticsManager>.Instance.RecordInfinityModeBoxCreate("InfiBoxCreate1");
				}
				else if(rewardBoxSlotIndex == 1)
				{
					MonoSingleton<B1AnalyticsManager>.Instance.RecordInfinityModeBoxCreate("InfiBoxCreate2");
				}
				else if (rewardBoxSlotIndex == 2)
				{
					MonoSingleton<B1AnalyticsManager>.Instance.RecordInfinityModeBoxCreate("InfiBoxCreate3");
				}
				else
				{
					MonoSingleton<B1AnalyticsManager>.Instance.RecordInfinityModeBoxCreate("InfiBoxCreate4");
				}
			}
			else
			{
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (result == B1GameResultCode.NetworkError)
					B1LobbyManager.Instance.OpenPopupNotice(result, RequestInfinityRewardBoxBuy);
				else
					B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	/// <summary>
	/// Ends the buy effect: after the wait it lifts both blocks, hides the effect and runs UpdateUI
	/// so the filled slot shows.
	/// </summary>
	public IEnumerator RewardBoxBuyResultDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		B1LobbyManager.Instance.EventBlock(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		if (RewardBoxBuyEffect != null)
		{
			RewardBoxBuyEffect.SetActive(false);
		}
		UpdateUI();

	}

	public void OnClickRewardBoxOpenBtn(int infinityModeRewardBoxIndex)
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		// Ready or Unlocking boxes open the info popup; any other state sends an open request
		// through RewardBoxOpen.
		B1InfinityModeData.RewardBox rewardBox = B1GameClient.Instance.InfinityMode.GetRewardBox(infinityModeRewardBoxIndex);
		B1InfinityModeData.RewardBox.RewardBoxState state = rewardBox.GetState();
		if (state == B1InfinityModeData.RewardBox.RewardBoxState.Ready || state == B1InfinityModeData.RewardBox.RewardBoxState.Unlocking)
		{
			_infinityModeRewardBoxIndex = infinityModeRewardBoxIndex;

			dfPanel rewardBoxPanel = B1LobbyManager.Instance.GetPanel("Popup_InfinityModeRewardBoxInfo");
			// The first time, the info popup is built from its Resources prefab. The prefab
			// control is hidden and passed through ResolutionPerform before it is added, then
			// registered. Opening is deferred one frame to DelayOpenRewardBox, which reads the box
			// index from the field set above.
			if (rewardBoxPanel == null)
			{
				dfGUIManager guiManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
				GameObject PrefObj = Resources.Load("Prefabs/Popup_InfinityModeRewardBoxInfo") as GameObject;
				dfControl popupControl = PrefObj.GetComponent<dfControl>();
				popupControl.IsVisible = false;
				guiManager.ResolutionPerform(popupControl);
				popupControl = B1LobbyManager.Instance.GetPopupGameScreenPanel().AddPrefab(PrefObj);
				popupControl.RelativePosition = Vector3.zero;

				B1LobbyManager.Instance.AddPopupPanel("Popup_InfinityModeRewardBoxInfo", popupControl as dfPanel);
				B1LobbyManager.Instance.StartCoroutine(DelayOpenRewardBox());
				return;
			}
			else
			{
				B1LobbyManager.Instance.OpenPopup("Popup_InfinityModeRewardBoxInfo", false);
				B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
				popup.SetInfinityModeRewardBoxIndex(_infinityModeRewardBoxIndex);
			}
		}
		else
		{
			// Open
			RewardBoxOpen(infinityModeRewardBoxIndex);
		}
	}

	/// <summary>
	/// Runs one frame after the popup is added, then opens it and gives it the stored box index, as
	/// the else branch above does at once.
	/// </summary>
	IEnumerator DelayOpenRewardBox()
	{
		yield return null;

		B1LobbyManager.Instance.OpenPopup("Popup_InfinityModeRewardBoxInfo", false);
		B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
		popup.SetInfinityModeRewardBoxIndex(_infinityModeRewardBoxIndex);

	}


	// 보상상자를 열어서 결과를 보여줌
	public void RewardBoxOpen(int infinityModeRewardBoxIndex)
	{
		// An index of -1 means no box and is ignored. Any other index is stored, so a network
		// retry of RequestRewardBoxOpen opens the same box.
		if (infinityModeRewardBoxIndex == -1)
			return;

		_lastSelectedRewardBoxIndex = infinityModeRewardBoxIndex;

		RequestRewardBoxOpen();
	}

	public void RequestRewardBoxOpen()
	{
		// Three blocks go up here. Only loading is lifted in the callback; on success the others
		// stay until RewardBoxOpenResultDelay, and on failure they are lifted in the else branch.
		B1LobbyManager.Instance.EventBlock(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		B1InfinityModeData.RewardBox curRewardBox = B1GameClient.Instance.InfinityMode.GetRewardBox(_lastSelectedRewardBoxIndex);
		// The table id is read before the request, so the animation choice uses the box as it was
		// before opening.
		uint rewardBoxTableId = curRewardBox.rewardBoxTableId;

		B1GameClient.Instance.TryInfinityModeRewardBoxOpen(_lastSelectedRewardBoxIndex, (result, resultItems) =>
		{
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				if (TryOpenEffectObj == null)
				{
					TryOpenEffectObj = GameObject.Instantiate(B1LobbyManager.Instance._GachaBoxEffect_Object);
				}

				if (TryOpenEffectObj != null)
				{
					TryOpenEffectObj.SetActive(true);

					float delayTime = 1f;
					SkeletonAnimation skeleton = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(TryOpenEffectObj);
					if (skeleton != null)
					{
						string animName = null;
						// Table ids 1 to 5 pick the matching box animation and 6 picks the premium
						// one; any other id leaves the name null.
						if (rewardBoxTableId == 1)
							animName = B1LobbyManager.Instance.GachaAnimRewardBox1;
						else if (rewardBoxTableId == 2)
							animName = B1LobbyManager.Instance.GachaAnimRewardBox2;
						else if (rewardBoxTableId == 3)
							animName = B1LobbyManager.Instance.GachaAnimRewardBox3;
						else if (rewardBoxTableId == 4)
							animName = B1LobbyManager.Instance.GachaAnimRewardBox4;
						else if (rewardBoxTableId == 5)
							animName = B1LobbyManager.Instance.GachaAnimRewardBox5;
						else if (rewardBoxTableId == 6)
							animName = B1LobbyManager.Instance.GachaAnimationPremium;

						skeleton.state.SetAnimation(0, animName, true);
						// skeleton.Update runs before the duration is read. The wait is the
						// current animation's length divided by time scale, with 1 second as the
						// default when there is no skeleton.
						skeleton.Update();
						delayTime = skeleton.skeletonDataAsset.GetSkeletonData(false).FindAnimation(skeleton.AnimationName).Duration / skeleton.timeScale;
					}

					// A blind is shown and the info popup closed while the open animation plays.
					// RewardBoxOpenResultDelay then continues the sequence.
					B1LobbyManager.Instance.BlindActive(true);
					bool updateQuestProgress = true;

					B1LobbyManager.Instance.ClosePopup("Popup_InfinityModeRewardBoxInfo", false);
					B1LobbyManager.Instance.StartCoroutine(RewardBoxOpenResultDelay(updateQuestProgress, delayTime));
					MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
					MonoSingleton<B1SoundManager>.Instance.PlaySound("Gacha");
				}
			}
			else
			{
				B1LobbyManager.Instance.EventBlock(false);
				B1LobbyManager.Instance.PopupEventBlock(false);

				if (result == B1GameResultCode.NetworkError)
					B1LobbyManager.Instance.OpenPopupNotice(result, RequestRewardBoxOpen);
				else
					B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	/// <summary>
	/// Runs after the open animation. It lifts the blocks and blind, hides the gacha effect, and
	/// plays the screen-change effect with its own timed hide. The result popup is prepared to
	/// start at slot 1 and opened after _Enchant_Result_DelayTime. The popup then refreshes, and
	/// the character-info inventory is marked for update.
	/// </summary>
	public IEnumerator RewardBoxOpenResultDelay(bool updateQuestProgress, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		IsOpenEnd = true;

		B1LobbyManager.Instance.EventBlock(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.BlindActive(false);

		if (TryOpenEffectObj != null)
		{
			TryOpenEffectObj.SetActive(false);
		}

		if (ScreenChangeEffect == null)
		{
			ScreenChangeEffect = GameObject.Instantiate(B1LobbyManager.Instance._Enchant_Effect_Result);
		}
		if (ScreenChangeEffect != null)
		{
			ScreenChangeEffect.SetActive(true);
			SkeletonAnimation skeleton = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(ScreenChangeEffect);
			if (skeleton != null)
			{
				skeleton.state.SetAnimation(0, skeleton.AnimationName, false);

				// This wait is the raw animation length, not divided by time scale as the other
				// effect waits are.
				float delay = skeleton.skeletonDataAsset.GetSkeletonData(false).FindAnimation(skeleton.AnimationName).Duration;
				B1LobbyManager.Instance.StartCoroutine(GachaScreenChangeEffectDelayDeactive(delay));
			}
		}

		B1PopupRewardBoxResult rewardBoxResultPopup = B1LobbyManager.Instance.GetPopup("Popup_RewardBoxResult") as B1PopupRewardBoxResult;
		rewardBoxResultPopup.SetStartSlotIndex(1);
		B1LobbyManager.Instance.StartCoroutine(DelayOpenPopup(updateQuestProgress, "Popup_RewardBoxResult", B1LobbyManager.Instance._Enchant_Result_DelayTime));

		UpdateUI();
 
		B1PopupCharInfo charInfoPopup = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		charInfoPopup.SetNeedUpdateUIInventory(true);
	}

	public IEnumerator GachaScreenChangeEffectDelayDeactive(float delay)
	{
		yield return new WaitForSeconds(delay);

		if (ScreenChangeEffect != null)
		{
			ScreenChangeEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Blocks input for the whole wait. It then opens the named popup, hides the gacha effect,
	/// optionally refreshes quests, and flags the Hero lobby notices for update.
	/// </summary>
	public IEnumerator DelayOpenPopup(bool updateQuestProgress, string PopupName, float delay)
	{
		B1LobbyManager.Instance.EventBlock(true);
		B1LobbyManager.Instance.PopupEventBlock(true);

		yield return new WaitForSeconds(delay);

		B1LobbyManager.Instance.EventBlock(false);
		B1LobbyManager.Instance.PopupEventBlock(false);

		B1LobbyManager.Instance.BlindActive(false);
		B1LobbyManager.Instance.OpenPopup(PopupName, false);

		if (TryOpenEffectObj != null)
		{
			TryOpenEffectObj.SetActive(false);
		}

		if (updateQuestProgress)
		{
			UpdateQuestProgress();
		}

		B1LobbyManager.Instance.UpdateUILobby();

		// Popup Hero의 runestone 캐릭터 UI (notice) 변경을 위해 setneedupdate해줌.
		B1LobbyTeam lobbyTeam = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
		lobbyTeam.SetNeedUpdateUINotice(true);
		lobbyTeam.UpdateUINotice();
	}

	/// <summary>
	/// Sets the popup event block to the given state after a delay in seconds.
	/// </summary>
	public IEnumerator DelayPopupEventBlock(bool visible, float delay)
	{
		yield return new WaitForSeconds(delay);
		B1LobbyManager.Instance.PopupEventBlock(visible);
	}

	/// <summary>
	/// Refreshes the lobby UI and marks the quest lobby for redraw, so quest progress from the
	/// opened box shows there.
	/// </summary>
	public void UpdateQuestProgress()
	{
		B1LobbyManager.Instance.UpdateUILobby();

		// quest needupdate
		B1LobbyQuest LobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
		LobbyQuest.SetNeedUpdateUI(true);
	}

	public void OnClickCheatClear()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// Also the NetworkError retry callback. On success both this popup and the lobby refresh;
		// the returned items are not shown here.
		B1GameClient.Instance.TryInfinityModeStageCheatClear((result, items) =>
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				UpdateUI();
				B1LobbyManager.Instance.UpdateUILobby();
			}
			else
			{
				if (result == B1GameResultCode.NetworkError)
					B1LobbyManager.Instance.OpenPopupNotice(result, OnClickCheatClear);
				else
					B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	//무한의 탑에서는 해당 함수가 불림.
	public void UpdateUIGoalScoreRewardList()
	{
		// The list is rebuilt from scratch on every call, walking the goals from the highest index
		// down.
		_scoreRewardList.Clear();

		int p = B1GameClient.Instance.InfinityMode.GetBestGameScore();
		int[] goalScoreList = B1GameClient.Instance.InfinityMode.GetGoalScoreList();
		//배열번호높고 높은점수부터 오름차순 낮은점수 순으로 조회, bool false처리를 해놓음으로써 목표 점수보다 낮은 점수구간의 보상은 goaldscore갯수만큼 나오게 됨. 즉 점수를 10만넘겼으면 2개 중첩됨. 보상 수령 1번 가능.

		bool topRewardAdded = false;
		// Example: goals {10000, 50000, 100000}, best score 60000, none claimed. i=2 adds
		// (2,false). i=1 adds the marker (0,true), then (1,false). i=0 adds (0,false). That gives
		// 4 rows with the marker above the highest goal reached.
		for (int i = goalScoreList.Length - 1; i >= 0; --i)
		{
			if (topRewardAdded == false && p >= goalScoreList[i])
			{
				topRewardAdded = true;
				_scoreRewardList.Add(new KeyValuePair<int, bool>(0, true));
			}

			bool acq = B1GameClient.Instance.InfinityMode.IsScoreRewardAcquired(i);

			if (acq == false)
			{
				_scoreRewardList.Add(new KeyValuePair<int, bool>(i, false));
			}
		}

		// With a score below every goal, the marker is not added in the loop, so it is appended at
		// the bottom.
		if (topRewardAdded == false)
		{
			topRewardAdded = true;
			_scoreRewardList.Add(new KeyValuePair<int, bool>(0, true));
		}

		//position the rank list around the current player's rank/score
		int curScoreRewardSelectedIndex = 0;
		int playerScore = B1GameClient.Instance.InfinityMode.GetBestGameScore();
		// The chosen row is the last one that is either the marker or a goal that is reached but
		// unclaimed. In the example above this ends at index 3, the reached unclaimed 10000 goal.
		for (int i = 0; i < _scoreRewardList.Count; ++i)
		{
			if (_scoreRewardList[i].Value == true)
			{
				curScoreRewardSelectedIndex = i;
			}
			else
			{
				int listIndex = _scoreRewardList[i].Key;
				if(playerScore  >= goalScoreList[listIndex])
				{
					bool acq = B1GameClient.Instance.InfinityMode.IsScoreRewardAcquired(listIndex);
					if (acq == false)
					{
						curScoreRewardSelectedIndex = i;
					}
				}
			}
		}

		_identity.RankScrollPanel.IsVisible = true;

		bool needReposition = false;

		// Each row takes the tile height plus top and bottom padding. For example, with a 100 tile
		// and 10 padding, rows are 110 and 4 rows give a scrollLength of 440.
		float padding = _identity.RankScrollPanel.FlowPadding.bottom + _identity.RankScrollPanel.FlowPadding.top;
		float tileHeight = _identity.RankScrollPanel.VirtualScrollingTile.Height + padding;
		float scrollLength = _scoreRewardList.Count * tileHeight;
		float remainLength = 0f;

		// Repositioning is needed only when the list is taller than the panel and fewer than one
		// panel height of rows lie from the chosen row down. Example: 8 rows of 110 (880) in a 400
		// panel with the chosen row at 6 leaves 220, so scroll to the bottom.
		if (scrollLength > _identity.RankScrollPanel.Height)
		{
			remainLength = scrollLength - curScoreRewardSelectedIndex * tileHeight;
			if (remainLength < _identity.RankScrollPanel.Height)
			{
				needReposition = true;
			}
		}

		if (needReposition)
		{
			if (_identity.RankScrollPanel.Controls.Count > 0)
			{
				_identity.RankScrollPanel.ScrollToTop();
			}
			// RankScrollPanel is also used for the leaderboard top list, so calling Virtualize
			// here replaces whatever rows it showed before.
			_identity.RankScrollPanel.Virtualize(_scoreRewardList);

			// to retain current x position
			B1GlobalStaticValue.TempVector2.x = _identity.RankScrollPanel.ScrollPositionUnLimiited.x;
			B1GlobalStaticValue.TempVector2.y = 0f;
			_identity.RankScrollPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2;

			// Example: 880 - 400 - 10 = 470, so 470/110 = 4 steps set y to 0, 110, 220 and 330,
			// then y is set to 470. The x position is kept on each step.
			float bottomPosition = scrollLength - _identity.RankScrollPanel.Height - padding;
			int stepCount = (int)(bottomPosition / tileHeight);
			for (int i = 0; i < stepCount; ++i)
			{
				B1GlobalStaticValue.TempVector2.x = _identity.RankScrollPanel.ScrollPositionUnLimiited.x;
				B1GlobalStaticValue.TempVector2.y = tileHeight * i;
				_identity.RankScrollPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2;
			}

			B1GlobalStaticValue.TempVector2.x = _identity.RankScrollPanel.ScrollPositionUnLimiited.x;
			B1GlobalStaticValue.TempVector2.y = bottomPosition;
			_identity.RankScrollPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2;
		}
		else
		{
			if (_identity.RankScrollPanel.Controls.Count > 0)
			{
				_identity.RankScrollPanel.ScrollToTop();
			}
			_identity.RankScrollPanel.Virtualize(_scoreRewardList);

			// Otherwise the list scrolls only if the chosen row's bottom lies below the panel. For
			// example, index 4 at 110 gives 550 > 400, so y steps from 0 up to 440, one tile at a
			// time.
			if (tileHeight * (curScoreRewardSelectedIndex + 1) > _identity.RankScrollPanel.Size.y)
			{
				// to retain current x position
				B1GlobalStaticValue.TempVector2.x = _identity.RankScrollPanel.ScrollPositionUnLimiited.x;
				B1GlobalStaticValue.TempVector2.y = 0f;
				_identity.RankScrollPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2;

				for (int i = 0; i < curScoreRewardSelectedIndex + 1; ++i)
				{
					B1GlobalStaticValue.TempVector2.x = _identity.RankScrollPanel.ScrollPositionUnLimiited.x;
					B1GlobalStaticValue.TempVector2.y = tileHeight * i;
					_identity.RankScrollPanel.ScrollPositionUnLimiited = B1GlobalStaticValue.TempVector2;
				}
			}
		}
	}

	public void UpdateUIRankList()
	{

		// When signed in on either service, the flags pick the next request: first the leaderboard
		// info, then the top list. Each request is answered by a handler that sets its flag and
		// calls back here.
		if (MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn() || MonoSingleton<B1GameCenterManager>.Instance.IsLoggedIn())
		{
			_identity.LoginBtn.IsVisible = false;
			_identity.LoginDescLabel.IsVisible = false;

			if (_leaderBoardLoaded == false)
			{
				_identity.RankScrollPanel.IsVisible = false;
				_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;

				_identity.RankUpdateDescLabel.IsVisible = true;

				if (Application.platform == RuntimePlatform.Android)
				{
					// Handlers are added right before each request and remove themselves when
					// called.
					GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
					GooglePlayManager.Instance.LoadLeaderBoards();
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded_GameCenter;
					GameCenterManager.LoadLeaderboardInfo("infinity_mode");
				}
			}
			else if (_leaderBoardLoaded == true && _TopListLoaded == false)
			{
				_identity.RankUpdateDescLabel.IsVisible = false;

				if (Application.platform == RuntimePlatform.Android)
				{
					GooglePlayManager.ActionScoresListLoaded += this.ActionScoreRequestReceivedTopList;

					// The Google Play request asks for the top 10 all-time global scores. The Game
					// Center request below asks for ranks 1 to 10 of all-time friends scores.
					GPBoardTimeSpan TimeSpan = GPBoardTimeSpan.ALL_TIME;
					GPCollectionType Collection = GPCollectionType.GLOBAL;
					GooglePlayManager.Instance.LoadTopScores("YOUR_GOOGLE_PLAY_LEADERBOARD_ID"
						, TimeSpan, Collection, 10);
				}
				else if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					GK_TimeSpan TimeSpan = GK_TimeSpan.ALL_TIME;
					GK_CollectionType Collection = GK_CollectionType.FRIENDS;

					GameCenterManager.OnScoresListLoaded += ActionScoreRequestReceivedTopList_GameCenter;
					GameCenterManager.LoadScore("infinity_mode", 1,
						10, TimeSpan, Collection);
				}
			}
		}
		else
		{
			// When not signed in, the login button shows only on Android, since OnClickLogin acts
			// only there. The login message shows and the rank views are hidden.
			_identity.LoginBtn.IsVisible = Application.platform == RuntimePlatform.Android;

			_identity.LoginDescLabel.IsVisible = true;

			string sysLoginText = B1DataNodeHelper.GetSystemMessage(1215u);
			_identity.LoginDescLabel.Text = sysLoginText;

			_identity.RankScrollPanel.IsVisible = false;
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;

			_identity.RankUpdateDescLabel.IsVisible = false;
		}

		// The best-score label is rebuilt on every call, whether or not the player is signed in.
		string infinityMode_HighScoreText = B1DataNodeHelper.GetSystemMessage(1212u);
		int playerHighestScore = B1GameClient.Instance.InfinityMode.GetBestGameScore();
		string pointText = B1DataNodeHelper.GetSystemMessage(1174u);
		_identity.TodayBestScoreLabel.Text = B1StringHelper.StrBuilder.Append(infinityMode_HighScoreText).Append(" : ").Append(playerHighestScore).Append(" ").Append(pointText).ToString();
	}

	void OnLeaderBoardsLoaded(GooglePlayResult result)
	{

		// Unsubscribing first means this handler runs once per LoadLeaderBoards request, even when
		// it returns early because gGameController is set.
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		if(B1ObjectHelper.gGameController)
		{
			return;
		}
		B1DebugHelper.Log("OnLeaderBoardsLoaded : " + result.message);

		if (result.isSuccess == true)
		{
			// The loaded flag is set before the board lookup. If the board is missing, the handler
			// returns with the flag set and no top-list request is made.
			_leaderBoardLoaded = true;

			if(GooglePlayManager.Instance.GetLeaderBoard("YOUR_GOOGLE_PLAY_LEADERBOARD_ID")==null)
			{
				return;
			}
			
			GPLeaderBoard leaderBoard = GooglePlayManager.Instance.GetLeaderBoard("YOUR_GOOGLE_PLAY_LEADERBOARD_ID");

			GPBoardTimeSpan TimeSpan = GPBoardTimeSpan.ALL_TIME;
			GPCollectionType Collection = GPCollectionType.GLOBAL;
			GPScore PlayerScore = leaderBoard.GetCurrentPlayerScore(TimeSpan, Collection);

			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = true;
			// Both branches pass the rank, or 0 when there is no score, with 0 as the second value
			// and true as the third. The final call here moves on to the top-list request.
			if (PlayerScore != null && PlayerScore.Rank >= 1)
			{
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore.Rank, 0, true);
			}
			else
			{
				// 랭크 데이터가 없을 경우 
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore != null ? PlayerScore.Rank : 0, 0, true);
			}

			UpdateUIRankList();
		}
		else
		{
			// On failure the rank views are hidden and the no-data message shows instead; the flag
			// stays false, so a later UpdateUIRankList retries.
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;
			_identity.RankScrollPanel.IsVisible = false;

			// 랭크 데이터가 없을 경우 
			_identity.LoginDescLabel.IsVisible = true;
			_identity.LoginDescLabel.Text = B1DataNodeHelper.GetSystemMessage(1238u);
		}
	}

	void OnLeadrboardInfoLoaded_GameCenter(GK_LeaderboardResult result)
	{
		// The handler removes itself before any early return, so each LoadLeaderboardInfo call is
		// handled once; an error is only logged and the success check follows.
		GameCenterManager.OnLeadrboardInfoLoaded -= OnLeadrboardInfoLoaded_GameCenter;
		if (B1ObjectHelper.gGameController)
		{
			return;
		}
		else if (result.HasError)
		{
			B1DebugHelper.Log("OnLeadrboardInfoLoaded_GameCenter Error: " + result.Error.Message);
		}

		if (result.IsSucceeded)
		{
			B1DebugHelper.Log("result.IsSucceeded");
			_leaderBoardLoaded = true;

			GK_Leaderboard leaderBoard = result.Leaderboard;
			// A missing leaderboard is logged and the rest of the handler is skipped.
			if (leaderBoard == null)
			{
				B1DebugHelper.LogError("Leader boards loaded : infinity_mode not found in leader boards list");
				return;
			}

			GK_TimeSpan TimeSpan = GK_TimeSpan.ALL_TIME;
			GK_CollectionType Collection = GK_CollectionType.FRIENDS;
			GK_Score PlayerScore = leaderBoard.GetCurrentPlayerScore(TimeSpan, Collection);

			if(B1DebugHelper.DebugLogEnabled)
			{
				IOSNativePopUpManager.showMessage("Leaderboard " + PlayerScore.LeaderboardId,
				"Score: " + PlayerScore.LongScore + "\nRank:" + PlayerScore.Rank);
			}
			

			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = true;
			// Game Center rows use the alias-and-score overload. A rank of 1 or more shows the
			// score, a rank of 0 shows the alias with score 0, and no score shows an empty alias.
			if (PlayerScore != null && PlayerScore.Rank >= 1)
			{
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore.Rank, PlayerScore.Player.Alias, PlayerScore.LongScore);
			}
			else if (PlayerScore != null && PlayerScore.Rank == 0)
			{
				// 랭크 데이터가 없을 경우 
				_identity.MyRankInfoSlotIdentity.UpdateUI(0, PlayerScore.Player.Alias, 0);
			}
			else
			{
				// 랭크 데이터가 없을 경우 
				_identity.MyRankInfoSlotIdentity.UpdateUI(0, string.Empty, 0);
			}
			UpdateUIRankList();

		}
		else
		{
			// On failure all rank views are hidden and the no-data message shows;
			// _leaderBoardLoaded stays false, so a later refresh asks again.
			B1DebugHelper.Log("!result.IsSucceeded");
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;
			_identity.RankScrollPanel.IsVisible = false;
			_identity.RankUpdateDescLabel.IsVisible = false;

			// 랭크 데이터가 없을 경우 
			_identity.LoginDescLabel.IsVisible = true;
			_identity.LoginDescLabel.Text = B1DataNodeHelper.GetSystemMessage(1238u);
		}
	}

	/// <summary>
	/// Fills the player's own row from the global all-time score on the Google Play path. It sets
	/// _playerCenterdLoaded and then refreshes the rank list.
	/// </summary>
	void ActionScoreRequestReceivedPlayerCentered(GooglePlayResult result)
	{
		if(B1ObjectHelper.gGameController)
		{
			return;
		}
		B1DebugHelper.Log("ActionScoreRequestReceivedPlayerCentered : " + result.message);
		GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceivedPlayerCentered;
		if (result.isSuccess == true)
		{
			_playerCenterdLoaded = true;
			GPLeaderBoard leaderBoard = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetLeaderBoard("YOUR_GOOGLE_PLAY_LEADERBOARD_ID");

			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = true;
			GPScore PlayerScore = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			if (PlayerScore.Rank >= 1)
			{
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore.Rank, 0, false);
			}
			else
			{
				// 랭크 데이터가 없을 경우 
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore.Rank, 0, false);
			}
			UpdateUIRankList();
			_identity.RankUpdateDescLabel.IsVisible = false;
		}
		else
		{
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;
			_identity.RankScrollPanel.IsVisible = false;

			// 랭크 데이터가 없을 경우 
			_identity.LoginDescLabel.IsVisible = true;
			_identity.LoginDescLabel.Text = B1DataNodeHelper.GetSystemMessage(1238u);
		}
	}

	/// <summary>
	/// Game Center counterpart of the handler above, using the friends collection and passing 1 as
	/// the second value.
	/// </summary>
	void ActionScoreRequestReceivedPlayerCentered_GameCenter(GK_LeaderboardResult result)
	{
		if (B1ObjectHelper.gGameController)
		{
			return;
		}
		else if (result.HasError)
		{
			B1DebugHelper.Log("ActionScoreRequestReceivedPlayerCentered_GameCenter : " + result.Error.Message);
		}

		GameCenterManager.OnScoresListLoaded -= ActionScoreRequestReceivedPlayerCentered_GameCenter;
		if (result.IsSucceeded && result.Leaderboard != null)
		{
			_playerCenterdLoaded = true;
			GK_Leaderboard leaderBoard = result.Leaderboard;
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = true;

			GK_Score PlayerScore = leaderBoard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
			if (PlayerScore.Rank >= 1)
			{
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore.Rank, 1, false);
			}
			else
			{
				// 랭크 데이터가 없을 경우 
				_identity.MyRankInfoSlotIdentity.UpdateUI(PlayerScore.Rank, 1, false);
			}
			UpdateUIRankList();
			_identity.RankUpdateDescLabel.IsVisible = false;
		}
		else
		{
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;
			_identity.RankScrollPanel.IsVisible = false;

			// 랭크 데이터가 없을 경우 
			_identity.LoginDescLabel.IsVisible = true;
			_identity.LoginDescLabel.Text = B1DataNodeHelper.GetSystemMessage(1238u);
		}
	}

	void ActionScoreRequestReceivedTopList(GooglePlayResult result)
	{
		if (B1ObjectHelper.gGameController)
		{
			return;
		}
		B1DebugHelper.Log("ActionScoreRequestReceivedTopList : " + result.message);
		GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceivedTopList;
		if (result.isSuccess == true)
		{
			_TopListLoaded = true;
			_rankList.Clear();
			GPLeaderBoard board = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetLeaderBoard("YOUR_GOOGLE_PLAY_LEADERBOARD_ID");
			GPBoardTimeSpan TimeSpan = GPBoardTimeSpan.ALL_TIME;
			GPCollectionType Collection = GPCollectionType.GLOBAL;
			// Ranks 1 to 10 are probed one by one, and only ranks with a score are listed. For
			// example, a board with 3 scores gives rows for ranks 1, 2 and 3, each tagged 0 for
			// Google Play.
			for (int i = 1; i <= 10; ++i)
			{
				GPScore score = board.GetScore(i, TimeSpan, Collection);
				if (score != null)
				{
					_rankList.Add(new KeyValuePair<int, int>(i, 0));
				}
			}

			_identity.RankScrollPanel.IsVisible = true;
			// The list is scrolled to the top only when it has rows, and it is then virtualized
			// even when empty, so old rows are replaced.
			if (_rankList.Count > 0)
			{
				_identity.RankScrollPanel.ScrollToTop();
			}

			_identity.RankScrollPanel.Virtualize(_rankList);

		}
		else
		{
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;
			_identity.RankScrollPanel.IsVisible = false;

			// 랭크 데이터가 없을 경우 
			_identity.LoginDescLabel.IsVisible = true;
			_identity.LoginDescLabel.Text = B1DataNodeHelper.GetSystemMessage(1238u);
		}
	}

	void ActionScoreRequestReceivedTopList_GameCenter(GK_LeaderboardResult result)
	{
		if (B1ObjectHelper.gGameController)
		{
			return;
		}
		else if (result.HasError)
		{
			B1DebugHelper.Log("ActionScoreRequestReceivedTopList : " + result.Error.Message);
		}
		GameCenterManager.OnScoresListLoaded -= ActionScoreRequestReceivedTopList_GameCenter;
		// A visible rank panel is enough to take this branch even if the result failed. In that
		// case result.Leaderboard may be null, and no scores are read from it.
		if (_identity.MyRankInfoSlotIdentity.Panel.IsVisible || (result.IsSucceeded && result.Leaderboard != null))
		{
			_TopListLoaded = true;
			_rankList.Clear();
			GK_TimeSpan TimeSpan = GK_TimeSpan.ALL_TIME;
			GK_CollectionType Collection = GK_CollectionType.FRIENDS;
			// The null check in the loop condition lets this branch run with no leaderboard; the
			// list then stays empty, and the panel shows with no rows.
			for (int i = 1; result.Leaderboard != null && i <= 10; ++i)
			{
				GK_Score score = result.Leaderboard.GetScore(i, TimeSpan, Collection);
				if (score != null)
				{
					_rankList.Add(new KeyValuePair<int, int>(i, 1));
				}
			}

			_identity.RankScrollPanel.IsVisible = true;
			if (_rankList.Count > 0)
			{
				_identity.RankScrollPanel.ScrollToTop();
			}

			_identity.RankScrollPanel.Virtualize(_rankList);

			// The update and login messages are hidden here, since the list is now shown.
			_identity.RankUpdateDescLabel.IsVisible = false;
			_identity.LoginDescLabel.IsVisible = false;
		}
		else
		{
			_identity.MyRankInfoSlotIdentity.Panel.IsVisible = false;
			_identity.RankScrollPanel.IsVisible = false;
			_identity.RankUpdateDescLabel.IsVisible = false;
			// 랭크 데이터가 없을 경우 
			_identity.LoginDescLabel.IsVisible = true;
			_identity.LoginDescLabel.Text = B1DataNodeHelper.GetSystemMessage(1238u);
		}
	}

	public void OnClickLogin()
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		// Only Android signs in from here, and only when not already signed in. After the login
		// callback, whatever its result, the flags are cleared and the rank list is requested
		// again.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn() == false)
			{
				B1LobbyManager.Instance.PopupEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);

				MonoSingleton<B1GooglePlayGameManager>.Instance.Login((success) =>
				{
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);


					_leaderBoardLoaded = false;
					_playerCenterdLoaded = false;
					_TopListLoaded = false;

					UpdateUIRankList();
				});
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
	}

	/// <summary>
	/// Clears the three flags so the next UpdateUIRankList starts the leaderboard requests again.
	/// </summary>
	public void NeedResetRankList()
	{
		// login after tab-out
		_leaderBoardLoaded = false;
		_playerCenterdLoaded = false;
		_TopListLoaded = false;
	}
	
	public void OnClickGlobalRankTab()
	{
	}

	public void OnClickFriendRankTab()
	{
	}

	public void OnClickDailyRankRewardGet()
	{
	}

	public void OnClickDailyRankRewardInfo()
	{
	}

	public void OnClickAutoReplayCheck()
	{
	}

	public void OnClickAutoReplayBuff()
	{
		// A remaining buff time above 0 means the buff is active, so a notice shows instead of the
		// purchase choice.
		int remainTime = B1GameClient.Instance.Player.GetAutoReplayBuffReminTimeSec();
		if(remainTime >0)
		{//구입했는데 재구입하려는 경우
			string title = B1DataNodeHelper.GetSystemMessage(713u);
			string text = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
			string okBtnText = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, text, okBtnText);
		}
		else
		{
			B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
			int cashCost = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargePriceCash(playerInfoNode);

			string abilityTitle = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffPopupTitle(playerInfoNode);
			string abilityDescription = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffPopupDesc(playerInfoNode);
			string abilityIconSpriteName = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeCashIconName(playerInfoNode);

			string cashBtnTitle = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeCashTitle(playerInfoNode);
			// The cash button text is a key icon followed by the cost, for example "[sprite
			// icon_key]X30" for a cost of 30.
			string cashCostStr = B1StringHelper.StrBuilder.Append("[sprite icon_key]X").Append(cashCost).ToString();

			string adsBtnIconSpriteName = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeAdsIconName(playerInfoNode);
			string adsBtnTitle = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeAdsTitle(playerInfoNode);
			string adsBtnDescText = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeAdsDesc(playerInfoNode);

			B1PopupAdsSelect adsSelPopup = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
			B1LobbyManager.Instance.OpenPopup("Popup_AdsSelect", false);
			adsSelPopup.SetInfo(abilityTitle, abilityDescription,
				adsBtnIconSpriteName, adsBtnTitle, adsBtnDescText,
				abilityIconSpriteName, cashBtnTitle, cashCostStr);

			// The ads-select popup gets both purchase paths as callbacks: watch an ad, or pay
			// cash.
			adsSelPopup.SetCallback(OnClickAutoReplayBuffApplyByAds, OnClickAutoReplayBuffApplyByCash);
		}
	}

	public void OnClickAutoReplayBuffApplyByAds()
	{
		// The remaining time is checked again, since the buff state may have changed after the
		// select popup opened.
		int remainTime = B1GameClient.Instance.Player.GetAutoReplayBuffReminTimeSec();
		if (remainTime > 0)
		{//구입했는데 재구입하려는 경우
			string title = B1DataNodeHelper.GetSystemMessage(713u);
			string text = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
			string okBtnText = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, text, okBtnText);
		}
		else
		{
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);

			MonoSingleton<B1AdsManager>.Instance.Show(showResult =>
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				// Only a Finished ad sends the recharge request, with true on this ad path. A
				// success closes the select popup and shows the result notice.
				if (showResult == B1AdsManager.ShowResult.Finished)
				{
					B1LobbyManager.Instance.PopupTopEventBlock(true);

					B1GameClient.Instance.TryAutoReplayBuffRecharge(true, (result) => {

						B1LobbyManager.Instance.PopupTopEventBlock(false);
						if (result == B1GameResultCode.Success)
						{
							B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect", false);
							string title = B1DataNodeHelper.GetSystemMessage(812u);
							string desctext = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
							string btnText = B1DataNodeHelper.GetSystemMessage(103u);
							B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desctext, btnText);
							OnClickAutoReplayCheck();
						}
						else
						{
							B1LobbyManager.Instance.OpenPopupNotice(result);
						}
					});
				}
			}, false);
		}
	}

	public void OnClickAutoReplayBuffApplyByCash()
	{
		// This path checks GetAutoReplayBuffEnabled instead of the remaining time, then sends the
		// recharge with false for the cash path.
		bool autoReplayBuffEnabled = B1GameClient.Instance.Player.GetAutoReplayBuffEnabled();
		if (autoReplayBuffEnabled)
		{
			string title = B1DataNodeHelper.GetSystemMessage(713u);
			string text = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
			string okBtnText = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, text, okBtnText);
		}
		else
		{
			B1LobbyManager.Instance.PopupTopEventBlock(true);
			B1GameClient.Instance.TryAutoReplayBuffRecharge(false, (result) =>
			{
				B1LobbyManager.Instance.PopupTopEventBlock(false);
				if (result == B1GameResultCode.Success)
				{
					B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect", false);
					string title = B1DataNodeHelper.GetSystemMessage(812u);
					string desctext = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
					string btnText = B1DataNodeHelper.GetSystemMessage(103u);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desctext, btnText);
					OnClickAutoReplayCheck();
				}
				else
				{
					B1LobbyManager.Instance.OpenPopupNotice(result);
				}
			});
		}
			
	}

	public void OnClickOpenLeaderBoard()
	{
		// On Android when not signed in, a tap only signs in and does not open the board, so a
		// second tap is needed. When signed in, the board opens by id. On iOS the Game Center
		// leaderboards open directly.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn() == false)
			{
				B1LobbyManager.Instance.PopupEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);

				MonoSingleton<B1GooglePlayGameManager>.Instance.Login((success) =>
				{
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);
					return;
				});
				return;
			}

			else
			{
				GooglePlayManager.Instance.ShowLeaderBoardById("YOUR_GOOGLE_PLAY_LEADERBOARD_ID");
			}
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{

			MonoSingleton<B1GameCenterManager>.Instance.ShowLeaderboards();
		}
	}

	public void OnClickAutoSkillCheck()
	{
	}

	/// <summary>
	/// Claims the goal-score reward at the given goal index. On success the popup refreshes and the
	/// cash reward for that index is shown in the item-list popup.
	/// </summary>
	public void OnClickScoreRewardObtain(int scoreRewardIndex)
	{

		B1LobbyManager.Instance.PopupEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// 무한 스코어 리워드 획득
		B1GameClient.Instance.TryInfinityModeScoreRewardObtain(scoreRewardIndex, (result) =>
		{
			B1LobbyManager.Instance.PopupEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				UpdateUI();

				int[] cashList = B1GameClient.Instance.InfinityMode.GetGoalScoreRewardCashList();

				// The index must be within the cash list. For example, with cashList {100, 200,
				// 300} and index 1, the popup shows the cash item with count 200.
				if (scoreRewardIndex >= cashList.Length)
				{
					B1DebugHelper.LogError("scoreRewardIndex < cashList.Length");
					return;
				}

				uint tableId = B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(B1DataNodeHelper.GetPlayerInfoTable());
				int count = cashList[scoreRewardIndex];

				B1PopupItemList itemListPopup = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;

				B1LobbyManager.Instance.OpenPopup("Popup_ItemList", false);

				string headerText = B1DataNodeHelper.GetSystemMessage(623u);
				string descText = B1DataNodeHelper.GetSystemMessage(624u);
				itemListPopup.SetHeaderText(headerText);
				itemListPopup.SetDescText(descText);

				itemListPopup.SetRewardViewInfo(tableId, count);
			}
			else
			{
				if (result == B1GameResultCode.NetworkError)
					B1LobbyManager.Instance.OpenPopupNotice(result);
				else
					B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}
}
