using UnityEngine;

/// <summary>
/// Exit confirmation popup. It must be named "Popup_GameExit" and be of type B1PopupGameExit.
/// </summary>
public class B1UIPopupGameExitIdentity : MonoBehaviour
{
	public dfLabel HeaderLabel;
	public dfLabel DescLabel;
	public dfLabel GameExitQuestionDescLabel;
	public dfLabel OkLabel;
	public dfLabel CancelLabel;

	public void OnClickOk()
	{
		B1PopupGameExit popupGameExit = B1LobbyManager.Instance.GetPopup("Popup_GameExit") as B1PopupGameExit;
		popupGameExit.OnClickOk();
	}

	public void OnClickCancel()
	{
		B1PopupGameExit popupGameExit = B1LobbyManager.Instance.GetPopup("Popup_GameExit") as B1PopupGameExit;
		popupGameExit.OnClickCancel();
	}

	/// <summary>
	/// Besides ok and cancel, save, community and review each forward separately.
	/// </summary>
	public void OnClickSave()
	{
		B1PopupGameExit popupGameExit = B1LobbyManager.Instance.GetPopup("Popup_GameExit") as B1PopupGameExit;
		popupGameExit.OnClickSave();
	}

	public void OnClickCommunity()
	{
		B1PopupGameExit popupGameExit = B1LobbyManager.Instance.GetPopup("Popup_GameExit") as B1PopupGameExit;
		popupGameExit.OnClickCommunity();
	}

	public void OnClickReview()
	{
		B1PopupGameExit popupGameExit = B1LobbyManager.Instance.GetPopup("Popup_GameExit") as B1PopupGameExit;
		popupGameExit.OnClickReview();
	}
}
