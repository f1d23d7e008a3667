using UnityEngine;

public class B1UIPopupItemEarningListIdentity : MonoBehaviour
{
	public dfSprite ItemRarirityBG;
	public dfSprite ItemIcon;
	public dfLabel ItemName;
	public dfLabel ItemCount;
	public dfLabel ItemDesc;

	// Holds B1UIResourceItemGetStageIdentity rows
	public dfScrollPanel ItemListPanel;
	public dfLabel EarningDescInfo;

	public dfControl CloseBtn;

	/// <summary>
	/// Forwards the tapped stage row's own control, so Popup_ItemEarningList works out which stage
	/// it is.
	/// </summary>
	public void OnClickStageSlot(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupItemEarningList popupItemEarningList = B1LobbyManager.Instance.GetPopup("Popup_ItemEarningList") as B1PopupItemEarningList;
		popupItemEarningList.OnClickStageSlot(control);
	}
}
