using UnityEngine;

/// <summary>
/// The item enchant popup of the character info popup.
/// </summary>
public class B1UIPopupItemEnchantIdentity : MonoBehaviour
{
	public dfControl PopupPanel;

	public B1UIInvenIdentity EnchantItemSlot;
	public dfLabel EnchantItemName;
	public dfLabel ItemEnchantTitleLabel;
	public dfLabel ItemEnchantCurrentLabel;
	public dfLabel ItemEnchantNextLabel;
	public dfLabel EnchantPriceLabel;

	public dfControl[] ResourceItemSlotControlList;
	public GameObject ResourceItemSlotObject;

	public dfControl ItemEnchantBtn;
	public dfControl CloseBtn;

	/// <summary>
	/// A material slot panel (ResourceItemSlotControlList) was tapped: opens where that material is
	/// earned.
	/// </summary>
	public void OnClickResourceItemSlot(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Searches the tapped control and its children. A tap on a control with no
		// B1UIEnchantResourceItemSlotIdentity does nothing.
		B1UIEnchantResourceItemSlotIdentity slot = control.GetComponentInChildren<B1UIEnchantResourceItemSlotIdentity>();
		if (slot == null)
			return;

		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.SelectItemEnchantPopupResourceItemSlot(slot.GetTableId());
	}

	/// <summary>
	/// Plain enchant and auto enchant share one B1PopupCharInfo handler, and only the flag tells
	/// them apart.
	/// </summary>
	public void OnClickItemEnchant()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemEnchant(false);
	}

	public void OnClickItemAutoEnchant()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemEnchant(true);
	}

	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.CloseItemEnchantPopup();
	}
}
