using UnityEngine;

/// <summary>
/// The conquest stage list popup. It must be named "Popup_ConquestMode" and be of type
/// B1PopupConquestMode.
/// </summary>
public class B1UIPopupConquestModeIdentity : MonoBehaviour
{
	// Holds B1UIConquestStageSlotIdentity rows
	public dfScrollPanel StageScrollPanel;
	public dfLabel ResetTimeDescLabel;

	/// <summary>
	/// Forwards only the clicked control to the popup, not the mouse event.
	/// </summary>
	public void OnClickStageSlot(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupConquestMode popupConquestMode = B1LobbyManager.Instance.GetPopup("Popup_ConquestMode") as B1PopupConquestMode;
		popupConquestMode.OnClickStageSlot(control);
	}

	public void OnClickClose()
	{
		B1PopupConquestMode popupConquestMode = B1LobbyManager.Instance.GetPopup("Popup_ConquestMode") as B1PopupConquestMode;
		popupConquestMode.OnClickClose();
	}
}
