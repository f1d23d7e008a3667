using UnityEngine;

/// <summary>
/// The gacha section. Its slots (B1UIGachaIdentity) are made in GachaSlotScrollPanel from the
/// gacha table ids.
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

	/// <summary>
	/// The buy button of a slot: buys the gacha of the slot it belongs to.
	/// </summary>
	public void OnClickBuy(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1UIGachaIdentity gachaSlot = control.GetComponentInParent<B1UIGachaIdentity>();
		if (gachaSlot == null)
			return;

		B1LobbyGacha lobbyGacha = B1LobbyManager.Instance.GetLobby("Gacha") as B1LobbyGacha;
		lobbyGacha.OnClickBuy(gachaSlot.GetGachaTableId());
	}

	public void OnClickAgainGacha()
	{
		B1LobbyGacha lobbyGacha = B1LobbyManager.Instance.GetLobby("Gacha") as B1LobbyGacha;
		lobbyGacha.OnClickAgainGacha();
	}
}
