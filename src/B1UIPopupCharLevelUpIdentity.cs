using UnityEngine;

/// <summary>
/// The hero level-up popup of the character info popup: the materials picked from the inventory,
/// the level and exp they give, and the gold they cost.
/// </summary>
public class B1UIPopupCharLevelUpIdentity : MonoBehaviour
{
	public dfControl PopupPanel;
	public dfControl CharPos;

	public dfLabel LevelLabel;
	public dfProgressBar ExpBarCurrent;
	public dfProgressBar ExpBarNext;
	public dfLabel ExpBarLabel;

	public dfControl[] ResourceItemSlotPanelList;
	// Filled with the slots made under ResourceItemSlotPanelList (B1PopupCharInfo).
	public B1UIInvenIdentity[] ResourceItemIdentityList;
	public dfControl ResourceItemSlotControl;
	public dfLabel GoldLabel;

	public void OnClickCharLevelUp()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCharLevelUp();
	}

	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.CloseCharLevelUpPopup();
	}
}
