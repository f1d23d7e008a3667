using UnityEngine;

/// <summary>
/// Infinity mode popup controls. Every handler looks up "Popup_InfinityMode", which must be of type
/// B1PopupInfinityMode.
/// </summary>
public class B1UIPopupInfinityModeIdentity : MonoBehaviour
{
	public dfLabel ResetRemainTimeLabel;
	public dfLabel TodayBestScoreLabel;

	/// <summary>
	/// The infinity point count, notice and progress bar belong to the infinity point reward.
	/// </summary>
	public dfLabel InfinityPointCountLabel;
	public dfControl InfinityPointRewardNotice;
	public dfProgressBar InfinityPointProgress;

	// Reward box slots; the box identities are made from rewardBoxControl the first time
	// (B1PopupInfinityMode).
	public dfControl[] rewardBoxSlotList;
	public B1UIPopupInfinityModeRewardBoxIdentity[] rewardBoxList;
	public dfControl rewardBoxControl;

	public dfScrollPanel RankScrollPanel;
	/// <summary>
	/// Shows the player's own rank apart from the rank scroll list.
	/// </summary>
	public B1UIInfinityModeRankSlotIdentity MyRankInfoSlotIdentity;
	public dfControl RankUpdateDescLabel;
	public dfControl LoginBtn;
	public dfLabel LoginDescLabel;

	/// <summary>
	/// The normal start and the auto replay start have separate labels and separate handlers.
	/// </summary>
	public dfLabel startBtnLabel;
	public dfLabel AutoReplayBtnLabel;
	public dfControl CheatClearBtn;

	public void OnClickBattleStart()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickBattleStart();
	}

	public void OnClickAutoReplayBattleStart()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickAutoReplayBattleStart();
	}

	public void OnClickAutoReplayBuff()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickAutoReplayBuff();
	}

	public void OnClickAutoSkillCheck()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickAutoSkillCheck();
	}

	/// <summary>
	/// Star point and infinity point reward boxes are forwarded to separate methods.
	/// </summary>
	public void OnClickStarPointRewardBox()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickStarPointRewardBox();
	}

	public void OnClickInfinityPointRewardBox()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickInfinityPointRewardBox();
	}

	/// <summary>
	/// The global and friend rank tabs refill the same RankScrollPanel through the popup.
	/// </summary>
	public void OnClickGlobalRankTab()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickGlobalRankTab();
	}

	public void OnClickFriendRankTab()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickFriendRankTab();
	}

	/// <summary>
	/// Claiming the daily rank reward and showing its info are separate handlers.
	/// </summary>
	public void OnClickDailyRankRewardGet()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickDailyRankRewardGet();
	}

	public void OnClickDailyRankRewardInfo()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickDailyRankRewardInfo();
	}

	/// <summary>
	/// LoginBtn and LoginDescLabel go with this login handler.
	/// </summary>
	public void OnClickLogin()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickLogin();
	}

	public void OnClickOpenLeaderBoard()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickOpenLeaderBoard();
	}

	/// <summary>
	/// Forwards to the popup's cheat clear. CheatClearBtn is the matching control.
	/// </summary>
	public void OnClickCheatClear()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickCheatClear();
	}

	public void OnClickClose()
	{
		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickClose();
	}
}
