using UnityEngine;

/// <summary>
/// Attendance popup controls. Each reward kind has its own notice control.
/// </summary>
public class B1UIPopupAttendanceIdentity : MonoBehaviour
{
	public dfControl ConsecutiveLoginRewardNotice;
	public dfControl AccumLoginRewardNotice;
	public dfControl PlayTimeRewardNotice;

	/// <summary>
	/// The rest point label, progress bar and reward notice belong to the rest reward.
	/// </summary>
	public dfLabel RestPointLabel;
	public dfProgressBar RestPointProgress;
	public dfControl RestRewardNotice;

	/// <summary>
	/// Every handler looks up "Popup_Attendance", which must be of type B1PopupAttendance.
	/// </summary>
	public void OnClickConsecutiveLoginReward()
	{
		B1PopupAttendance popupAttendance = B1LobbyManager.Instance.GetPopup("Popup_Attendance") as B1PopupAttendance;
		popupAttendance.OnClickConsecutiveLoginReward();
	}

	public void OnClickAccumLoginReward()
	{
		B1PopupAttendance popupAttendance = B1LobbyManager.Instance.GetPopup("Popup_Attendance") as B1PopupAttendance;
		popupAttendance.OnClickAccumLoginReward();
	}

	public void OnClickPlayTimeReward()
	{
		B1PopupAttendance popupAttendance = B1LobbyManager.Instance.GetPopup("Popup_Attendance") as B1PopupAttendance;
		popupAttendance.OnClickPlayTimeReward();
	}

	public void OnClickRestReward()
	{
		B1PopupAttendance popupAttendance = B1LobbyManager.Instance.GetPopup("Popup_Attendance") as B1PopupAttendance;
		popupAttendance.OnClickRestReward();
	}

	/// <summary>
	/// The rest reward has two claim handlers, single and double, each forwarded separately.
	/// </summary>
	public void OnClickRestRewardDouble()
	{
		B1PopupAttendance popupAttendance = B1LobbyManager.Instance.GetPopup("Popup_Attendance") as B1PopupAttendance;
		popupAttendance.OnClickRestRewardDouble();
	}

	public void OnClickClose()
	{
		B1PopupAttendance popupAttendance = B1LobbyManager.Instance.GetPopup("Popup_Attendance") as B1PopupAttendance;
		popupAttendance.OnClickClose();
	}
}
