using UnityEngine;

public class B1UIPopupTeamPositionIdentity : MonoBehaviour
{
	public dfLabel TitleLabel;

	public dfControl LeaderPositionButton;
	public dfControl LeaderPositionArrow;
	public dfControl SecondPositionButton;
	public dfControl SecondPositionArrow;
	public dfControl ThirdPositionButton;
	public dfControl ThirdPositionArrow;

	public dfControl OKButton;

	/// <summary>
	/// The handlers say Secondary while the fields say Second, so search for both when renaming.
	/// </summary>
	public void OnClickLeaderSlot()
	{
		B1PopupCharPosition popupCharPosition = B1LobbyManager.Instance.GetPopup("Popup_CharPosition") as B1PopupCharPosition;
		popupCharPosition.OnClickLeaderSlot();
	}

	public void OnClickSecondarySlot()
	{
		B1PopupCharPosition popupCharPosition = B1LobbyManager.Instance.GetPopup("Popup_CharPosition") as B1PopupCharPosition;
		popupCharPosition.OnClickSecondarySlot();
	}

	public void OnClickThirdSlot()
	{
		B1PopupCharPosition popupCharPosition = B1LobbyManager.Instance.GetPopup("Popup_CharPosition") as B1PopupCharPosition;
		popupCharPosition.OnClickThirdSlot();
	}

	/// <summary>
	/// The switch handlers carry no slot, so the popup has to know already which slot they move.
	/// </summary>
	public void OnClickSwitchLeft()
	{
		B1PopupCharPosition popupCharPosition = B1LobbyManager.Instance.GetPopup("Popup_CharPosition") as B1PopupCharPosition;
		popupCharPosition.OnClickSwitchLeft();
	}

	public void OnClickSwitchRight()
	{
		B1PopupCharPosition popupCharPosition = B1LobbyManager.Instance.GetPopup("Popup_CharPosition") as B1PopupCharPosition;
		popupCharPosition.OnClickSwitchRight();
	}

	// OKButton sends the team.
	public void OnClickOK()
	{
		B1PopupCharPosition popupCharPosition = B1LobbyManager.Instance.GetPopup("Popup_CharPosition") as B1PopupCharPosition;
		popupCharPosition.SetMember();
	}
}
