using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of hero slots in the team (Hero) section. The list item is the row's hero table ids.
/// </summary>
public class B1UICharSlotRowIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public B1UITeamHeroSlotIdentity[] CharSlotList;

	dfControl panel;

	void Awake()
	{
		panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);
	}

	dfControl IDFVirtualScrollingTile.GetDfPanel()
	{
		return panel;
	}

	public int VirtualScrollItemIndex { get; set; }

	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		List<uint> charTableIds = (List<uint>)backingListItem;
		for (int i = 0; i < CharSlotList.Length; ++i)
		{
			// Slots past the row's ids stay empty and hidden.
			bool used = i < charTableIds.Count;
			CharSlotList[i].HeroSlot.IsVisible = used;
			if (used)
				CharSlotList[i].UpdateUI(charTableIds[i]);
			else
				CharSlotList[i].CharTableId = uint.MaxValue;
		}
	}
}
