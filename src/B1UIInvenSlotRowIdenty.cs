using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of item slots in a virtually scrolled item list. The list item is the row's entries:
/// inventory indices (SetInventoryBase), item table ids (SetItemTableIdBase) or table ids with
/// counts (isItemTableIdAndCountBase). The template tile is switched before Virtualize, so the
/// tiles made from it read their entries the same way.
/// </summary>
public class B1UIInvenSlotRowIdenty : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfControl[] InvenSlotPanelList;
	public B1UIInvenIdentity[] InvenSlotIdentityList;

	public bool isItemTableIdBase = false;
	public bool isItemTableIdAndCountBase = false;
	public bool usableMarkX = false;
	public bool invenSlotDescVisible = false;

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

	public void SetInventoryBase(bool usableMarkX, bool invenSlotDescVisible)
	{
		isItemTableIdBase = false;
		isItemTableIdAndCountBase = false;
		this.usableMarkX = usableMarkX;
		this.invenSlotDescVisible = invenSlotDescVisible;
	}

	public void SetItemTableIdBase()
	{
		isItemTableIdBase = true;
		isItemTableIdAndCountBase = false;
	}

	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		for (int i = 0; i < InvenSlotIdentityList.Length; ++i)
		{
			B1UIInvenIdentity slot = InvenSlotIdentityList[i];
			bool used = false;

			if (isItemTableIdAndCountBase)
			{
				List<KeyValuePair<uint, int>> entries = (List<KeyValuePair<uint, int>>)backingListItem;
				if (i < entries.Count)
				{
					used = true;
					slot.UpdateUI(null, entries[i].Key);
					slot.SetCount(entries[i].Value);
				}
			}
			else if (isItemTableIdBase)
			{
				List<uint> entries = (List<uint>)backingListItem;
				if (i < entries.Count)
				{
					used = true;
					slot.UpdateUI(null, entries[i]);
				}
			}
			else
			{
				// A negative index is an empty padding slot.
				List<int> entries = (List<int>)backingListItem;
				if (i < entries.Count && entries[i] >= 0)
				{
					used = true;
					B1ItemData item = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(entries[i]);
					slot.UpdateUI(item, uint.MaxValue, false, invenSlotDescVisible, usableMarkX, false);
				}
			}

			if (!used)
				slot.UpdateUI(null, uint.MaxValue);
			InvenSlotPanelList[i].IsVisible = used;
		}
	}
}
