using UnityEngine;

/// <summary>
/// The gacha section. Its slots (B1UIGachaIdentity) are made in GachaSlotScrollPanel from the
/// gacha table ids; a slot's buy button is bound to its own B1UIGachaIdentity.OnClickBuy.
/// </summary>
public class B1UILobbyGachaIdentity : MonoBehaviour
{
	public dfScrollPanel GachaSlotScrollPanel;

	/// <summary>
	/// The slot showing the gacha table id (tutorial 7 taps gacha 1's buy button), or null.
	/// </summary>
	public B1UIGachaIdentity GetGachaSlot(uint gachaTableId)
	{
		for (int i = 0; i < GachaSlotScrollPanel.Controls.Count; ++i)
		{
			B1UIGachaIdentity gachaSlot = GachaSlotScrollPanel.Controls[i].GetComponent<B1UIGachaIdentity>();
			if (gachaSlot == null || !gachaSlot.gameObject.activeSelf)
				continue;

			if (gachaSlot.GetGachaTableId() == gachaTableId)
				return gachaSlot;
		}
		return null;
	}

	public void OnClickAgainGacha()
	{
		B1LobbyGacha lobbyGacha = B1LobbyManager.Instance.GetLobby("Gacha") as B1LobbyGacha;
		lobbyGacha.OnClickAgainGacha();
	}
}
