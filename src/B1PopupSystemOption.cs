/*
 * Runs a three-tab lobby popup (game info, controls, options) that copies settings from the
 * B1OptionManager singleton into UI widgets and writes the user's choices back. Enter finds the
 * widget holder once and redraws, and Leave calls SaveOption. Each click handler changes one
 * setting and then redraws only its own tab panel. The panel updaters return early while the
 * widget holder is unresolved or their panel is hidden, so only the visible tab is written. The
 * popup also handles logout, per-platform cloud save and load, loading the language and coupon
 * popups from prefabs on first use, and returning to the login scene through a coroutine.
 */
using System.Collections;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

public class B1PopupSystemOption : B1PopupBase
{
	/// <summary>
	/// Widget holder for this popup's panel, set on the first Enter. The panel updaters return
	/// early while it is null, but UpdateUITabVisible and the click handlers use it unchecked, so
	/// they need Enter to have run first.
	/// </summary>
	B1UIPopupSystemOptionIdentity _systemOptionIdentity;

	// Tab index held in _currentTabIndex; it starts at 0, the game info tab.
	enum SystemOptionPageType
	{
		GameInfo = 0,
		Control = 1,
		Option = 2,
	}

	/// <summary>
	/// Selected tab, compared with SystemOptionPageType values. Only OnClickTab changes it and
	/// Leave does not reset it, so reopening the popup shows the tab that was last selected.
	/// </summary>
	int _currentTabIndex;

	//---------------------------------------------------------------------------------
	// constructor-destructor
	//---------------------------------------------------------------------------------
	public B1PopupSystemOption(string name) : base(name)
	{
	}
	//---------------------------------------------------------------------------------
	// functions for virtual
	//---------------------------------------------------------------------------------
	public override void Enter()
	{
		// The lookup by PopupName runs once; every later Enter reuses the stored component.
		if (_systemOptionIdentity == null)
		{
			_systemOptionIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupSystemOptionIdentity>(
				B1LobbyManager.Instance.GetPanel(PopupName));
		}

		// Redraws on each Enter so the widgets match the option manager's current values.
		UpdateUI();
	}

