/*
 * Holds the controls of the hero panel and forwards its button clicks. The level-up, enchant,
 * evolve and team exit handlers look up Popup_CharInfo through B1LobbyManager and call its method
 * of the same name. The team join and position change handlers open the position popup directly.
 * No state is kept here.
 */
using UnityEngine;

/// <summary>
/// The hero part of the character info popup: the model, its equipment slots, exp and the hero
/// buttons.
/// </summary>
public class B1UIPopupCharInfoHeroIdentity : MonoBehaviour
{
	public dfControl HeroPanel;
	public dfLabel NameLabel;
	public dfSprite Grade;

	// Equipment slots, each carrying a B1UIInvenIdentity
	public dfControl WeaponSlot;
	public dfControl ArmorSlot;
	public dfControl NecklaceSlot;
	public dfControl RingSlot;

	public dfProgressBar ExpBar;
	public dfLabel ExpLabel;
	public dfLabel StatNameLabel;
	public dfLabel StatValueLabel;

	public dfControl CharEnchantBtn;
	public dfControl CharEnchantBtnNoticeIcon;
	public dfControl CharEvolveBtn;
	public dfControl CharEvolveBtnNoticeIcon;

	public dfControl TeamJoinButton;
	public dfControl TeamExitButton;
	public dfControl TeamPosChangeButton;

	/// <summary>
	/// The popup is looked up by name on every click, so the handler reaches whichever instance
	/// B1LobbyManager holds at that moment.
	/// </summary>
	public void OnClickOpenCharLevelUpPopup()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickOpenCharLevelUpPopup();
	}

	public void OnClickOpenCharEnchantPopup()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickOpenCharEnchantPopup();
	}

	public void OnClickOpenCharEvolvePopup()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickOpenCharEvolvePopup();
	}

	public void OnClickTeamExit()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickTeamExit();
	}

	// TeamJoinButton and TeamPosChangeButton open the team position popup.
	public void OnClickTeamJoin()
	{
		// The flag is the only difference between this call and the one in OnClickTeamPosChange,
		// which passes false.
		B1LobbyManager.Instance.OpenPopupCharPosition(true);
	}

	public void OnClickTeamPosChange()
	{
		B1LobbyManager.Instance.OpenPopupCharPosition(false);
	}
}
