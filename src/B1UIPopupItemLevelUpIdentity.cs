using UnityEngine;

/// <summary>
/// The item level-up popup of the character info popup.
/// </summary>
public class B1UIPopupItemLevelUpIdentity : MonoBehaviour
{
	public dfControl PopupPanel;

	public B1UIInvenIdentity ItemIdentity;
	public dfLabel ItemNameLabel;
	public dfLabel ItemExpAcquireLabel;
	public dfProgressBar ItemExpCurrentBar;
	public dfProgressBar ItemExpNextBar;

	public dfLabel TitleLabel;
	public dfLabel CurrentLabel;
	public dfLabel NextLabel;

	public dfControl[] ExpResourceItemSlotControlList;
	public dfControl ExpResourceItemControl;
	public dfLabel LevelUpGoldLabel;

	/// <summary>
	/// Forwards with no arguments, so the chosen experience materials are not passed from this
	/// class.
	/// </summary>
	public void OnClickItemLevelUp()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickItemLevelUp();
	}

	/// <summary>
	/// Closes through CloseItemLevelUpPopup, as the enchant popup does, not through an OnClick
	/// method.
	/// </summary>
	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.CloseItemLevelUpPopup();
	}
}
