using UnityEngine;

/// <summary>
/// The hero evolve popup of the character info popup.
/// </summary>
public class B1UIPopupCharEvolveIdentity : MonoBehaviour
{
	public dfControl PopupPanel;
	public dfControl CharPos;
	public dfLabel CharName;
	public dfSprite CharGrade;

	/// <summary>
	/// Each stat has title, current and next labels, showing the values before and after evolving.
	/// </summary>
	public dfLabel CharGradeTitleLabel;
	public dfLabel CharGradeCurrentLabel;
	public dfLabel CharGradeNextLabel;
	public dfLabel AtkTitleLabel;
	public dfLabel AtkCurrentLabel;
	public dfLabel AtkNextLabel;
	public dfLabel ArmorTitleLabel;
	public dfLabel ArmorCurrentLabel;
	public dfLabel ArmorNextLabel;
	public dfLabel HPTitleLabel;
	public dfLabel HPCurrentLabel;
	public dfLabel HPNextLabel;

	public dfControl[] EvolveResourceItemSlotPanelList;
	// Filled with the slots made under EvolveResourceItemSlotPanelList (B1PopupCharInfo).
	public B1UIEnchantResourceItemSlotIdentity[] EvolveResourceItemSlotList;
	public dfControl EvolveResourceItemSlotControl;
	public dfLabel GoldLabel;

	/// <summary>
	/// The evolve popup has no popup name of its own, so clicks go through "Popup_CharInfo".
	/// </summary>
	public void OnClickCharEvolve()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCharEvolve();
	}

	/// <summary>
	/// Closes only this sub popup through B1PopupCharInfo and leaves the character info popup open.
	/// </summary>
	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.CloseCharEvolvePopup();
	}
}
