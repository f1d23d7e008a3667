/*
 * Holds references to the daily-mode popup's stone counts, play-count widgets, day tabs, stage
 * list and buttons. Most click handlers look up Popup_DailyMode through the lobby manager on each
 * click and forward to its method of the same name; the help handler instead configures and opens
 * the help popup.
 */
using UnityEngine;

public class B1UIPopupDailyModeIdentity : MonoBehaviour
{
	public dfLabel ArcStoneRedCountLabel;
	public dfLabel ArcStoneGreenCountLabel;
	public dfLabel ArcStonePurpleCountLabel;

	public dfLabel DailyModeDescLabel;

	public dfLabel PlayCountTitleLabel;
	public dfSprite PlayCountPlusIcon;
	public dfLabel PlayCountLabel;

	public B1UIPopupdailyModeDayTabIdentity[] DayTabList;

	public dfScrollPanel StageScrollPanel;

	public dfButton BuffBtn;

	public dfLabel CloseBtnLabel;

	public dfButton CheatClearBtn;

	public void OnClickDayOfWeek(dfControl dayOfWeekTabControl, dfMouseEventArgs args)
	{
		B1PopupDailyMode popupDailyMode = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		popupDailyMode.OnClickDayOfWeek(dayOfWeekTabControl);
	}

	public void OnClickClose()
	{
		B1PopupDailyMode popupDailyMode = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		popupDailyMode.OnClickClose();
	}

	public void OnClickPlayTicketRecharge()
	{
		B1PopupDailyMode popupDailyMode = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		popupDailyMode.OnClickPlayTicketRecharge();
	}

	public void OnClickCheatClear()
	{
		B1PopupDailyMode popupDailyMode = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		popupDailyMode.OnClickCheatClear();
	}

	public void OnClickHelp()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		B1PopupHelp popupHelpPopup = B1LobbyManager.Instance.GetPopup("Popup_Help") as B1PopupHelp;
		// The message id is set before OpenPopup so the help popup is configured when it opens.
		popupHelpPopup.systemMessageID = 9860;
		B1LobbyManager.Instance.OpenPopup("Popup_Help", false);
	}
}
