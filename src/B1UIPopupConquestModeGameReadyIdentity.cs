using UnityEngine;

/// <summary>
/// Conquest mode game ready popup controls. Every handler looks up "Popup_ConquestModeGameReady",
/// which must be of type B1PopupConquestModeGameReady.
/// </summary>
public class B1UIPopupConquestModeGameReadyIdentity : MonoBehaviour
{
	public dfLabel HeaderTitleLabel;
	/// <summary>
	/// The boss HP and party HP each have a label and a progress bar.
	/// </summary>
	public dfLabel MonsterLevelLabel;
	public dfLabel BossHPLabel;
	public dfProgressBar BossHPProgress;
	public dfProgressBar PartyHPProgress;
	public dfLabel PartyHPLabel;
	public dfLabel PotionCountLabel;
	public dfLabel PlayCountLabel;
	public dfControl PlayCountPlusIcon;

	// Team slots; the slot identities are made from CharSlotControl the first time
	// (B1PopupConquestModeGameReady).
	public dfControl[] CharSlotPanelList;
	public B1UIConquestModeCharSlotIdentity[] CharSlotList;
	public dfControl CharSlotControl;

	public dfControl CharChangePanel;
	public dfScrollPanel CharChangeScrollPanel;

	public dfControl DropItemInfoPanel;
	public dfScrollPanel DropItemScrollPanel;
	public B1UIFixedFloatingPopup DropItemToolTip;

	public dfControl BattleStartBtn;
	public dfLabel BattleStartBtnLabel;
	public dfControl CheatClearBtn;

	/// <summary>
	/// Starting the battle is decided by the popup. This handler only forwards the click.
	/// </summary>
	public void OnClickBattleStart()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickBattleStart();
	}

	/// <summary>
	/// There are three potion handlers, one for each of leader, secondary and third, forwarded
	/// separately.
	/// </summary>
	public void OnClickLeaderHPPotion()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickLeaderHPPotion();
	}

	public void OnClickSecondaryHPPotion()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickSecondaryHPPotion();
	}

	public void OnClickThirdHPPotion()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickThirdHPPotion();
	}

	/// <summary>
	/// Recharges play tickets. PlayCountPlusIcon is the matching control.
	/// </summary>
	public void OnClickPlayTicketRecharge()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickPlayTicketRecharge();
	}

	public void OnClickBuff()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickBuff();
	}

	/// <summary>
	/// Closing the character change panel and clicking its blank area are forwarded as separate
	/// handlers.
	/// </summary>
	public void OnClickCharacterChangePanelClose()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickCharacterChangePanelClose();
	}

	public void OnClickChangePanelBlankArea()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickChangePanelBlankArea();
	}

	/// <summary>
	/// Forwards to the popup's cheat clear. CheatClearBtn is the matching control.
	/// </summary>
	public void OnClickCheatClear()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickCheatClear();
	}

	/// <summary>
	/// Closing goes through the popup's own handler, not through ClosePopup.
	/// </summary>
	public void OnClickClose()
	{
		B1PopupConquestModeGameReady popupConquestModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		popupConquestModeGameReady.OnClickClose();
	}
}
