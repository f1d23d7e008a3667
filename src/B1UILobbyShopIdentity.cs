using UnityEngine;

/// <summary>
/// Shop screen controls. Its tab clicks forward to the "Shop" lobby.
/// </summary>
public class B1UILobbyShopIdentity : MonoBehaviour
{
	public dfScrollPanel Panel;
	// One focus per shop tab; the visible one is the current tab.
	public dfControl[] TabFocusList;

	/// <summary>
	/// The "Shop" lobby must be of type B1LobbyShop, or the as cast gives null.
	/// </summary>
	public void OnClickPackageTab()
	{
		B1LobbyShop lobbyShop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
		lobbyShop.OnClickPackageTab();
	}

	public void OnClickTabCristal()
	{
		B1LobbyShop lobbyShop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
		lobbyShop.OnClickTabCristal();
	}

	public void OnClickTabGold()
	{
		B1LobbyShop lobbyShop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
		lobbyShop.OnClickTabGold();
	}

	public void OnClickTabShield()
	{
		B1LobbyShop lobbyShop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
		lobbyShop.OnClickTabShield();
	}
}
