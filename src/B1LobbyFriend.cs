/// <summary>
/// Lobby state for the friend section. Its one action is the Facebook invite, which is the same
/// invite the home section sends.
/// </summary>
public class B1LobbyFriend : B1LobbyBase
{
	public B1LobbyFriend(string name) : base(name)
	{
	}

	public override void Enter()
	{
		UpdateUI();
	}

	public override void Leave()
	{
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	public override void UpdateUI()
	{
	}

	public override void Update()
	{
	}

	public void OnClickInviteFacebook()
	{
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby(B1LobbyManager.LOBBY_HOME) as B1LobbyHome;
		lobbyHome.OnClickInviteFacebook();
	}
}
