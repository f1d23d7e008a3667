using UnityEngine;

/// <summary>
/// The inventory tab of the character info popup.
/// </summary>
public class B1UIPopupCharInfoInvenIdentity : MonoBehaviour
{
	public dfControl Panel;
	public dfScrollPanel InvenSlotScrollPanel;
	public dfLabel InvenSlotCountLabel;
	public dfLabel DescInfo;

	public dfControl EquipmentAllItemTabFG;
	public dfControl EquipmentOnlyItemTabFG;
	public dfControl ResourceItemTabFG;

	public dfControl ItemComposeBtn;
	public dfControl ItemExtractBtn;

	/// <summary>
	/// These inventory buttons forward to the shared "Popup_CharInfo" popup, not to a popup of
	/// their own.
	/// </summary>
	public void OnClickItemExtract()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemExtract();
	}

	/// <summary>
	/// Extending inventory slots is handled by B1PopupCharInfo.
	/// </summary>
	public void OnClickItemInvenExtend()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemInvenExtend();
	}
}
