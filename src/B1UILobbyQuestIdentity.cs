using UnityEngine;

/// <summary>
/// Quest screen controls. Each tab has a focus control and a notice control.
/// </summary>
public class B1UILobbyQuestIdentity : MonoBehaviour
{
	public dfScrollPanel Panel;
	public dfLabel QuestCompleteDescLabel;

	public dfControl DailyTabFocus;
	public dfControl DailyTabNotice;
	public dfControl MainTabFocus;
	public dfControl MainTabNotice;
	public dfControl AchievementTabFocus;
	public dfControl AchievementTabNotice;

	/// <summary>
	/// Each tab handler looks up the "Quest" lobby, which must be of type B1LobbyQuest.
	/// </summary>
	public void OnClickQuestDailyTab()
	{
		B1LobbyQuest lobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
		lobbyQuest.OnClickQuestDailyTab();
	}

	public void OnClickQuestMainTab()
	{
		B1LobbyQuest lobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
		lobbyQuest.OnClickQuestMainTab();
	}

	public void OnClickQuestAchievementTab()
	{
		B1LobbyQuest lobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
		lobbyQuest.OnClickQuestAchievementTab();
	}
}