	public override void Leave()
	{
		// No click handler in this class calls SaveOption, so within this class the edits reach
		// storage only through Leave.
		MonoSingleton<B1OptionManager>.Instance.SaveOption();
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	public void UpdateUIControlPanel()
	{
		// Returns early while the control tab is hidden. Calls from UpdateUITabVisible or from
		// handlers therefore only write widgets the user can see.
		if(_systemOptionIdentity == null || _systemOptionIdentity.ControlTabPanel.GetIsVisibleRaw() == false)
		{
			return;
		}

		// The two check marks act as a radio pair. One is shown when the control type is virtual
		// pad or touch-relative; any other stored type shows neither.
		_systemOptionIdentity.ControlTypeVirtualPadCheck.IsVisible =
			(MonoSingleton<B1OptionManager>.Instance.GetControlType() == (int)B1PlayerMoveController.ControlType.CT_VirtualPad);
		_systemOptionIdentity.ControlTypeTouchCheck.IsVisible =
			(MonoSingleton<B1OptionManager>.Instance.GetControlType() == (int)B1PlayerMoveController.ControlType.CT_TouchPos_Relative);

		// The blind covers the pad-fix controls whenever the control type is not virtual pad. For
		// example, touch-relative shows the blind, and choosing virtual pad removes it on the next
		// redraw.
		_systemOptionIdentity.VirtualPadFixBlind.IsVisible =
			(MonoSingleton<B1OptionManager>.Instance.GetControlType() != (int)B1PlayerMoveController.ControlType.CT_VirtualPad);
		_systemOptionIdentity.VirtualPadFixOn.IsVisible =
			MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();
		_systemOptionIdentity.VirtualPadFixOff.IsVisible =
			!MonoSingleton<B1OptionManager>.Instance.GetJoystickPositionFix();

		// The slider takes the stored size. OnChangedVirtualPadSizeSlider writes it back without a
		// redraw.
		_systemOptionIdentity.VirtualPadSizeSlider.Value = MonoSingleton<B1OptionManager>.Instance.GetVirtualPadSizeValue();
		_systemOptionIdentity.VirtualPadSizeBlind.IsVisible =
			(MonoSingleton<B1OptionManager>.Instance.GetControlType() !=
			(int)B1PlayerMoveController.ControlType.CT_VirtualPad);

		// Both checks come from one boolean, so exactly one side is marked at any time.
		_systemOptionIdentity.SkillButtonPositionRightCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight();
		_systemOptionIdentity.SkillButtonPositionLeftCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight();

		UpdateUITime();
	}

	public void UpdateUIGameInfoPanel()
	{
		if (_systemOptionIdentity == null || _systemOptionIdentity.GameInfoTabPanel.GetIsVisibleRaw() == false)
		{
			return;
		}

		_systemOptionIdentity.VersionInfoLabel.Text = MonoSingleton<B1GameClient>.Instance.GetVersionString();

		// The coupon button is hidden only on the iPhone player and shown on every other runtime
		// platform, including the editor.
		_systemOptionIdentity.CouponBtn.IsVisible = (Application.platform != RuntimePlatform.IPhonePlayer);

		string language = I2.Loc.LocalizationManager.CurrentLanguage;
	}

	public void UpdateUIOptionPanel()
	{
		if(_systemOptionIdentity == null || _systemOptionIdentity.OptionTabPanel.GetIsVisibleRaw() == false)
		{
			return;
		}

		_systemOptionIdentity.BGMOnOffCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetBGMOn();
		// While BGM is off, the slider shows 0 but the stored volume is left alone. For example,
		// off with a stored 70 shows 0; turning it back on makes the redraw read GetBGMValue and
		// show 70 again.
		_systemOptionIdentity.BGMSlider.Value = (MonoSingleton<B1OptionManager>.Instance.GetBGMOn() ? MonoSingleton<B1OptionManager>.Instance.GetBGMValue() : 0);

		_systemOptionIdentity.SoundEffectOnOffCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetEffectOn();
		// Same rule as BGM: the effect slider reads 0 while effects are off, and the stored level
		// is kept.
		_systemOptionIdentity.SoundEffectSlider.Value = (MonoSingleton<B1OptionManager>.Instance.GetEffectOn() ? MonoSingleton<B1OptionManager>.Instance.GetEffectValue() : 0);

		// Each push-alarm setting drives an on/off pair from one boolean, so exactly one check of
		// each pair is visible.
		_systemOptionIdentity.PushAlarmFreeShildTimeOnCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetPushAlarmFreeShieldOn();
		_systemOptionIdentity.PushAlarmFreeShildTimeOffCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetPushAlarmFreeShieldOn();

		_systemOptionIdentity.PushAlarmShildMaxRechargeOnCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetPushAlarmShieldFullRechargeOn();
		_systemOptionIdentity.PushAlarmShildMaxRechargeOffCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetPushAlarmShieldFullRechargeOn();

		_systemOptionIdentity.PushAlarmInfinityModeBoxOpenOnCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetPushAlarmInfinityModeRewardBoxOpen();
		_systemOptionIdentity.PushAlarmInfinityModeBoxOpenOffCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetPushAlarmInfinityModeRewardBoxOpen();

		_systemOptionIdentity.PushAlarmRestRewardOnCheck.IsVisible = MonoSingleton<B1OptionManager>.Instance.GetPushAlarmRestReward();
		_systemOptionIdentity.PushAlarmRestRewardOffCheck.IsVisible = !MonoSingleton<B1OptionManager>.Instance.GetPushAlarmRestReward();
	}

	public void UpdateUITime()
	{
		// Does nothing unless cheats are enabled. It then builds one string from the unbiased
		// clock and one from the OS clock, each with its own shared builder.
		if(MonoSingleton<B1GameClient>.Instance.IsCheatEnabled())
		{
			string unityUnbiasedLocalTime = B1StringHelper.StrBuilder.
				Append("Un LTime: ").
				Append(UnbiasedTime.Instance.Now().ToString()).
				Append("  UTime: ").
				Append(UnbiasedTime.Instance.UtcNow()).ToString();

			string unityOsLocalTime =	System.DateTime.Now.ToString();
			string unityOsUtcTime = System.DateTime.UtcNow.ToString();
			string unityOsTime = B1StringHelper.StrBuilder2.
				Append("Da LTime: ").
				Append(unityOsLocalTime).
				Append("  UTime: ").
				Append(unityOsUtcTime).ToString();
		}
	}

	public void UpdateUITabVisible()
	{
		// Each focus and panel is visible only for its matching index, so for 0, 1 or 2 exactly
		// one tab is shown.
		_systemOptionIdentity.GameInfoTabFocus.IsVisible = (_currentTabIndex == (int)SystemOptionPageType.GameInfo);
		_systemOptionIdentity.GameInfoTabPanel.IsVisible = (_currentTabIndex == (int)SystemOptionPageType.GameInfo);
		_systemOptionIdentity.ControlTabFocus.IsVisible = (_currentTabIndex == (int)SystemOptionPageType.Control);
		_systemOptionIdentity.ControlTabPanel.IsVisible = (_currentTabIndex == (int)SystemOptionPageType.Control);
		_systemOptionIdentity.OptionTabFocus.IsVisible = (_currentTabIndex == (int)SystemOptionPageType.Option);
		_systemOptionIdentity.OptionTabPanel.IsVisible = (_currentTabIndex == (int)SystemOptionPageType.Option);

		// These calls run after the visibility flags are set because each updater checks its own
		// panel's visibility. Only the newly selected tab gets written; the other two return
		// early.
		UpdateUIGameInfoPanel();
		UpdateUIControlPanel();
		UpdateUIOptionPanel();
	}

	public override void UpdateUI()
	{
		UpdateUITabVisible();
	}

	public override void Update()
	{
	}

	public void OnClickTab(dfControl control)
	{
		// Matches the clicked control against the three tab buttons by reference. Clicking the
		// selected tab, or any other control, changes nothing and skips the redraw.
		if(_systemOptionIdentity.GameInfoTabBtn == control)
		{
			if(_currentTabIndex != (int)SystemOptionPageType.GameInfo)
			{
				_currentTabIndex = (int)SystemOptionPageType.GameInfo;
				UpdateUITabVisible();
			}
		}
		else if(_systemOptionIdentity.ControlTabBtn == control)
		{
			if(_currentTabIndex != (int)SystemOptionPageType.Control)
			{
				_currentTabIndex = (int)SystemOptionPageType.Control;
				UpdateUITabVisible();
			}
		}
		else if(_systemOptionIdentity.OptionTabBtn == control)
		{
			if(_currentTabIndex != (int)SystemOptionPageType.Option)
			{
				_currentTabIndex = (int)SystemOptionPageType.Option;
				UpdateUITabVisible();
			}
		}
	}

	public void OnClickBGMOnOffCheck()
	{
		// Toggles by writing the negation of the current value. The redraw then shows the slider
		// at 0 or at the stored volume.
		MonoSingleton<B1OptionManager>.Instance.SetBGMOn(!MonoSingleton<B1OptionManager>.Instance.GetBGMOn() );
		UpdateUIOptionPanel();
	}

	public void OnClickBGMSlider()
	{
		// The slider's float is cut to an int before storing, so 42.9 becomes 42. The redraw
		// writes 42 back, which snaps the slider; while BGM is off it shows 0 even though 42 was
		// stored.
		int value = (int)_systemOptionIdentity.BGMSlider.Value;
		MonoSingleton<B1OptionManager>.Instance.SetBGMValue(value);
		UpdateUIOptionPanel();
	}

	public void OnClickSoundEffectOnOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetEffectOn(!MonoSingleton<B1OptionManager>.Instance.GetEffectOn());
		UpdateUIOptionPanel();
	}

