using UnityEngine;

/// <summary>
/// The item evolve popup of the character info popup.
/// </summary>
public class B1UIPopupItemEvolveIdentity : MonoBehaviour
{
	public dfControl PopupPanel;

	public dfLabel CurrentItemName;
	public dfLabel CurrentItemLevelValue;
	public dfLabel CurrentItemPowerTitle;
	public dfLabel CurrentItemPowerValue;
	public dfLabel CurrentItemOptionCountValue;
	public B1UIInvenIdentity CurrentItemSlotIdentity;

	public dfLabel NextItemName;
	public dfControl NextItemSlotControl;
	public dfControl NextItemLevelTitle;
	public dfLabel NextItemLevelValue;
	public dfLabel NextItemPowerTitle;
	public dfLabel NextItemPowerValue;
	public dfControl NextItemOptionCountTitle;
	public dfLabel NextItemOptionCountValue;
	// Made from CurrentItemSlotIdentity under NextItemSlotControl on first use (B1PopupCharInfo).
	[System.NonSerialized] public B1UIInvenIdentity NextItemSlotIdentity;

	public dfControl[] EvolveResourceItemSlotList;
	public dfControl EvolveRseourceItemControl;
	public dfLabel GoldLabel;

	public void OnClickItemEvolveResourceEanrningBtn()
	{
		// Popup_CharInfo is looked up on every click, not cached. If it is missing or of another
		// type, the cast gives null and this call throws.
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemEvolveResourceEanrningBtn();
	}
}
