using UnityEngine;

/// <summary>
/// Root identity of the character info popup. The item and hero sub popups are built from their
/// prefabs the first time they open (B1PopupCharInfo), so their fields start empty.
/// </summary>
public class B1UIPopupCharInfoIdentity : MonoBehaviour
{
	public dfControl Panel;
	public dfControl CloseButton;

	/// <summary>
	/// These tab identities are serialized and set in the inspector, unlike the sub popups below.
	/// </summary>
	public B1UIPopupCharInfoHeroIdentity HeroIdentity;
	public B1UIPopupCharInfoInvenIdentity InvenIdentity;
	public B1UIPopupCharInfoSkillIdentity SkillIdentity;
	public B1UIPopupCharInfoDetailInfoIdentity DetailInfoIdentity;

	// Bottom tabs
	public dfControl InventoryBtn;
	public dfControl SkillBtn;
	public dfControl SkillBtnNoticeIcon;
	public dfControl DetailInfoBtn;

	/// <summary>
	/// NonSerialized: Unity neither saves these nor shows them in the inspector. They stay null
	/// until assigned at runtime.
	/// </summary>
	[System.NonSerialized] public B1UIPopupItemIdentity PopupItemIdentity;
	[System.NonSerialized] public B1UIPopupItemEvolveIdentity PopupItemEvolveIdentity;
	[System.NonSerialized] public B1UIPopupItemComposeIdentity PopupItemComposeIdentity;
	[System.NonSerialized] public B1UIPopupItemExtractIdentity PopupItemExtractIdentity;
	[System.NonSerialized] public B1UIPopupItemLevelUpIdentity PopupItemLevelUpIdentity;
	[System.NonSerialized] public B1UIPopupItemEnchantIdentity PopupItemEnchantIdentity;
	[System.NonSerialized] public B1UIPopupCharLevelUpIdentity PopupCharLevelUpIdentity;
	[System.NonSerialized] public B1UIPopupCharEnchantIdentity PopupCharEnchantIdentity;
	[System.NonSerialized] public B1UIPopupCharEvolveIdentity PopupCharEvolveIdentity;

	/// <summary>
	/// Each tab handler looks up "Popup_CharInfo", which must be of type B1PopupCharInfo.
	/// </summary>
	public void OnClickBottomCategoryInventory()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickBottomCategoryInventory();
	}

	public void OnClickBottomCategorySkill()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickBottomCategorySkill();
	}

	public void OnClickBottomCategoryDetailInfo()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickBottomCategoryDetailInfo();
	}

	/// <summary>
	/// Left and right step through characters inside the same popup instance.
	/// </summary>
	public void OnClickCharInfoMoveLeft()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCharInfoMoveLeft();
	}

	public void OnClickCharInfoMoveRight()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCharInfoMoveRight();
	}

	// CloseButton. Leave closes the popups opened inside char info as well.
	public void OnClickClose()
	{
		// Closes by name through the lobby manager, unlike the sub popups, which close through
		// B1PopupCharInfo.
		B1LobbyManager.Instance.ClosePopup("Popup_CharInfo");
	}
}