	public void OnClickSoundEffectSlider()
	{
		// Same truncation and redraw as the BGM slider, gated by the effect on/off flag.
		int value = (int)_systemOptionIdentity.SoundEffectSlider.Value;
		MonoSingleton<B1OptionManager>.Instance.SetEffectValue(value);
		UpdateUIOptionPanel();
	}

	public void OnClickControlTypeVirtualPadOnCheck()
	{
		// After choosing virtual pad, the redraw swaps the check marks and removes both pad
		// blinds.
		MonoSingleton<B1OptionManager>.Instance.SetControlType(
			(int)B1PlayerMoveController.ControlType.CT_VirtualPad);
		UpdateUIControlPanel();
	}

	public void OnClickControlTypeTouchOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetControlType(
			(int)B1PlayerMoveController.ControlType.CT_TouchPos_Relative);
		UpdateUIControlPanel();
	}

	public void OnChangedVirtualPadSizeSlider()
	{
		// The float is stored without an int cast or a redraw, so the slider keeps the exact
		// position the user left it at.
		MonoSingleton<B1OptionManager>.Instance.SetVirtualPadSizeValue(
			_systemOptionIdentity.VirtualPadSizeSlider.Value);
	}

	/// <summary>
	/// Sets the right side unconditionally, with the same effect as
	/// OnClickSkillButtonPositionRightOnCheck.
	/// </summary>
	public void OnClickSkillButtonPositionRightOnOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetSkillButtonRight(true);
		UpdateUIControlPanel();
	}

	public void OnClickSkillButtonPositionLeftOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetSkillButtonRight(false);
		UpdateUIControlPanel();
	}


	public void OnClickSkillButtonPositionRightOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetSkillButtonRight(true);
		UpdateUIControlPanel();
	}

	/// <summary>
	/// Both handlers write a fixed value rather than toggling, so clicking an already marked option
	/// leaves it unchanged.
	/// </summary>
	public void OnClickJoystickPositionFixOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetJoystickPositionFix(true);
		UpdateUIControlPanel();
	}

	public void OnClickJoystickPositionFixOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetJoystickPositionFix(false);
		UpdateUIControlPanel();
	}

	/// <summary>
	/// Like the other push-alarm pairs, each handler writes a fixed true or false and then redraws
	/// the option tab, so repeated clicks on one check have no further effect.
	/// </summary>
	public void OnClickPushAlarmFreeShildTimeOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmFreeShieldOn(true);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmFreeShildTimeOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmFreeShieldOn(false);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmShildMaxRechargeOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmShieldFullRechargeOn(true);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmShildMaxRechargeOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmShieldFullRechargeOn(false);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmInfinityModeRewardBoxOpenOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmInfinityModeRewardBoxOpen(true);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmInfinityModeRewardBoxOpenOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmInfinityModeRewardBoxOpen(false);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmRestRewardOnCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmRestReward(true);
		UpdateUIOptionPanel();
	}

	public void OnClickPushAlarmRestRewardOffCheck()
	{
		MonoSingleton<B1OptionManager>.Instance.SetPushAlarmRestReward(false);
		UpdateUIOptionPanel();
	}


	public void OnClickLogout()
	{
		// Only asks for confirmation. The sign-out steps run in CallbackLogoutOK, and only if the
		// user accepts.
		B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(
			B1DataNodeHelper.GetSystemMessage(3951),
			B1DataNodeHelper.GetSystemMessage(3952),
			B1DataNodeHelper.GetSystemMessage(103),
			CallbackLogoutOK);
	}

	public void CallbackLogoutOK()
	{
		// Writes 0 under the AutoLogin key so the stored flag is off before the login scene loads.
		PlayerPrefs.SetInt("AutoLogin", 0);
		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		// The Facebook logout is called only while logged in; the Google Play Games logout is
		// called every time.
		if (Singleton<SPFacebook>.Instance.IsLoggedIn)
		{
			Singleton<SPFacebook>.Instance.Logout();
		}
		MonoSingleton<B1GooglePlayGameManager>.Instance.Logout();

		// GotoLoginSceneInternal calls StopBGM again just before loading the scene.
		GotoLoginScene();
	}

	public void OnClickFacebookLoginLinkage()
	{
	}

	private void SwitchLoginPlatformToFacebook()
	{
	}

	public void OnFacebookInitComplete()
	{
		// Clears the input block and loading indicator before moving on to the platform switch.
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		SwitchLoginPlatformToFacebook();
	}

	public void OnFacebookLoginComplete(FB_Result result)
	{
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		// Unsubscribing here makes the handler run once per subscription; without it, every later
		// auth event would re-enter this method.
		SPFacebook.OnAuthCompleteAction -= OnFacebookLoginComplete;
		// Failure shows the result's error text. Success without a logged-in session shows a
		// separate notice. Only success with an active login reaches the platform switch.
		if(result.IsSucceeded == false)
		{
			string title = B1DataNodeHelper.GetSystemMessage(3953);
			string content = result.Error;
			string closeText = B1DataNodeHelper.GetSystemMessage(103);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
				title,
				content,
				closeText,
				null);
		}
		else
		{
			if(Singleton<SPFacebook>.Instance.IsLoggedIn == false)
			{
				string title = B1DataNodeHelper.GetSystemMessage(3957);
				string content = B1DataNodeHelper.GetSystemMessage(3964);
				string closeText = B1DataNodeHelper.GetSystemMessage(103);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
					title,
					content,
					closeText,
					null);
			}
			else
			{
				SwitchLoginPlatformToFacebook();
			}
		}


	}

	public void OnClickGoogleLoginLinkage()
	{
	}

	private void SwitchLoginPlatformToGoogle()
	{
	}

	/// <summary>
	/// Text scale of the shared notice label, saved before the sound credit notice shrinks it. It
	/// holds 20 until OnClickSoundCredit first records the real value.
	/// </summary>
	internal float _prevFontScale = 20.0f;

	public void OnClickSoundCredit()
	{
		_prevFontScale = B1LobbyManager.Instance.PopupNoticeIdentity.DescLabel.TextScale;
		float fontSize = 14.0f;
		// TextScale is the ratio of the wanted size to the font's own size; a font of size 28
		// gives 14 / 28 = 0.5.
		B1LobbyManager.Instance.PopupNoticeIdentity.DescLabel.TextScale = fontSize / B1LobbyManager.Instance.PopupNoticeIdentity.DescLabel.Font.FontSize;
		// Passing OnClickSoundCreditClose restores the saved scale when the notice closes. Without
		// it, every later notice would keep the small text.
		B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
			B1DataNodeHelper.GetSystemMessage(3968),
			B1DataNodeHelper.GetSystemMessage(3969),
			B1DataNodeHelper.GetSystemMessage(103),
			OnClickSoundCreditClose);
	}


	void OnClickSoundCreditClose()
	{
		B1LobbyManager.Instance.PopupNoticeIdentity.DescLabel.TextScale = _prevFontScale;
	}


	public void OnClickLanguage()
	{
		// On the first click, the language popup is built from its prefab. The control on the
		// loaded asset is hidden and resolution-adjusted, an instance is added to the popup screen
		// panel at the origin, and the instance is registered by name. Because IsVisible is
		// cleared before AddPrefab, the instance starts hidden.
		if(B1LobbyManager.Instance.GetPanel("Popup_Language") == null)
		{
			dfGUIManager manager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

			GameObject res = Resources.Load("Prefabs/Popup_Language") as GameObject;
			dfControl resControl = res.GetComponent<dfControl>();
			resControl.IsVisible = false;
			manager.ResolutionPerform(resControl);

			dfControl control = B1LobbyManager.Instance.GetPopupGameScreenPanel().AddPrefab(res);

			control.RelativePosition = Vector3.zero;

			// Once the name is registered, GetPanel finds it, and later clicks take the else
			// branch and just open it.
			B1LobbyManager.Instance.AddPopupPanel("Popup_Language", control as dfPanel);

			// 바로 팝업을 열면 단어 리스트가 정상order대로 나오지 않으므로, Add 후 다음 프레임에 인스턴스를 얻어야 함.
			B1LobbyManager.Instance.StartCoroutine(DelayOpenLanguage());
		}
		else
		{
			B1LobbyManager.Instance.OpenPopup("Popup_Language");
		}
	}

	IEnumerator DelayOpenLanguage()
	{
		// Waits one frame before opening.
		yield return null;
		B1LobbyManager.Instance.OpenPopup("Popup_Language");
	}

	public void OnClickSave()
	{
		B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(
			B1DataNodeHelper.GetSystemMessage(812),
			B1DataNodeHelper.GetSystemMessage(3970),
			B1DataNodeHelper.GetSystemMessage(103),
			TryCloudSave);
	}

	void TryCloudSave()
	{
		// Only Android and the iPhone player start a save; on any other platform this does
		// nothing. Each branch raises the input block and loading indicator, and its callback
		// lowers them before choosing a popup.
		if(Application.platform == RuntimePlatform.Android)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			MonoSingleton<B1GameClient>.Instance.RequestCloudSaveGame(
				(B1GameResultCode gameResultCode, GooglePlayResult result) =>
				{
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);

					// A login-required result opens a notice with TryGPGSLogin as its callback.
					// The save is not retried here, so the user must press Save again after
					// logging in.
					if (gameResultCode == B1GameResultCode.System_CloudSaveAndLoadNeedLogin)
					{
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, TryGPGSLogin);
					}
					else if (gameResultCode == B1GameResultCode.System_CloudSaveFailed)
					{
						string title = B1DataNodeHelper.GetSystemMessage(812);
						string desc = B1DataNodeHelper.GetSystemMessage(3972);
						// The numeric response is added on a new line, giving for example the
						// message, then "(ErrorCode : 7)".
						if (result != null)
						{
							desc = B1StringHelper.StrBuilder.Append(desc).Append("\n").
								Append("(ErrorCode : ").Append((int)result.response).Append(")").ToString();
						}
						string closeText = B1DataNodeHelper.GetSystemMessage(103);
						B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
							title,
							desc,
							closeText,
							null);
					}
					else
					{
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode);
					}
				});
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			MonoSingleton<B1GameClient>.Instance.RequestCloudSaveGame_icloud(
				(B1GameResultCode gameResultCode, GK_SaveResult result) =>
				{
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);
					if (gameResultCode == B1GameResultCode.System_CloudSaveFailed)
					{
						string title = B1DataNodeHelper.GetSystemMessage(812);
						string desc = B1DataNodeHelper.GetSystemMessage(3972);
						if(result != null)
						{
							// On iOS, the error's message text comes before the code, so both
							// appear in the notice.
							desc = B1StringHelper.StrBuilder.Append(desc).Append("\n")
								.Append(result.Error.Message)
								.Append("(ErrorCode : ").Append(result.Error.Code).Append(")").ToString();
						}
						string closeText = B1DataNodeHelper.GetSystemMessage(103);
						B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
							title,
							desc,
							closeText,
							null);
					}
					else
					{
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode);
					}
				});
		}
	}

	public void OnClickLoad()
	{
		B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(
			B1DataNodeHelper.GetSystemMessage(812),
			B1DataNodeHelper.GetSystemMessage(3973),
			B1DataNodeHelper.GetSystemMessage(103),
			TryCloudLoad);
	}

	public void TryCloudLoad()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			// Unlike TryCloudSave, the block and loading indicator stay up until after the result
			// popup has been opened.
			MonoSingleton<B1GameClient>.Instance.RequestCloudLoadGame(
				(B1GameResultCode gameResultCode, GooglePlayResult result) =>
				{
					B1DebugHelper.Log("TryCloudLoad " + gameResultCode.ToString());
					if (gameResultCode == B1GameResultCode.System_CloudSaveAndLoadNeedLogin)
					{
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, TryGPGSLogin);
					}
					else if (gameResultCode == B1GameResultCode.System_CloudLoadSuccess)
					{
						// On success, the analytics call records the user's UUID with false. The
						// success notice gets GotoLoginScene as its callback.
						MonoSingleton<B1AnalyticsManager>.Instance.RecordCloudSaveOrLoad(MonoSingleton<B1GameClient>.Instance.User.GetUUID(), false);
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, GotoLoginScene);
					}
					else if (gameResultCode == B1GameResultCode.System_CloudLoadFailed)
					{
						string title = B1DataNodeHelper.GetSystemMessage(812);
						string desc = B1DataNodeHelper.GetSystemMessage(3975);
						if (result != null)
						{
							desc = B1StringHelper.StrBuilder.Append(desc).Append("\n").
								Append("(ErrorCode : ").Append((int)result.response).Append(")").ToString();
						}
						string closeText = B1DataNodeHelper.GetSystemMessage(103);
						B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
							title,
							desc,
							closeText,
							null);
					}
					else
					{
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode);
					}
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);
				});
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			MonoSingleton<B1GameClient>.Instance.RequestCloudLoadGame_iCloud(
				(B1GameResultCode gameResultCode, GK_SaveDataLoaded result) =>
				{
					B1DebugHelper.Log("TryCloudLoad " + gameResultCode.ToString());
					if (gameResultCode == B1GameResultCode.System_CloudSaveAndLoadNeedLogin)
					{
						// On iOS, a login-required result routes the notice's callback to
						// TryGameCenterLogin instead of TryGPGSLogin.
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, TryGameCenterLogin);
					}
					else if (gameResultCode == B1GameResultCode.System_CloudLoadSuccess)
					{
						MonoSingleton<B1AnalyticsManager>.Instance.RecordCloudSaveOrLoad(MonoSingleton<B1GameClient>.Instance.User.GetUUID(), false);
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, GotoLoginScene);
					}
					else if (gameResultCode == B1GameResultCode.System_CloudLoadFailed)
					{
						string title = B1DataNodeHelper.GetSystemMessage(812);
						string desc = B1DataNodeHelper.GetSystemMessage(3975);
						if (result != null)
						{
							desc = B1StringHelper.StrBuilder.Append(desc).Append("\n").
								Append("(ErrorCode : ").Append(result.Error.Code).Append(")").ToString();
						}
						string closeText = B1DataNodeHelper.GetSystemMessage(103);
						B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
							title,
							desc,
							closeText,
							null);
					}
					else
					{
						B1LobbyManager.Instance.OpenPopupNotice(gameResultCode);
					}
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);
				});
		}
	}

	public void GotoLoginScene()
	{
		B1LobbyManager.Instance.StartCoroutine(GotoLoginSceneInternal());
	}

	public IEnumerator GotoLoginSceneInternal()
	{
		// Starts the loading screen and waits on frameWait, giving it a chance to draw before the
		// scene load.
		B1LobbyManager.Instance.LoadingScreen.LoadingStart();
		yield return B1GlobalStaticValue.frameWait;

		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		// The scene is loaded by name, so a scene called LoginScene has to be in the build
		// settings for Unity to load it.
		UnityEngine.SceneManagement.SceneManager.LoadScene("LoginScene");
	}


	public void TryGPGSLogin()
	{
		B1DebugHelper.Log("Systemopion TryGPGSLogin");
		B1DebugHelper.Log("google login : " + MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn());
		// Only starts a login when not already logged in. The callback ignores the connection
		// result and only clears the block and loading indicator.
		if (MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn() == false)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);
			MonoSingleton<B1GooglePlayGameManager>.Instance.Login(
				(GooglePlayConnectionResult success) =>
				{
					B1LobbyManager.Instance.PopupEventBlock(false);
					B1LobbyManager.Instance.LoadingActive(false);
				});
		}
	}

	public void TryGameCenterLogin()
	{
	}

	public void OnClickPurchaseRestore()
	{
	}

	private void TryGameInitialize()
	{
		// The new game is initialized before Save, so the stored data is the fresh state when the
		// login scene loads.
		MonoSingleton<B1GameClient>.Instance.InitializeNewGame();
		MonoSingleton<B1GameClient>.Instance.Save();
		GotoLoginScene();
	}


	public void OnClickCoupon()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		// Follows the same lazy prefab load and registration as OnClickLanguage, here for the
		// coupon popup.
		if( B1LobbyManager.Instance.GetPanel("Popup_Coupon") == null )
		{
			dfGUIManager manager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

			GameObject res = Resources.Load("Prefabs/Popup_Coupon") as GameObject;
			dfControl resControl = res.GetComponent<dfControl>();
			resControl.IsVisible = false;
			manager.ResolutionPerform(resControl);

			dfControl control = B1LobbyManager.Instance.GetPopupGameScreenPanel().AddPrefab(res);

			control.RelativePosition = Vector3.zero;

			B1LobbyManager.Instance.AddPopupPanel("Popup_Coupon", control as dfPanel);

			// 바로 팝업을 열면 단어 리스트가 정상orde대로 나오지 않으므로, Add 후 다음 프레임에 인스턴스를 얻어야 함.
			B1LobbyManager.Instance.StartCoroutine(DelayOpenCoupon());
		}
		else
		{
			B1LobbyManager.Instance.OpenPopup("Popup_Coupon");
		}
	}

	IEnumerator DelayOpenCoupon()
	{
		yield return null;
		B1LobbyManager.Instance.OpenPopup("Popup_Coupon");
	}

	public void OnClickFacebookPage()
	{
		// Both page buttons open a fixed external address through the platform's URL handler.
		Application.OpenURL("https://social.example/game-page/");
	}

	public void OnClickNanooPage()
	{
		Application.OpenURL("https://community.example/game-page/");
	}

	public void OnClickCustomerCenter()
	{
		// Support contact goes through the CS manager's email helpers, one for purchase errors and
		// one for bug reports.
		MonoSingleton<B1CSManager>.Instance.EmailUsForPurchaseError();
	}

	public void OnClickBugReport()
	{
		MonoSingleton<B1CSManager>.Instance.EmailUsForBugReport();
	}

	public void OnClickControlsHelp()
	{
		// Sets systemMessageID on the registered help popup before OpenPopup, so the value is in
		// place when the popup opens.
		B1PopupHelp help = B1LobbyManager.Instance.GetPopup("Popup_Help") as B1PopupHelp;
		help.systemMessageID = 1373;
		B1LobbyManager.Instance.OpenPopup("Popup_Help");
	}
}
