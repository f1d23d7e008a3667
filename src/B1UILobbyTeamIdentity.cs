using UnityEngine;

/// <summary>
/// Holds only the team scroll panel and has no click handlers.
/// </summary>
public class B1UILobbyTeamIdentity : MonoBehaviour
{
	public dfScrollPanel ScrollPanel;
}
