using UnityEngine;

public class B1UILobbyShopIdentity : MonoBehaviour
{
	public dfScrollPanel Panel;
	// One focus per shop tab; the visible one is the current tab.
	public dfControl[] TabFocusList;
}
