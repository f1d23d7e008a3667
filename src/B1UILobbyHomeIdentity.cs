using UnityEngine;

/// <summary>
/// Holds the lobby home controls. Its click handlers hold no reference to the lobby.
/// </summary>
public class B1UILobbyHomeIdentity : MonoBehaviour
{
	public dfControl CheatButton;
	public dfControl GameReadyButton;
	public dfControl EventNoticeIcon;

	public dfControl GPGSPanel;
	public dfSprite GPGSButton;

	public dfLabel PlayerLevelLabel;
	public dfProgressBar PlayerLevelProgressBar;
	public dfLabel PlayerLevelExpLabel;

	// Team positions: the hero models are placed on these controls
	public dfControl TeamPositionPartnerLeader;
	public dfLabel LeaderNameLabel;
	public dfSprite LeaderGrade;
	public dfControl TeamPositionPartnerLeft;
	public dfLabel SecondNameLabel;
	public dfSprite SecondGrade;
	public dfControl TeamPositionPartnerRight;
	public dfLabel ThirdNameLabel;
	public dfSprite ThirdGrade;

	public dfControl AutoReplayBuffPanel;
	public dfControl AutoReplayBuffFocus;
	public dfLabel AutoReplayBuffDescLabel;
	public dfControl GoldBuffPanel;
	public dfControl GoldBuffFocus;
	public dfLabel GoldBuffDescLabel;

	public dfControl InfinityModeOpenPanel;
	public dfLabel InfinityModeOpenLabel;
	public dfControl InfinityModeNoticeIcon;
	public dfControl ConquestModeOpenPanel;
	public dfLabel ConquestModeOpenLabel;
	public dfControl DailyModeOpenPanel;
	public dfLabel DailyModeOpenLabel;

	/// <summary>
	/// Every handler here looks up the "Home" lobby on each click. The name must match a lobby of
	/// type B1LobbyHome, because the as cast gives null otherwise.
	/// </summary>
	public void OnClickInfinityMode()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickInfinityMode();
	}

	public void OnClickConquestMode()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickConquestMode();
	}

	public void OnClickDailyMode()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickDailyMode();
	}

	public void OnClickEvent()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickEvent();
	}

	public void OnClickFreeShop()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickFreeShop();
	}

	public void OnClickPackageShop()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickPackageShop();
	}

	/// <summary>
	/// The auto replay and auto skill buffs each have three entries: the plain click, the click
	/// paid by ads, and the click paid by cash. Each entry forwards to its own B1LobbyHome method.
	/// </summary>
	public void OnClickAutoReplayBuff()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickAutoReplayBuff();
	}

	public void OnClickAutoReplayBuffApplyByAds()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickAutoReplayBuffApplyByAds();
	}

	public void OnClickAutoReplayBuffApplyByCash()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickAutoReplayBuffApplyByCash();
	}

	public void OnClickAutoSkillBuff()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickAutoSkillBuff();
	}

	public void OnClickAutoSkillBuffApplyByAds()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickAutoSkillBuffApplyByAds();
	}

	public void OnClickAutoSkillBuffApplyByCash()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickAutoSkillBuffApplyByCash();
	}

	public void OnClickGoldBuff()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickGoldBuff();
	}

	/// <summary>
	/// The GPGS handlers, achievements, leaderboard and invites each forward to a separate
	/// B1LobbyHome method.
	/// </summary>
	public void OnClickGPGSPad()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickGPGSPad();
	}

	public void OnClickGoogleAchievements()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickGoogleAchievements();
	}

	public void OnClickLeaderBoard()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickLeaderBoard();
	}

	public void OnClickInviteFacebook()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickInviteFacebook();
	}

	public void OnClickInviteKakaotalk()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickInviteKakaotalk();
	}

	public void OnClickCommunity()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickCommunity();
	}

	/// <summary>
	/// Forwards to the home lobby's cheat handler. CheatButton is the matching control.
	/// </summary>
	public void OnClickCheat()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
		lobbyHome.OnClickCheat();
	}
}
