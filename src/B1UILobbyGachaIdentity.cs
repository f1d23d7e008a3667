using UnityEngine;

/// <summary>
/// The gacha section. Its slots (B1UIGachaIdentity) are made in GachaSlotScrollPanel from the
/// gacha table ids; a slot's buy button is bound to its own B1UIGachaIdentity.OnClickBuy.
/// </summary>
public class B1UILobbyGachaIdentity : MonoBehaviour
{
	public dfScrollPanel GachaSlotScrollPanel;

	/// <summary>
	/// The slot at slotIndex among the scroll panel's slots, or null.
	/// </summary>
	public B1UIGachaIdentity GetGachaSlot(int slotIndex)
	{
		int index = 0;
		for (int i = 0; i < GachaSlotScrollPanel.Controls.Count; ++i)
		{
			B1UIGachaIdentity gachaSlot = GachaSlotScrollPanel.Controls[i].GetComponent<B1UIGachaIdentity>();
			if (gachaSlot == null || !gachaSlot.gameObject.activeSelf)
				continue;

			if (index == slotIndex)
				return gachaSlot;
			++index;
		}
		return null;
	}

	public void OnClickAgainGacha()
	{
		B1LobbyGacha lobbyGacha = B1LobbyManager.Instance.GetLobby("Gacha") as B1LobbyGacha;
		lobbyGacha.OnClickAgainGacha();
	}
}
