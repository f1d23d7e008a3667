using UnityEngine;

public class B1UIPopupAutoClearResultIdentity : MonoBehaviour
{
	public dfLabel GoldCountLabel;
	// Holds B1UIInvenSlotRowIdenty rows
	public dfScrollPanel InvenScrollPanel;

	/// <summary>
	/// Forwards to "Popup_AutoClearResult", which must be of type B1PopupAutoClearResult.
	/// </summary>
	public void OnClickOK()
	{
		B1PopupAutoClearResult popupAutoClearResult = B1LobbyManager.Instance.GetPopup("Popup_AutoClearResult") as B1PopupAutoClearResult;
		popupAutoClearResult.OnClickOK();
	}
}
