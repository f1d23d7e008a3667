using UnityEngine;

/// <summary>
/// This is the lobby's Popup_Option. Every handler fetches that popup on each call and forwards to
/// it. If it is not a B1PopupSystemOption, the cast gives null and the call throws.
/// </summary>
public class B1UIPopupSystemOptionIdentity : MonoBehaviour
{
	// Tabs
	public dfControl GameInfoTabBtn;
	public dfControl GameInfoTabFocus;
	public dfControl GameInfoTabPanel;
	public dfControl ControlTabBtn;
	public dfControl ControlTabFocus;
	public dfControl ControlTabPanel;
	public dfControl OptionTabBtn;
	public dfControl OptionTabFocus;
	public dfControl OptionTabPanel;

	// Game info
	public dfLabel VersionInfoLabel;
	public dfControl CouponBtn;

	// Control
	public dfControl ControlTypeVirtualPadCheck;
	public dfControl ControlTypeTouchCheck;
	public dfControl VirtualPadFixOn;
	public dfControl VirtualPadFixOff;
	public dfControl VirtualPadFixBlind;
	public dfSlider VirtualPadSizeSlider;
	public dfControl VirtualPadSizeBlind;
	public dfControl SkillButtonPositionRightCheck;
	public dfControl SkillButtonPositionLeftCheck;

	// Option
	public dfControl BGMOnOffCheck;
	public dfSlider BGMSlider;
	public dfControl SoundEffectOnOffCheck;
	public dfSlider SoundEffectSlider;
	public dfControl PushAlarmFreeShildTimeOnCheck;
	public dfControl PushAlarmFreeShildTimeOffCheck;
	public dfControl PushAlarmShildMaxRechargeOnCheck;
	public dfControl PushAlarmShildMaxRechargeOffCheck;
	public dfControl PushAlarmInfinityModeBoxOpenOnCheck;
	public dfControl PushAlarmInfinityModeBoxOpenOffCheck;
	public dfControl PushAlarmRestRewardOnCheck;
	public dfControl PushAlarmRestRewardOffCheck;

	/// <summary>
	/// Passes the tapped control itself, not an index. This differs from the compose popup's grade
	/// tabs, which turn the control into an index first.
	/// </summary>
	public void OnClickTab(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickTab(control);
	}

	public void OnClickBGMOnOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickBGMOnOffCheck();
	}

	/// <summary>
	/// The slider handlers are named OnClick but pass no value, so the new level has to be read
	/// from BGMSlider or SoundEffectSlider.
	/// </summary>
	public void OnClickBGMSlider()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickBGMSlider();
	}

	public void OnClickSoundEffectOnOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSoundEffectOnOffCheck();
	}

	public void OnClickSoundEffectSlider()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSoundEffectSlider();
	}

	public void OnClickControlTypeVirtualPadOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickControlTypeVirtualPadOnCheck();
	}

	public void OnClickControlTypeTouchOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickControlTypeTouchOnCheck();
	}

	/// <summary>
	/// Unlike the sound sliders this is a change handler, but it still passes no value.
	/// </summary>
	public void OnChangedVirtualPadSizeSlider()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnChangedVirtualPadSizeSlider();
	}

	/// <summary>
	/// OnClickSkillButtonPositionRightOnOffCheck and OnClickSkillButtonPositionRightOnCheck are
	/// distinct popup methods, and either may be bound.
	/// </summary>
	public void OnClickSkillButtonPositionRightOnOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSkillButtonPositionRightOnOffCheck();
	}

	public void OnClickSkillButtonPositionLeftOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSkillButtonPositionLeftOnCheck();
	}

	public void OnClickSkillButtonPositionRightOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSkillButtonPositionRightOnCheck();
	}

	/// <summary>
	/// These handlers use Joystick names, as the pause popup's fields do, while this class names
	/// its fields VirtualPadFix.
	/// </summary>
	public void OnClickJoystickPositionFixOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickJoystickPositionFixOnCheck();
	}

	public void OnClickJoystickPositionFixOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickJoystickPositionFixOffCheck();
	}

	/// <summary>
	/// Each push alarm has separate on and off handlers rather than a toggle, one for each check
	/// field.
	/// </summary>
	public void OnClickPushAlarmFreeShildTimeOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmFreeShildTimeOnCheck();
	}

	public void OnClickPushAlarmFreeShildTimeOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmFreeShildTimeOffCheck();
	}

	public void OnClickPushAlarmShildMaxRechargeOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmShildMaxRechargeOnCheck();
	}

	public void OnClickPushAlarmShildMaxRechargeOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmShildMaxRechargeOffCheck();
	}

	/// <summary>
	/// The handler names say InfinityModeRewardBoxOpen while the fields say InfinityModeBoxOpen, so
	/// search for both when renaming.
	/// </summary>
	public void OnClickPushAlarmInfinityModeRewardBoxOpenOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmInfinityModeRewardBoxOpenOnCheck();
	}

	public void OnClickPushAlarmInfinityModeRewardBoxOpenOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmInfinityModeRewardBoxOpenOffCheck();
	}

	public void OnClickPushAlarmRestRewardOnCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmRestRewardOnCheck();
	}

	public void OnClickPushAlarmRestRewardOffCheck()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPushAlarmRestRewardOffCheck();
	}

	/// <summary>
	/// Logout, purchase restore and the outside pages all forward with no argument. Every prompt
	/// and link is left to B1PopupSystemOption.
	/// </summary>
	public void OnClickLogout()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickLogout();
	}

	public void OnClickFacebookLoginLinkage()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickFacebookLoginLinkage();
	}

	public void OnClickGoogleLoginLinkage()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickGoogleLoginLinkage();
	}

	public void OnClickSoundCredit()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSoundCredit();
	}

	public void OnClickLanguage()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickLanguage();
	}

	public void OnClickSave()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickSave();
	}

	public void OnClickLoad()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickLoad();
	}

	public void OnClickPurchaseRestore()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickPurchaseRestore();
	}

	public void OnClickCoupon()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickCoupon();
	}

	public void OnClickFacebookPage()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickFacebookPage();
	}

	public void OnClickNanooPage()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickNanooPage();
	}

	public void OnClickCustomerCenter()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickCustomerCenter();
	}

	public void OnClickBugReport()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickBugReport();
	}

	public void OnClickControlsHelp()
	{
		B1PopupSystemOption popupSystemOption = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		popupSystemOption.OnClickControlsHelp();
	}
}
