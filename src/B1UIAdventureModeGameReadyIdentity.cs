using UnityEngine;

/// <summary>
/// Holds the controls of the adventure mode game ready screen. Its click handlers hold no popup
/// reference.
/// </summary>
public class B1UIAdventureModeGameReadyIdentity : MonoBehaviour
{
	public dfLabel StageName;
	public dfLabel MonsterLevelLabel;

	public dfControl Rank1Icon;
	public dfControl Rank2Icon;
	public dfControl Rank3Icon;
	public dfLabel Rank1GoalDesc;
	public dfLabel Rank2GoalDesc;
	public dfLabel Rank3GoalDesc;

	public dfLabel MissionTitle;
	public dfLabel MissionGoalDesc;
	public dfSprite MissionRewardIcon;
	public dfLabel MissionRewardCountLabel;
	public dfControl MissionRewardCheckIcon;

	public dfScrollPanel DropItemScrollPanel;
	public B1UIFixedFloatingPopup DropItemToolTip;

	public dfLabel PlayChanceCountLabel;
	public dfControl PlayChangePlusIcon;

	public dfControl AutoSkillCheck;
	public dfLabel AutoSkillPriceLabel;
	public dfLabel AutoReplayLabel;
	public dfLabel AutoClearBtnLabel;
	public dfLabel AutoClearTicketCountLabel;

	public dfControl StartButton;
	public dfLabel StartLabel;
	public dfControl CheatClearButton;

	/// <summary>
	/// Each handler looks up "Popup_AdventureModeGameReady" on every click. The name must match a
	/// popup of type B1PopupAdventureModeGameReady, because the as cast gives null otherwise.
	/// </summary>
	public void OnClickAutoSkillCheck()
	{
		B1PopupAdventureModeGameReady popupAdventureModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeGameReady") as B1PopupAdventureModeGameReady;
		popupAdventureModeGameReady.OnClickAutoSkillCheck();
	}

	public void OnClickAutoReplayBuff()
	{
		B1PopupAdventureModeGameReady popupAdventureModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeGameReady") as B1PopupAdventureModeGameReady;
		popupAdventureModeGameReady.OnClickAutoReplayBuff();
	}

	public void OnClickAutoReplayBattleStart()
	{
		B1PopupAdventureModeGameReady popupAdventureModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeGameReady") as B1PopupAdventureModeGameReady;
		popupAdventureModeGameReady.OnClickAutoReplayBattleStart();
	}

	public void OnClickAutoClear()
	{
		B1PopupAdventureModeGameReady popupAdventureModeGameReady = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeGameReady") as B1PopupAdventureModeGameReady;
		popupAdventureModeGameReady.OnClickAutoClear();
	}
}
