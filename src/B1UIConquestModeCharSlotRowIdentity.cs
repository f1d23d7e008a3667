using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of the conquest mode hero change list. The list item is the row's hero table ids.
/// </summary>
public class B1UIConquestModeCharSlotRowIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfControl[] CharSlotPanelList;
	public B1UIConquestModeCharSlotIdentity[] CharSlotIdentityList;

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
		for (int i = 0; i < CharSlotIdentityList.Length; ++i)
		{
			// Slots past the row's ids are cleared; UpdateUI hides an empty slot.
			CharSlotIdentityList[i].UpdateUI(i < charTableIds.Count ? charTableIds[i] : uint.MaxValue);
		}
	}
}
