using UnityEngine;

/// <summary>
/// The hero enchant popup of the character info popup.
/// </summary>
public class B1UIPopupCharEnchantIdentity : MonoBehaviour
{
	public dfControl PopupPanel;
	public dfControl CharPos;

	/// <summary>
	/// The current, next and great-success bars are separate progress bars drawn together.
	/// </summary>
	public dfLabel EnchantLevelNextLabel;
	public dfProgressBar EnchantExpBarCurrent;
	public dfProgressBar EnchantExpBarNext;
	public dfProgressBar EnchantExpBarGreateSuccess;
	public dfLabel EnchantExpBarLabel;

	public dfLabel StatTitleLabel;
	public dfLabel StatDescLabel;
	public dfControl GreateSuccessDescLabel;
	public dfLabel GreateSuccessPercentLabel;
	public dfProgressBar GreateSuccessBar;

	public dfControl[] EnchantResourceItemSlotPanelList;
	// Filled with the slots made under EnchantResourceItemSlotPanelList (B1PopupCharInfo).
	public B1UIInvenIdentity[] EnchantResourceItemIdentityList;
	public dfControl EnchantResourceItemSlotControl;
	public dfLabel GoldLabel;

	/// <summary>
	/// The enchant popup has no popup name of its own, so clicks go through "Popup_CharInfo".
	/// </summary>
	public void OnClickCharEnchant()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCharEnchant();
	}

	/// <summary>
	/// Closes only this sub popup through B1PopupCharInfo and leaves the character info popup open.
	/// </summary>
	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.CloseCharEnchantPopup();
	}
}
