using UnityEngine;

public class B1UIPopupItemListIdentity : MonoBehaviour
{
	public dfLabel HeaderLabel;
	public dfLabel DescLabel;
	public dfScrollPanel InvenScrollPanel;

	public dfControl OkOnlyBtn;
	public dfControl OkBtn;
	public dfLabel OkBtnLabel;
	public dfControl OkCancelBtn;

	/// <summary>
	/// There is one handler per button. OnClickOkOnly and OnClickOk stay separate so Popup_ItemList
	/// can tell which layout was confirmed.
	/// </summary>
	public void OnClickOkOnly()
	{
		B1PopupItemList popupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
		popupItemList.OnClickOkOnly();
	}

	public void OnClickOk()
	{
		B1PopupItemList popupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
		popupItemList.OnClickOk();
	}

	public void OnClickCancel()
	{
		B1PopupItemList popupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
		popupItemList.OnClickCancel();
	}
}
