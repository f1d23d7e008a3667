/*
 * Runs the lobby's home screen. Enter binds the home panel and redraws it. It then resumes any
 * pending story or tutorial step, reopens the game-mode popup the player came back from, queues
 * the level-up notice and decides whether the rating prompt is owed. The rating prompt is not
 * shown from Enter: Enter sets one or two caching flags, and Update consumes them once no story is
 * playing and, after a level-up, once the notice popup has closed. Tutorial progress is a loop
 * between RecursiveProcessTutorial and RequestTutorialComplete, whose success callback re-enters
 * the former until a step actually has to be played. The remaining handlers open shops, mode
 * popups, platform achievement and leaderboard views, the Facebook invite flow and ad or paid buff
 * recharges, showing loading and blocking input around their asynchronous calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 로비 화면 제어(메인화면)
/// </summary>
public class B1LobbyHome : B1LobbyBase
{
    /// <summary>
    /// Home panel component, looked up once by the first Enter and kept. UpdateUI and most handlers
    /// use it without a null check, so they must run after Enter has set it.
    /// </summary>
    private B1UILobbyHomeIdentity _identity;
    /// <summary>
    /// Set by the first LateUpdate so UpdateUI runs one extra time after Enter. Nothing here resets
    /// it, so later entries rely on Enter and Resume to redraw.
    /// </summary>
    private bool isInitilize;

	/// <summary>
	/// 스토리 모드가 끝나면 하품유도용 팝업을 띄워야하기 때문에
	/// 스토리 모드가 끝났을때 시간이 걸리는 팝업(스토리 완료, 레벨 업 완료 팝업 등)이 먼저 호출된 관계로
	/// 스토리 모드가 끝났을 경우 컨디션을 채워준다.
	/// </summary>
	private bool _cachingRequestHaveFunPopupForStoryEnd = false;
	/// <summary>
	/// 스토리 클리어 후 레벨 업 팝업
	/// </summary>
	private bool _cachingRequestHaveFunPopupForPlayerLevelUpEnd;
	/// <summary>
	/// 하품 유도 리뷰 요청인지
	/// </summary>
	private bool _reviewRequest = false;
	/// <summary>
	/// 하품 유도 피드백 요청인지
	/// </summary>
	private bool _feedbackReqeust = false;
	/// <summary>
	/// Frame time summed by Update. Once it reaches one second it is reset to 0, so the buff
	/// polling runs about once per second.
	/// </summary>
	private float _timeAccumSec = 0.0f;

	/// <summary>
	/// Remaining seconds last seen for each buff, compared by Update so a widget is only redrawn
	/// when its value changes. They start at 0, so a buff with time left is redrawn on the first
	/// poll.
	/// </summary>
	private int _lastAutoSkillBuffRemainTimeSec = 0;
	private int _lastAutoReplayBuffRemainTimeSec = 0;
	private int _lastGoldBuffRemainTimeSec = 0;

	private List<GameObject> rank_all = new List<GameObject>();
	private int currRequestRank = 10;

    public B1LobbyHome(string name) : base(name) { }

    /// <summary>
    /// Called on every entry to the home lobby. The rating-prompt check must run before the
    /// next-stage block, because clearing AdvModeNextStage and AdvModeReplayStage there stops the
    /// mode popup from opening on top of the prompt.
    /// </summary>
    public override void Enter()
	{
		// The panel is fetched only once. Later entries reuse the cached component.
		if (_identity == null)
		{
			_identity = B1ObjectHelper.GetSafeComponent<B1UILobbyHomeIdentity>(B1LobbyManager.Instance.GetPanel("Home"));
		}

		// The cheat button is shown only when the client reports cheats as enabled, and is hidden
		// again otherwise on each entry.
		_identity.CheatButton.gameObject.SetActive(B1GameClient.Instance.IsCheatEnabled());

		// Runs on every entry, not only the first. It comes before UpdateUI, so the attendance
		// notice icon drawn there reads state after this call.
		B1GameClient.Instance.Attendance.Login();

		UpdateUI();
		// Android and the Windows editor get the pad icon; iPhone and the macOS editor get the
		// Game Center icon. Any other platform keeps whatever sprite the button already has.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
		{
			_identity.GPGSButton.SpriteName = "Icon_GPGS_Pad";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
		{
			_identity.GPGSButton.SpriteName = "Icon_GameCenter";
		}

		// UpdateUIIconState, called from UpdateUI just above, makes the button visible. So this
		// collapses the services panel on every entry, and OnClickGPGSPad toggles it open again.
		if (_identity.GPGSButton.IsVisible)
		{
			_identity.GPGSPanel.IsVisible = false;
		}

		// 튜토리얼 스토리
		if (!B1GameClient.Instance.Tutorial.GetAllTutorialCompleted() || !B1GameClient.Instance.Tutorial.GetAllStoryCompleted())
		{
			// 막 게임을 시작해서 튜토리얼을 진행하지 않았다.
			// 하지만 메뉴에서 게임을 불러왔다는건 첫번째 스토리는 패스한것으로 간주한다.
			// 그러므로 첫번째 스토리는 패스한게 체크되었으면 로비에 들어왔을 때 무조건 패스체크를 하도록하여
			// 두번째 스토리부터 진행할 수 있게한다.
			if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(1))
			{
				// Only reached when tutorial 1 is already complete. A fresh player without it gets
				// no automatic story or tutorial from the lobby.
				RecursiveProcessTutorial();
			}
		}

		// 하프 요청을 위한 로직.
		bool hasHaveFunRequestPossibility = false;
		// Recomputed on each entry, so a stale request from an earlier visit does not carry over.
		_cachingRequestHaveFunPopupForStoryEnd = false;
		// Eligible only if the user has not chosen the never-again option and a first clear of the
		// last adventure stage was flagged. That flag is consumed at once, so a single clear
		// triggers at most one check.
		if (B1GameClient.Instance.User.GetUserReviewRequestNeverPopupAccepted() == false && B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview == true)
		{
			// 하품 요청해서 켜질일 없도록 끄고 시작
			B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview = false;

			// A user who has already accepted either the review or the feedback request is never
			// prompted again by this path.
			if (B1GameClient.Instance.User.GetUserReviewRequestFeedbackAccepted() == false && B1GameClient.Instance.User.GetUserReviewRequestAccepeted() == false)
			{
				// 어드벤쳐 모드에서 스테이지를 끈 경우
				bool checkAdv1 = (B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex == 0 && B1GlobalStaticValue.AdvModeLastPlayAreaIndex == 0 && B1GlobalStaticValue.AdvModeLastPlayStageIndex == 14);
				// The three checks differ only in area index 0, 1 or 2; each needs difficulty 0
				// and stage index 14. For example, area 1 stage 14 at difficulty 0 qualifies,
				// while area 3 or difficulty 1 does not.
				bool checkAdv2 = (B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex == 0 && B1GlobalStaticValue.AdvModeLastPlayAreaIndex == 1 && B1GlobalStaticValue.AdvModeLastPlayStageIndex == 14);
				bool checkAdv3 = (B1GlobalStaticValue.AdvModeLastPlayDifficultyIndex == 0 && B1GlobalStaticValue.AdvModeLastPlayAreaIndex == 2 && B1GlobalStaticValue.AdvModeLastPlayStageIndex == 14);

				if (checkAdv1 || checkAdv2 || checkAdv3)
				{
					hasHaveFunRequestPossibility = true;

					// A story started by RecursiveProcessTutorial earlier in this Enter is still
					// playing. The prompt is deferred until Update sees the story end.
					if (B1TutorialHelper._storyPlaying == true)
					{
						_cachingRequestHaveFunPopupForStoryEnd = true;
					}

					// Clearing both flags makes the mode-popup block below skip, so the
					// stage-select popup does not open while the prompt is pending.
					B1GlobalStaticValue.AdvModeNextStage = false;
					B1GlobalStaticValue.AdvModeReplayStage = false;
				}
			}
		}


		// 다음 스테이지 이벤트를 발생시킨 경우 3스텝 팝업을 띄워준다.
		if (B1GlobalStaticValue.AdvModeNextStage || B1GlobalStaticValue.AdvModeReplayStage)
		{
			// The popup is chosen by the mode that started the last game. Any other mode opens
			// nothing, but the flags are still cleared afterwards.
			if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
			{
				// The tiny delay moves the popup opening into a coroutine, so it happens after
				// Enter has returned rather than inside it.
				B1LobbyManager.Instance.StartCoroutine(DelayOpenPopup(0.0001f, "Popup_AdventureModeStageSelect"));
			}
			else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
			{
				B1LobbyManager.Instance.StartCoroutine(DelayOpenPopup(0.0001f, "Popup_InfinityMode"));
			}
			else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
			{
				B1LobbyManager.Instance.StartCoroutine(DelayOpenPopup(0.0001f, "Popup_ConquestMode"));
			}
			else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY)
			{
				B1LobbyManager.Instance.StartCoroutine(DelayOpenPopup(0.0001f, "Popup_DailyMode"));
			}

			B1GlobalStaticValue.AdvModeNextStage = false;
			B1GlobalStaticValue.AdvModeReplayStage = false;
		}

		// 레벨업을 체크한다. (튜토리얼 관계없이 출력)
		if (B1GameClient.Instance.Player.GetPlayerLevelChanged())
		{
			B1GameClient.Instance.Player.SetPlayerLevelChanged(false);
			// The notice opens 0.1 s later, but the popup object is fetched and given its level-up
			// text now, so the text is set before the coroutine shows it.
			B1LobbyManager.Instance.StartCoroutine(DelayOpenPopup(0.1f, "Popup_Notice"));
			B1PopupNotice popupnotice = B1LobbyManager.Instance.GetPopup("Popup_Notice") as B1PopupNotice;
			popupnotice.SetPlayerLevelUpDesc();

			if (hasHaveFunRequestPossibility)
			{
				// Tells Update to wait until the level-up notice is no longer the current popup
				// before starting the prompt.
				_cachingRequestHaveFunPopupForPlayerLevelUpEnd = true;
			}
		}

		// When the prompt is owed, the story flag always ends up true. It was either set above
		// because a story is playing, or it is set here. For example, eligible with no story sets
		// it here; eligible during a story already set it.
		if (hasHaveFunRequestPossibility && !_cachingRequestHaveFunPopupForStoryEnd)
		{
			// 여기로 들어 왔다면, 스토리를 클리어한게 아니라는 뜻이다.
			// 다시 원래대로 돌려놓는다.
			_cachingRequestHaveFunPopupForStoryEnd = true;
		}
	 
		// 넉넉하게 들어갈 구석은 다 넣어주자
		if (B1UIAPManager.Instance.InitializeTryCount == 0)
		{
			// Purchasing is initialized only if no attempt has been counted yet. The coroutine
			// checks again after its delay.
			B1LobbyManager.Instance.StartCoroutine(InitializePurchase());
		}
	}

	/// <summary>
	/// Waits 0.3 s and rereads the try count, so an attempt counted during the wait is not started
	/// a second time.
	/// </summary>
	public IEnumerator InitializePurchase()
	{
		yield return new WaitForSeconds(0.3f);

		if (B1UIAPManager.Instance.InitializeTryCount == 0)
		{
			B1UIAPManager.Instance.Initialize();
		}
	}

	/// <summary>
	/// First step of the rating prompt: a two-button popup. OK leads to the store review request
	/// and Cancel leads to the feedback request. All texts come from system message ids.
	/// </summary>
	public void StartRequestHaveFunPopup()
	{
		string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
		string Desc = B1DataNodeHelper.GetSystemMessage(3984);

		string OkDesc = B1DataNodeHelper.GetSystemMessage(3985);
		string CancelDesc = B1DataNodeHelper.GetSystemMessage(3986);

		// 마켓 o, 버그리포트 x
		// 마켓 x, 버그리포트 o
		B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(TitleDesc, Desc, OkDesc, CancelDesc, CallbackRequestFunOK, CallbackRequestFunCancel);
	}
	/// <summary>
	/// The OK answer on the first popup moves on to the store review popup.
	/// </summary>
	public void CallbackRequestFunOK()
	{
		_reviewRequest = true;

		StartRequestReview();
	}
	/// <summary>
	/// The second popup opens through DelayOpenPopupOKAndCancel, so it appears 0.1 s after the
	/// first has handled its button. This coroutine runs on the game client object rather than the
	/// lobby manager, so it does not depend on the lobby manager object staying active.
	/// </summary>
	public void StartRequestReview()
	{
		string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
		string Desc = B1DataNodeHelper.GetSystemMessage(3987);
		string OkDesc = B1DataNodeHelper.GetSystemMessage(3988);
		string CancelDesc = B1DataNodeHelper.GetSystemMessage(3989);

		// galaxys7 edge 1에서 OnWillRenderObject() 호출시
		// dfPopupGUIManager의 HudCamera가 null이 된다.
		// 근본적으로 원인을 찾은 뒤 근본적인 방식으로 해결해 줘야 하지만 몇시간째 붙잡고 있기 때문에
		// 타협안을 선택하였다.
		B1GameClient.Instance.StartCoroutine(DelayOpenPopupOKAndCancel(
			TitleDesc,
			Desc,
			OkDesc,
			CancelDesc,
			CallbackReviewRequestAcceptOK,
			CallbackReviewRequestAcceptCancel));
	}
	/// <summary>
	/// Acceptance is stored and saved before the store is opened, so Enter's eligibility check
	/// skips the prompt from then on. The store link depends on the paid-version flag and the
	/// platform; other platforms only save.
	/// </summary>
	public void CallbackReviewRequestAcceptOK()
	{
		// 마켓에게 리뷰를 날려야 한다.
		B1GameClient.Instance.User.SetUserReviewRequestAccepeted(true);
		// Saving here persists the acceptance even if opening the store sends the app to the
		// background.
		B1GameClient.Instance.Save();

		if (B1GameDebugOption.IsPaidVersion)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				Application.OpenURL("market://details?id=YOUR_PAID_PACKAGE_ID");
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
			}
		}
		else
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
			}
		}
	}
	/// <summary>
	/// Declining stores nothing, so a later qualifying stage clear can prompt again.
	/// </summary>
	public void CallbackReviewRequestAcceptCancel()
	{
	}
	/// <summary>
	/// The Cancel answer on the first popup routes to the feedback popup instead of the review.
	/// </summary>
	public void CallbackRequestFunCancel()
	{
		_feedbackReqeust = true;

		StartRequestFeedback();
	}
	/// <summary>
	/// Same layout as StartRequestReview, with feedback texts. This one is started on the lobby
	/// manager.
	/// </summary>
	public void StartRequestFeedback()
	{
		string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
		string Desc = B1DataNodeHelper.GetSystemMessage(3990);
		string OkDesc = B1DataNodeHelper.GetSystemMessage(3991);
		string CancelDesc = B1DataNodeHelper.GetSystemMessage(3992);

		// galaxys7 edge 1에서 OnWillRenderObject() 호출시
		// dfPopupGUIManager의 HudCamera가 null이 된다.
		// 근본적으로 원인을 찾은 뒤 근본적인 방식으로 해결해 줘야 하지만 몇시간째 붙잡고 있기 때문에
		// 타협안을 선택하였다.

		B1LobbyManager.Instance.StartCoroutine(DelayOpenPopupOKAndCancel(
			TitleDesc,
			Desc,
			OkDesc,
			CancelDesc,
			CallbackReviewRequestFeedbackOK,
			CallbackReviewRequestFeedbackCancel));
	}
	/// <summary>
	/// Saves feedback acceptance before opening the bug-report mail. After that, Enter's check
	/// skips the rating prompt for good.
	/// </summary>
	public void CallbackReviewRequestFeedbackOK()
	{
		// 버그리포트에게 불타는 메일을 날려야 한다.
		B1GameClient.Instance.User.SetUserReviewRequestFeedbackAccepted(true);
		B1GameClient.Instance.Save();

		B1CSManager.Instance.EmailUsForBugReport();
	}
	/// <summary>
	/// Declining feedback stores nothing, just like declining the review.
	/// </summary>
	public void CallbackReviewRequestFeedbackCancel()
	{
	}

    /// <summary>
    /// 튜토리얼 : 스토리
    /// </summary>
    public void RecursiveProcessTutorial()
    {
        // If the next story's condition holds, the next story is played, and its end callback
        // recurses so the following story or tutorial step is picked up. Otherwise tutorials 2
        // through 7 and then 9 are checked in that order, and only the first incomplete one is
        // handled. Each step counts as done when the player's data already shows its result. In
        // that case the step is reported through RequestTutorialComplete, which recurses on
        // success; otherwise the step's start coroutine runs.
        if (B1GameClient.Instance.Tutorial.NextStoryCondition())
        {
            // 이미 튜토리얼을 진행했다면 끝낸다.
            if (B1GameClient.Instance.PassStory())
                return;

            // 로비 튜토리얼 패널 초기화
            B1TutorialHelper.InitLobbyTutorialPopupPanel();

            // Id of the story to play next, as reported by the tutorial state.
            uint nextTutorialStoryTableID = B1GameClient.Instance.Tutorial.GetNextStoryId();

            B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessStory(nextTutorialStoryTableID, () =>
            {
                RecursiveProcessTutorial();
            }));

            // Clears the next-stage flags so the mode popup in Enter, which runs after this call,
            // does not open over the story.
            B1GlobalStaticValue.AdvModeNextStage = false;
            B1GlobalStaticValue.AdvModeReplayStage = false;

            // The story callback continues the chain, so nothing more is done here.
            return;
        }
        else// 아니면 튜토리얼을 실행해라
        {
            // 이미 튜토리얼을 진행했다면 끝낸다.
            if (B1GameClient.Instance.PassTutorial())
                return;

            // 단계 체크를 하여 튜토리얼을 진행시킨다
            uint nextTutorialTableID = 1;
            // Tutorial 2 counts as done once stage (0,0,0) is cleared. The id is then stored in
            // CachingTutorialTableId for RequestTutorialComplete to send.
            if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(2) == false)
            {
                if (B1GameClient.Instance.AdventureMode.GetStageClear(0, 0, 0))
                {
                    // 이미 진행되었기 때문에 넘긴다.
                    B1GameClient.Instance.Tutorial.CachingTutorialTableId = 2;
                    this.RequestTutorialComplete();
                }
                else
                {
                    // 로비 튜토리얼 패널 초기화
                    B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID2_Step1_Start());
                }
            }
            else if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(3) == false)
            {
                int friendCharOffset = 2;
                int teamCharOffset = 1;
                // Team slot 1 holding a character means tutorial 3 is done; uint.MaxValue in a
                // slot marks it as empty.
                if (B1GameClient.Instance.Player.GetTeamCharacterTableId(teamCharOffset) != uint.MaxValue)
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 3;
                    this.RequestTutorialComplete();
                }
                else
                {
					// 로비 튜토리얼 패널 초기화
					B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID3_Step1_Start());
                }
            }
            else if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(4) == false)
            {
                // Tutorial 4 counts as done once stage (0,0,1) is cleared.
                if (B1GameClient.Instance.AdventureMode.GetStageClear(0, 0, 1))
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 4;
                    this.RequestTutorialComplete();
                }
                else
                {
					// 로비 튜토리얼 패널 초기화
					B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID4_Step1_Start());
                }
            }
            else if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(5) == false)
            {
                int friendCharOffset = 4;
                int teamCharOffset = 2;
                // Tutorial 5 counts as done once team slot 2 holds a character.
                if (B1GameClient.Instance.Player.GetTeamCharacterTableId(teamCharOffset) != uint.MaxValue)
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 5;
                    this.RequestTutorialComplete();
                }
                else
                {
					// 로비 튜토리얼 패널 초기화
					B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID5_Step1_Start());
                }
            }
            else if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(6) == false)
            {
                // Tutorial 6 counts as done once stage (0,0,2) is cleared.
                if (B1GameClient.Instance.AdventureMode.GetStageClear(0, 0, 2))
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 6;
                    this.RequestTutorialComplete();
                }
                else
                {
					// 로비 튜토리얼 패널 초기화
					B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID6_Step1_Start());
                }
            }
            else if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(7) == false)
            {
                uint gachaTableID = 1;
                // Tutorial 7 counts as done if gacha table 1 has been tried at least once. A count
                // of 0 starts the tutorial.
                int tryCount = B1GameClient.Instance.Gacha.GetGachaTryCount(gachaTableID);
                if (tryCount > 0)
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 7;
                    this.RequestTutorialComplete();
                }
                else
                {
					// 로비 튜토리얼 패널 초기화
					B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID7_Step1_Start());
                }
            }
            else if (B1GameClient.Instance.Tutorial.GetTutorialCompleted(9) == false)
            {
                // Tutorial 9 is about the left partner in slot 1 and a grade-3 bow. It is skipped
                // as done in three cases: the slot holds no character or one with another table
                // id, a grade-3 bow is already equipped, or no grade-3 bow is in the inventory.
                int teamOffset = 1; // 왼쪽 동료. (0 == 캐릭터, 1, 2가 동료이다.)
                int sellectBowCharTableId = 2; // 리처드는 무조건 활을 장비하고 있다.

                B1CharacterData leftPartner = B1GameClient.Instance.Player.GetTeamCharacter(teamOffset);
                // A missing or different left partner makes the step impossible to teach, so it is
                // reported complete and the method returns.
                if (leftPartner == null || leftPartner.GetTableId() != sellectBowCharTableId)
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 9;
					this.RequestTutorialComplete();

					return;
                }

                // Scans the partner's equipped items. The first weapon with grade 3 and kind Bow
                // ends the step as complete.
                int bowNode = leftPartner.GetEquippedItemCount();
                for (int i = 0; i < bowNode; ++i)
                {
                    B1ItemData itemData = leftPartner.GetEquippedItem(i);
                    int itemGrade = itemData.GetGrade();
                    B1Enums.ItemTypeID itemType = (B1Enums.ItemTypeID)itemData.GetItemType();

                    if (itemGrade == 3
                        && itemType == B1Enums.ItemTypeID.Weapon)
                    {
						B1Enums.WeaponKindID itemWeaponKind = (B1Enums.WeaponKindID)itemData.GetItemKind();
						if (itemWeaponKind == B1Enums.WeaponKindID.Bow)
						{
							// 이미 진행되었기 때문에 넘긴다.
							B1GameClient.Instance.Tutorial.CachingTutorialTableId = 9;
							this.RequestTutorialComplete();

							return;
						}
                    }
                }

                // 여기 들어왔다면 장비중인 아이템에는 중급 활이 없다. 인벤토리 아이템들도 찾아보자
                bool isAllEquipMidiumBow = true;
                // Scans the inventory for the same kind of bow. The flag stays true only if none
                // is found, and true also means report complete. For example, a grade-3 bow in the
                // inventory sets it false, and the tutorial runs to have it equipped.
                int itemNode = B1GameClient.Instance.ItemInven.GetItemCount();
                for (int i = 0; i < itemNode; ++i)
                {
                    B1ItemData itemData = B1GameClient.Instance.ItemInven.GetItem(i);
                    int itemGrade = itemData.GetGrade();
                    B1Enums.ItemTypeID itemType = (B1Enums.ItemTypeID)itemData.GetItemType();

                    if (itemGrade == 3
                        && itemType == B1Enums.ItemTypeID.Weapon)
                    {
						B1Enums.WeaponKindID itemWeaponKind = (B1Enums.WeaponKindID)itemData.GetItemKind();
						if (itemWeaponKind == B1Enums.WeaponKindID.Bow)
						{
							isAllEquipMidiumBow = false;

							break;
						}
                    }
                }

                if (isAllEquipMidiumBow)
                {
					// 이미 진행되었기 때문에 넘긴다.
					B1GameClient.Instance.Tutorial.CachingTutorialTableId = 9;
                    this.RequestTutorialComplete();
                }
                else
                {
					// 로비 튜토리얼 패널 초기화
					B1TutorialHelper.InitLobbyTutorialPopupPanel();
                    // Reached only when an unequipped grade-3 bow exists in the inventory.
                    B1LobbyManager.Instance.StartCoroutine(B1TutorialHelper.ProcessTutorialID9_Step1_Start());
                }
            }
        }
    }

    /// <summary>
    /// Shows loading and blocks lobby and popup input while the server records
    /// CachingTutorialTableId, then unblocks in the callback. On success the chain moves on to the
    /// next step. On any failure a notice opens with this method as its callback, so the same id
    /// can be sent again.
    /// </summary>
    public void RequestTutorialComplete()
    {
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.EventBlock(true);
        B1LobbyManager.Instance.PopupEventBlock(true);

        B1GameClient.Instance.TryTutorialComplete(B1GameClient.Instance.Tutorial.CachingTutorialTableId,
            (B1GameResultCode result) =>
            {
                B1LobbyManager.Instance.LoadingActive(false);
                B1LobbyManager.Instance.EventBlock(false);
                B1LobbyManager.Instance.PopupEventBlock(false);

                if (result == B1GameResultCode.Success)
                {
                    RecursiveProcessTutorial();
                }
                else
                {
                    if (result == B1GameResultCode.NetworkError)
                    {
                        B1LobbyManager.Instance.OpenPopupNotice(result, RequestTutorialComplete, null);
                    }
                    else
                    {
                        B1LobbyManager.Instance.OpenPopupNotice(result, RequestTutorialComplete, null);
                    }
                }
            });
    }

    /// <summary>
    /// Leaving the home lobby puts the lobby characters back in their default positions.
    /// </summary>
    public override void Leave() 
	{
		B1LobbyManager.Instance.ResetOwnCharacterPosition();
	}
    public override void Pause(bool invisible = false) { }
    /// <summary>
    /// Pause does nothing; Resume redraws everything, since buffs, level or party may have changed
    /// meanwhile.
    /// </summary>
    public override void Resume() { UpdateUI(); }

    /// <summary>
    /// Redraws the text widgets and then the three party slots. Each slot's hero is placed at 50%
    /// across and 80% down its position control.
    /// </summary>
    public override void UpdateUI()
    {
        //---------------------------------------------------------------------------------------------
        // 기본적인 캐릭터 능력치
        //

		UpdateUIPlayerInfo();
		UpdateUIPlayerStat();
		UpdateUIIconState();
        UpdateUIEventNotice();
        UpdateUIGameMode();
		UpdateUIAutoSkillBuff();
		UpdateUIAutoReplayBuff();
		UpdateUIGoldBuff();

		// PartnerLeader
		Vector3 position = _identity.TeamPositionPartnerLeader.GetManager().GUIToWorldPoint(_identity.TeamPositionPartnerLeader, 0.5f, 0.8f);
		// Places the leader's model and name label. This runs even when the leader id is invalid,
		// and the grade badge below depends only on the id check.
		B1LobbyUIHelper.SetHeroPosition(position, _identity.TeamPositionPartnerLeader, _identity.LeaderNameLabel, B1LobbyHelper.LeaderID, "GUIOverlap", "Walk");
        // Level Frame, Grade Frame, Color Frame, Icon, Level

		B1CharacterData chardata = null;
        // An id counts as valid only if it is neither uint.MaxValue nor 0. Otherwise the grade
        // badge is hidden.
        if (B1LobbyHelper.LeaderID != uint.MaxValue && B1LobbyHelper.LeaderID > 0)
        {
            // The character data is used right away, so a valid id must exist in the character
            // inventory.
            chardata = B1GameClient.Instance.CharInven.GetCharacter(B1LobbyHelper.LeaderID);

			_identity.LeaderGrade.SpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName2(chardata.GetGrade());
			_identity.LeaderGrade.IsVisible = true;
        }
        else
        {
            _identity.LeaderGrade.IsVisible = false;
        }

		// PartnerSecond
		position = _identity.TeamPositionPartnerLeft.GetManager().GUIToWorldPoint(_identity.TeamPositionPartnerLeft, 0.5f, 0.8f);
		// Same placement for the second party member, using the left slot.
		B1LobbyUIHelper.SetHeroPosition(position, _identity.TeamPositionPartnerLeft, _identity.SecondNameLabel, B1LobbyHelper.SecondaryID, "GUIOverlap", "Walk");
        if (B1LobbyHelper.SecondaryID != uint.MaxValue && B1LobbyHelper.SecondaryID > 0)
        {
            chardata = B1GameClient.Instance.CharInven.GetCharacter(B1LobbyHelper.SecondaryID);

			_identity.SecondGrade.SpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName2(chardata.GetGrade());
			_identity.SecondGrade.IsVisible = true;
        }
        else
        {
            _identity.SecondGrade.IsVisible = false;
        }

		// PartnerThird
		position = _identity.TeamPositionPartnerRight.GetManager().GUIToWorldPoint(_identity.TeamPositionPartnerRight, 0.5f, 0.8f);
		// Same placement for the third party member, using the right slot.
		B1LobbyUIHelper.SetHeroPosition(position, _identity.TeamPositionPartnerRight, _identity.ThirdNameLabel, B1LobbyHelper.ThirdID, "GUIOverlap", "Walk");
        if (B1LobbyHelper.ThirdID != uint.MaxValue && B1LobbyHelper.ThirdID > 0)
        {
            chardata = B1GameClient.Instance.CharInven.GetCharacter(B1LobbyHelper.ThirdID);

			_identity.ThirdGrade.SpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName2(chardata.GetGrade());
			_identity.ThirdGrade.IsVisible = true;
        }
        else
        {
            _identity.ThirdGrade.IsVisible = false;
        }
    }

	public void UpdateUIAutoSkillBuff()
	{
	}

	public void UpdateUIAutoReplayBuff()
	{
		// With time remaining, the panel shows the title and the remaining time in hours and
		// minutes on a second line. At 0 or below, the panel is hidden.
		int remainTimeSec = B1GameClient.Instance.Player.GetAutoReplayBuffReminTimeSec();
		if (remainTimeSec > 0)
		{
			string TitleDesc = B1DataNodeHelper.GetSystemMessage(1203);
			_identity.AutoReplayBuffPanel.IsVisible = true;
			_identity.AutoReplayBuffFocus.IsVisible = true;
			_identity.AutoReplayBuffDescLabel.Text = B1StringHelper.StrBuilder.Append(TitleDesc).Append("\n").Append(B1GlobalHelper.SecondsToRemainTimeStringHrAndMinOnly(remainTimeSec)).ToString();
		}
		else
		{
			_identity.AutoReplayBuffPanel.IsVisible = false;
		}
	}

	public void UpdateUIGoldBuff()
	{
		// Same layout as the auto-replay buff, using the gold buff's remaining time and its own
		// title message.
		int remainTimeSec = B1GameClient.Instance.Player.GetGoldBuffReminTimeSec();
		if (remainTimeSec > 0)
		{
			string TitleDesc = B1DataNodeHelper.GetSystemMessage(1409);
			_identity.GoldBuffPanel.IsVisible = true;
			_identity.GoldBuffFocus.IsVisible = true;
			_identity.GoldBuffDescLabel.Text = B1StringHelper.StrBuilder.Append(TitleDesc).Append("\n").Append(B1GlobalHelper.SecondsToRemainTimeStringHrAndMinOnly(remainTimeSec)).ToString();
		}
		else
		{
			_identity.GoldBuffPanel.IsVisible = false;
		}
	}

	/// <summary>
	/// For each of the infinity, conquest and daily modes, the player's level is compared with the
	/// mode's open level. When it is lower, the lock panel shows the shared unlock message
	/// formatted with that level. For example, level 8 against an open level of 10 shows the
	/// message filled with "10"; level 10 hides the panel.
	/// </summary>
	public void UpdateUIGameMode()
	{
		// UpdateUIGameMode에서 가장 중요한건 조건에 게이지가 만족되지 않을때,
		// 어떤 조건에 only라벨이 만족되지 않는지 정보를 제공하는게 중요하다.
		int playerLevel = B1GameClient.Instance.Player.GetLevel();

		// Infinity Test
		int openPlayerLevel = B1GameClient.Instance.Player.GetInfinityModeOpenPlayerLevel();

		// 조건에 만족한 상태이다.
		if (playerLevel >= openPlayerLevel)
		{
			_identity.InfinityModeOpenPanel.IsVisible = false;
		}
		else
		{
			// 해금 메세지를 불러온다.
			uint messageTableId = B1GameClient.Instance.Player.GetGameModeOpenDescLinkId();
			string msg = B1DataNodeHelper.GetSystemMessage(messageTableId);

			_identity.InfinityModeOpenPanel.IsVisible = true;
			_identity.InfinityModeOpenLabel.Text = B1GlobalHelper.HandleFormat(msg, openPlayerLevel.ToString());
		}

		// The infinity-mode notice state is marked for refresh before it is read, so the icon
		// reflects the current state.
		B1GameClient.Instance.InfinityMode.SetNeedUpdateNotice(true);
		_identity.InfinityModeNoticeIcon.IsVisible = B1GameClient.Instance.InfinityMode.HasAnyNotice();

		// Conquest Test
		openPlayerLevel = B1GameClient.Instance.Player.GetConquestModeOpenPlayerLevel();

		// 조건에 만족한 상태이다.
		if (playerLevel >= openPlayerLevel)
		{
			_identity.ConquestModeOpenPanel.IsVisible = false;
		}
		else
		{
			// 해금 메세지를 불러온다.
			uint messageTableId = B1GameClient.Instance.Player.GetGameModeOpenDescLinkId();
			string msg = B1DataNodeHelper.GetSystemMessage(messageTableId);

			_identity.ConquestModeOpenPanel.IsVisible = true;
			_identity.ConquestModeOpenLabel.Text = B1GlobalHelper.HandleFormat(msg, openPlayerLevel.ToString());
		}

		// Daliy Test
		openPlayerLevel = B1GameClient.Instance.Player.GetDailyModeOpenPlayerLevel();

		// 조건에 만족한 상태이다.
		if (playerLevel >= openPlayerLevel)
		{
			_identity.DailyModeOpenPanel.IsVisible = false;
		}
		else
		{
			// 해금 메세지를 불러온다.
			uint messageTableId = B1GameClient.Instance.Player.GetGameModeOpenDescLinkId();
			string msg = B1DataNodeHelper.GetSystemMessage(messageTableId);

			_identity.DailyModeOpenPanel.IsVisible = true;
			_identity.DailyModeOpenLabel.Text = B1GlobalHelper.HandleFormat(msg, openPlayerLevel.ToString());
		}
	}

	/// <summary>
	/// At max level the bar is full and the label reads MAX. Otherwise the bar is exp/needExp, for
	/// example 30 of 120 gives 0.25 and "30/120". This relies on needExp being positive below max
	/// level.
	/// </summary>
	public void UpdateUIPlayerInfo()
	{
		int level = B1GameClient.Instance.Player.GetLevel();
		bool levelMax = (level == B1GameClient.Instance.Player.GetMaxLevel());
		int exp = B1GameClient.Instance.Player.GetExp();
		int needExp = B1GameClient.Instance.Player.GetNeedExp();

		string lvMessage = B1DataNodeHelper.GetSystemMessage(1175);
		B1GlobalHelper.SetText(_identity.PlayerLevelLabel, B1StringHelper.StrBuilder.Append(lvMessage).Append(level).ToString(), true);
		if (levelMax)
		{
			_identity.PlayerLevelProgressBar.Value = 1;
			_identity.PlayerLevelExpLabel.Text = "MAX";
		}
		else
		{
			_identity.PlayerLevelProgressBar.Value = (float)exp / (float)needExp;
			_identity.PlayerLevelExpLabel.Text = B1StringHelper.StrBuilder.Append(exp).Append("/").Append(needExp).ToString();
		}
	}


	/// <summary>
	/// The services button is forced visible whenever the icons are redrawn.
	/// </summary>
	public void UpdateUIIconState()
	{
		if (_identity == null)
		{
			return;
		}

		// 라이브에 적용
		_identity.GPGSButton.IsVisible = true;
	}

	public void UpdateUIPlayerStat()
	{
		if (_identity == null)
		{
			return;
		}
	}

	/// <summary>
	/// Zero needed or zero current exp shows an empty bar and "0%". Otherwise the ratio is scaled
	/// by 10000 for the ratio string; for example, 45 of 200 gives 0.225, which is passed as 2250
	/// with 2 as the second argument.
	/// </summary>
	private void SetExp(dfControl progress, dfControl expLabel, uint needExp, int exp)
	{
		if (needExp == 0 || exp == 0)
		{
			(progress as dfProgressBar).Value = 0.0f;
			B1GlobalHelper.SetText(expLabel, "0%", true);
		}
		else
		{
			float ratio = 1.0f * exp / needExp;

			(progress as dfProgressBar).Value = ratio;
			B1GlobalHelper.SetText(expLabel, B1StringHelper.CriticalRatioString((int)(ratio * 10000.0f), 2), true);
		}
	}
    /// <summary>
    /// Two jobs run each frame. The deferred rating prompt starts once no story is playing. The
    /// buff timers are also polled about once per second, and only a buff whose remaining seconds
    /// changed is redrawn.
    /// </summary>
    public override void Update()
	{
		if( 
			_cachingRequestHaveFunPopupForStoryEnd == true || 
			_cachingRequestHaveFunPopupForPlayerLevelUpEnd == true)
		{
			if (B1TutorialHelper._storyPlaying == false)
			{
				// After a level-up the prompt also waits until the level-up notice is no longer
				// the current popup. Both flags are cleared before the call, so the prompt opens
				// only once.
				if (_cachingRequestHaveFunPopupForPlayerLevelUpEnd == true)
				{
					// 레벨 + 스토리보다 레벨이 더 느리게 처리되기 때문에 3가지 조건을 체크해야 한다.
					if(B1LobbyManager.Instance.CurrentPopupName != "Popup_Notice")
					{
						_cachingRequestHaveFunPopupForStoryEnd = false;
						_cachingRequestHaveFunPopupForPlayerLevelUpEnd = false;

						StartRequestHaveFunPopup();
					}
				}
				else
				{
					_cachingRequestHaveFunPopupForStoryEnd = false;
					_cachingRequestHaveFunPopupForPlayerLevelUpEnd = false;

					StartRequestHaveFunPopup();
				}
			}
		}

		// Cached 체크
		_timeAccumSec += Time.deltaTime;

		// Once the sum reaches one second it resets to 0 and drops any excess. For example, 1.02 s
		// becomes 0, not 0.02.
		if (_timeAccumSec >= 1.0f)
		{
			_timeAccumSec = 0;

			// Every buff is compared with its own cached value, so an unchanged timer is skipped.
			int value = B1GameClient.Instance.Player.GetAutoSkillBuffReminTimeSec();
			if (_lastAutoSkillBuffRemainTimeSec != value)
			{
				_lastAutoSkillBuffRemainTimeSec = value;

				UpdateUIAutoSkillBuff();
			}

			value = B1GameClient.Instance.Player.GetAutoReplayBuffReminTimeSec();
			if (_lastAutoReplayBuffRemainTimeSec != value)
			{
				_lastAutoReplayBuffRemainTimeSec = value;

				UpdateUIAutoReplayBuff();
			}

			value = B1GameClient.Instance.Player.GetGoldBuffReminTimeSec();
			if (_lastGoldBuffRemainTimeSec != value)
			{
				_lastGoldBuffRemainTimeSec = value;

				UpdateUIGoldBuff();
			}
		}
	}

	/// <summary>
	/// The first LateUpdate redraws the UI once more, after Enter and the frame's Update calls.
	/// </summary>
	public override void LateUpdate()
	{
		if (isInitilize)
		{
			return;
		}

		isInitilize = true;

		UpdateUI();
	}

	public void OnChangedRankScroll()
	{
	}

	/// <summary>
	/// Waits 0.1 s and then opens a two-button notice with the given texts and callbacks. Both
	/// callbacks are optional.
	/// </summary>
	public IEnumerator DelayOpenPopupOKAndCancel(
		string title,
		string desc,
		string okBtn,
		string cancelBtn,
		B1UIPopupNoticeIdentity.CallbackOk okCallback = null,
		B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
	{
		yield return new WaitForSeconds(0.1f);
		B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, desc, okBtn, cancelBtn, okCallback, cancelCallback);
	}

	/// <summary>
	/// Waits the given delay and then opens the popup by key, passing false as the second argument.
	/// </summary>
	public IEnumerator DelayOpenPopup(float delay, string popupKey)
	{
		yield return new WaitForSeconds(delay);
		B1LobbyManager.Instance.OpenPopup(popupKey, false);
	}

	// 연결되어있는 이벤트
	public void OnClickGPGSPad()
	{
		// Returns quietly if Enter has not yet bound the panel. Otherwise the services panel is
		// toggled.
		if (_identity == null)
		{
			return;
		}

		_identity.GPGSPanel.IsVisible = !_identity.GPGSPanel.IsVisible;
	}

	public void OnClickGoogleAchievements()
	{
		if (_identity == null)
		{
			return;
		}

		// On iPhone the not-logged-in notice opens, and then Game Center achievements are
		// requested either way.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (B1GameCenterManager.Instance.IsLoggedIn() == false)
			{
				B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.System_CloudSaveAndLoadNeedLogin, null, null);
			}

			B1GameCenterManager.Instance.ShowAchievements();
			return;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			// On Android without a login, input is blocked while logging in. The callback ignores
			// its result, refreshes the infinity rank list and unblocks. Achievements are not
			// opened after logging in, so the user taps again. Other platforms do nothing.
			if (B1GooglePlayGameManager.Instance.IsLoggedIn() == false)
			{
				B1LobbyManager.Instance.PopupEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				B1GooglePlayGameManager.Instance.Login(
					(GooglePlayConnectionResult success) =>
					{
						// A login can change the player's ranking identity, so the infinity popup
						// is told to rebuild its rank list.
						B1PopupInfinityMode infinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
						infinityMode.NeedResetRankList();

						B1LobbyManager.Instance.PopupEventBlock(false);
						B1LobbyManager.Instance.LoadingActive(false);
					});
				return;
			}

			B1GooglePlayGameManager.Instance.ShowAchievements();
		}
	}

	public void OnClickLeaderBoard()
	{
		// On iPhone, leaderboards open straight away without a login check.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			B1GameCenterManager.Instance.ShowLeaderboards();
			return;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			// Same Android login flow as for achievements, but without the rank list refresh. The
			// leaderboard shows only on a tap made while logged in.
			if (B1GooglePlayGameManager.Instance.IsLoggedIn() == false)
			{
				B1LobbyManager.Instance.PopupEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				B1GooglePlayGameManager.Instance.Login(
					(GooglePlayConnectionResult success) =>
					{
						B1LobbyManager.Instance.PopupEventBlock(false);
						B1LobbyManager.Instance.LoadingActive(false);
					});
				return;
			}

			GooglePlayManager.Instance.ShowLeaderBoardById("YOUR_GOOGLE_PLAY_LEADERBOARD_ID");
		}
	}

	/// <summary>
	/// A re-entrant sequence that unblocks and detaches itself first, so it can serve as its own
	/// init callback without stacking subscriptions. If Facebook is not initialized, it subscribes
	/// itself, starts init and returns. If the user is not logged in, it starts the login.
	/// Otherwise it sends the invite, and each completion handler detaches itself.
	/// </summary>
	public void OnClickInviteFacebook()
	{
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		// Removing a handler that is not subscribed does nothing, so this is harmless on a direct
		// button press.
		SPFacebook.OnInitCompleteAction -= OnClickInviteFacebook;

		if (!SPFacebook.Instance.IsInited)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			SPFacebook.OnInitCompleteAction += OnClickInviteFacebook;
			SPFacebook.Instance.Init();
			return;
		}

		if (!SPFacebook.Instance.IsLoggedIn)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			SPFacebook.OnAuthCompleteAction += OnFacebookLoginCompleted;
			// Login asks for all three permissions at once; OnFacebookLoginCompleted handles the
			// result.
			SPFacebook.Instance.Login(new string[] { "email", "public_profile", "user_friends" }); // 그냥 첨에 유저로그인시 모든 권한을 주는것으로 함
		}
		else
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			SPFacebook.OnAppRequestCompleteAction += OnRequestComplete;
			string sharedLink = B1DataNodeHelper.GetSystemMessage(3965);
			// The same system message is passed as both of the first two invite arguments.
			SPFacebook.Instance.SendInvite(sharedLink, sharedLink, string.Empty, null);
		}
	}

	public void OnClickInviteKakaotalk()
	{
		// Starts the KakaoTalk invite directly, with no loading or input block.
		AndroidKakaoOpenAPIManager.Instance.Invite();
	}

	public void OnClickCommunity()
	{
		// Opens the community page in the external browser or app.
		Application.OpenURL("https://game.nanoo.so/wonderheroes/");
	}

	/// <summary>
	/// Unblocks input and detaches itself. If login succeeded, the invite flow runs again and now
	/// reaches the send branch. Otherwise a close-only notice explains the failure. Any error is
	/// logged in both cases.
	/// </summary>
	public void OnFacebookLoginCompleted(FB_LoginResult result)
	{
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		SPFacebook.OnAuthCompleteAction -= OnFacebookLoginCompleted;

		if (SPFacebook.Instance.IsLoggedIn)
		{
			OnClickInviteFacebook();
		}
		else if (!SPFacebook.Instance.IsLoggedIn)
		{
			string title = B1DataNodeHelper.GetSystemMessage(3957);
			string desc = B1DataNodeHelper.GetSystemMessage(3964);
			// 닫기
			string okButton = B1DataNodeHelper.GetSystemMessage(103);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okButton);
		}

		if (result.Error != null)
		{
			B1DebugHelper.LogError(result.Error);
		}
	}

	/// <summary>
	/// Unblocks and detaches itself. A success notice appears only when the request succeeded; a
	/// failure just returns the user to the screen.
	/// </summary>
	public void OnRequestComplete(FB_AppRequestResult result)
	{
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		SPFacebook.OnAppRequestCompleteAction -= OnRequestComplete;

		if (result.IsSucceeded)
		{
			string title = B1DataNodeHelper.GetSystemMessage(3965);
			string desc = B1DataNodeHelper.GetSystemMessage(3966);
			// 닫기
			string okButton = B1DataNodeHelper.GetSystemMessage(103);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okButton);
		}
	}

	public void OnClickFreeShop()
	{
		// Nothing happens when the shop is already current. Otherwise the shop is fetched, made
		// current and switched to the crystal tab.
		if (!B1LobbyManager.Instance.IsCurrentLobbyName("Shop"))
		{
			B1LobbyShop shop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
			B1LobbyManager.Instance.ChangeLobby("Shop");
			shop.OnClickTabCristal();
		}
	}

	public void OnClickPackageShop()
	{
		// Same as OnClickFreeShop, but it opens the package tab.
		if (!B1LobbyManager.Instance.IsCurrentLobbyName("Shop"))
		{
			B1LobbyShop shop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
			B1LobbyManager.Instance.ChangeLobby("Shop");
			shop.OnClickPackageTab();
		}
	}

	public void OnClickConquestMode()
	{
		// 초특급 긴급 수정 상황 랩..체크
		int openPlayerLevel = B1GameClient.Instance.Player.GetConquestModeOpenPlayerLevel();
		// The popup opens only at the unlock level or with cheats enabled. When locked, the click
		// is ignored, and the lock panel drawn by UpdateUIGameMode explains why.
		if (B1GameClient.Instance.Player.GetLevel() >= openPlayerLevel ||
			B1GameClient.Instance.IsCheatEnabled())
		{
			B1LobbyManager.Instance.OpenPopup("Popup_ConquestMode", false);
		}
	}

	public void OnClickDailyMode()
	{
		// Same unlock rule for the daily mode.
		int openPlayerLevel = B1GameClient.Instance.Player.GetDailyModeOpenPlayerLevel();
		if (B1GameClient.Instance.Player.GetLevel() >= openPlayerLevel ||
			B1GameClient.Instance.IsCheatEnabled())
		{
			B1LobbyManager.Instance.OpenPopup("Popup_DailyMode", false);
		}
	}

	public void OnClickInfinityMode()
	{
		// Same unlock rule for the infinity mode.
		int openPlayerLevel = B1GameClient.Instance.Player.GetInfinityModeOpenPlayerLevel();
        if (B1GameClient.Instance.Player.GetLevel() >= openPlayerLevel || 
			B1GameClient.Instance.IsCheatEnabled())
		{
			B1LobbyManager.Instance.OpenPopup("Popup_InfinityMode", false);
		}
	}

	public void OnClickAutoSkillBuff()
	{
		// Info popup for the auto skill buff, using text taken from the player info table.
		string TitleDesc = B1DataNodeHelper.GetSystemMessage(713);
		string Desc = B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
		string DescOkBtn = B1DataNodeHelper.GetSystemMessage(103);
		B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, DescOkBtn);
	}

	public void OnClickAutoSkillBuffApplyByAds()
	{
		// Input is blocked while the ad plays. Only a finished ad leads to the server request,
		// passing true for the ad path; any other result just unblocks.
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);

		B1AdsManager.Instance.Show(
			(B1AdsManager.ShowResult showResult) =>
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);

				if (showResult == B1AdsManager.ShowResult.Finished)
				{
					// The top popup layer stays blocked until the server answers the recharge.
					B1LobbyManager.Instance.PopupTopEventBlock(true);
					B1GameClient.Instance.TryAutoSkillBuffRecharge(
						true,
						(B1GameResultCode result) =>
						{
							B1LobbyManager.Instance.PopupTopEventBlock(false);

							if (result == B1GameResultCode.Success)
							{
								UpdateUIAutoSkillBuff();
								// On success the ad-or-cash selection popup closes and a result
								// notice opens. A network error retries the whole method, ad
								// included; other errors only show the notice.
								B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect");

								string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
								string Desc = B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
								string OkBtn = B1DataNodeHelper.GetSystemMessage(103);
								B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, OkBtn);
							}
							else
							{
								if (result == B1GameResultCode.NetworkError)
								{
									B1LobbyManager.Instance.OpenPopupNotice(result, OnClickAutoSkillBuffApplyByAds, null);
								}
								else
								{
									B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
								}
							}
						});
				}
			});
	}

	public void OnClickAutoSkillBuffApplyByCash()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		// Paid path: false selects cash instead of an ad. A network error reruns this method,
		// while other errors only show the notice.
		B1GameClient.Instance.TryAutoSkillBuffRecharge(
			false,
			(B1GameResultCode result) =>
			{
				B1LobbyManager.Instance.PopupTopEventBlock(false);

				if (result == B1GameResultCode.Success)
				{
					UpdateUIAutoSkillBuff();
					B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect");

					string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
					string Desc = B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
					string OkBtn = B1DataNodeHelper.GetSystemMessage(103);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, OkBtn);
				}
				else
				{
					if (result == B1GameResultCode.NetworkError)
					{
						B1LobbyManager.Instance.OpenPopupNotice(result, OnClickAutoSkillBuffApplyByCash, null);
					}
					else
					{
						B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
					}
				}
			});
	}

	public void OnClickAutoReplayBuff()
	{
		string TitleDesc = B1DataNodeHelper.GetSystemMessage(713);
		// Info popup for the auto-replay buff, built from the player info table.
		string Desc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
		string DescOkBtn = B1DataNodeHelper.GetSystemMessage(103);
		B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, DescOkBtn);
	}

	public void OnClickAutoReplayBuffApplyByAds()
	{
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);

		// Same flow as the auto skill ad path, but it recharges the auto-replay buff.
		B1AdsManager.Instance.Show(
			(B1AdsManager.ShowResult showResult) =>
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);

				if (showResult == B1AdsManager.ShowResult.Finished)
				{
					B1LobbyManager.Instance.PopupTopEventBlock(true);
					B1GameClient.Instance.TryAutoReplayBuffRecharge(
						true,
						(B1GameResultCode result) =>
						{
							B1LobbyManager.Instance.PopupTopEventBlock(false);

							if (result == B1GameResultCode.Success)
							{
								// Update's per-second poll redraws the replay buff panel once its
								// remaining time changes.
								UpdateUIAutoSkillBuff();
								B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect");

								string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
								string Desc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
								string OkBtn = B1DataNodeHelper.GetSystemMessage(103);
								B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, OkBtn);
							}
							else
							{
								if (result == B1GameResultCode.NetworkError)
								{
									B1LobbyManager.Instance.OpenPopupNotice(result, OnClickAutoReplayBuffApplyByAds, null);
								}
								else
								{
									B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
								}
							}
						});
				}
			});
	}

	public void OnClickAutoReplayBuffApplyByCash()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		// Paid recharge of the auto-replay buff, with retry on network error.
		B1GameClient.Instance.TryAutoReplayBuffRecharge(
			false,
			(B1GameResultCode result) =>
			{
				B1LobbyManager.Instance.PopupTopEventBlock(false);

				if (result == B1GameResultCode.Success)
				{
					UpdateUIAutoSkillBuff();
					B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect");

					string TitleDesc = B1DataNodeHelper.GetSystemMessage(812);
					string Desc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
					string OkBtn = B1DataNodeHelper.GetSystemMessage(103);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, OkBtn);
				}
				else
				{
					if (result == B1GameResultCode.NetworkError)
					{
						B1LobbyManager.Instance.OpenPopupNotice(result, OnClickAutoReplayBuffApplyByCash, null);
					}
					else
					{
						B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
					}
				}
			});
	}

	public void OnClickGoldBuff()
	{
		// Info popup for the gold buff, using fixed system messages.
		string TitleDesc = B1DataNodeHelper.GetSystemMessage(713);
		string Desc = B1DataNodeHelper.GetSystemMessage(1410);
		string DescOkBtn = B1DataNodeHelper.GetSystemMessage(103);
		B1LobbyManager.Instance.OpenPopupNoticeOkOnly(TitleDesc, Desc, DescOkBtn);
	}

    public void OnClickEvent()
    {

		// 스토리로 들어 올 경우 로비 진입시 스토리가 아직 안끝난 경우 패널이 없어서 생기는 처리
		if (B1LobbyManager.Instance.GetPanel("Popup_Attendance") == null)
		{
			// Builds the missing panel: loads the prefab, hides its control, applies the popup
			// manager's resolution, instantiates it into the popup screen panel at zero offset and
			// registers it under its key.
			dfGUIManager popupGUIManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

			GameObject dragResourceObject = Resources.Load("Prefabs/Popup_Attendance") as GameObject;
			dfControl popupControl = dragResourceObject.GetComponent<dfControl>();
			popupControl.IsVisible = false;

			popupGUIManager.ResolutionPerform(popupControl);

			popupControl = B1LobbyManager.Instance.GetPopupGameScreenPanel().AddPrefab(dragResourceObject);
			popupControl.RelativePosition = Vector3.zero;

			B1LobbyManager.Instance.AddPopupPanel("Popup_Attendance", popupControl as dfPanel);

			// The new panel is opened one frame later, after it has been added and registered.
			B1LobbyManager.Instance.StartCoroutine(DelayOpenAttendance());
		}
		else
		{
			B1LobbyManager.Instance.OpenPopup("Popup_Attendance", false);
		}
	}

	private IEnumerator DelayOpenAttendance()
	{
		// Yielding null resumes on the next frame.
		yield return null;

		B1LobbyManager.Instance.OpenPopup("Popup_Attendance", false);
	}

	public void UpdateUIEventNotice()
	{
		// The event icon shows whenever the attendance data reports any notice.
		_identity.EventNoticeIcon.IsVisible = B1GameClient.Instance.Attendance.HasNoticeAny();
	}

	public void OnClickCheat()
	{
		// The cheat popup opens only if the lobby manager holds its identity.
		if (B1LobbyManager.Instance.PopupCheatIdentity != null)
		{
			B1LobbyManager.Instance.PopupCheatIdentity.OpenPopup();
		}
	}
}
