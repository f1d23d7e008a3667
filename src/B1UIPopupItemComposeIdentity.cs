using UnityEngine;

/// <summary>
/// The item compose popup of the character info popup.
/// </summary>
public class B1UIPopupItemComposeIdentity : MonoBehaviour
{
	public dfControl PopupPanel;

	public dfControl[] GradeTabList;
	public dfControl[] GradeTabFocus;
	public dfControl[] ItemSlotControlList;

	public B1UIInvenIdentity ComposeResultItemSlotIdentity;
	public dfControl ComposeResultItemSlotFocus;
	public dfLabel ComposeResultItemNameLabel;
	public dfLabel ComposeResultDescLabel;
	public dfLabel ComposeDescLabel;
	public dfSprite ComposePriceIcon;
	public dfLabel ComposePriceLabel;

	/// <summary>
	/// A control not in GradeTabList is ignored. The index passed on is its position in that array,
	/// so the tab order follows the array's order.
	/// </summary>
	public void OnClickGradeTab(dfControl control, dfMouseEventArgs mouseEvent)
	{
		int tabIndex = System.Array.IndexOf(GradeTabList, control);
		if (tabIndex < 0)
			return;

		// If Popup_CharInfo is missing or is not a B1PopupCharInfo, the cast gives null and the
		// next call throws.
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemComposePopupGradeTab(tabIndex);
	}

	public void OnClickCompose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemComposePopupCompose();
	}

	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCloseItemComposePopup();
	}
}
