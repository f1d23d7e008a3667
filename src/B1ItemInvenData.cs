using System.Collections.Generic;
using System.IO;

/// <summary>
/// The item inventory: the items not equipped on a hero, in the order they came in (that index
/// is what GetItem uses), the items gained since the player last looked (the new-item list), and
/// the inventory extend level, whose ItemInvenExtendTable row gives the number of slots.
/// </summary>
public class B1ItemInvenData
{
	private List<B1ItemData> _items;
	private List<B1ItemData> _newItems;
	private int _extendLevel;

	public B1ItemInvenData()
	{
		_items = new List<B1ItemData>();
		_newItems = new List<B1ItemData>();
		_extendLevel = 0;
	}

	/// <summary>
	/// The read order must match SaveData: the extend level, the items, then the inventory
	/// indexes of the new items.
	/// </summary>
	public B1ItemInvenData(BinaryReader reader)
	{
		_extendLevel = reader.ReadInt32();

		int itemCount = reader.ReadInt32();
		_items = new List<B1ItemData>(itemCount);
		for (int i = 0; i < itemCount; ++i)
		{
			_items.Add(new B1ItemData(reader));
		}

		int newItemCount = reader.ReadInt32();
		_newItems = new List<B1ItemData>(newItemCount);
		for (int i = 0; i < newItemCount; ++i)
		{
			int index = reader.ReadInt32();
			if (index >= 0 && index < _items.Count)
			{
				_newItems.Add(_items[index]);
			}
		}
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_extendLevel);

		writer.Write(_items.Count);
		for (int i = 0; i < _items.Count; ++i)
		{
			_items[i].SaveData(writer);
		}

		writer.Write(_newItems.Count);
		for (int i = 0; i < _newItems.Count; ++i)
		{
			writer.Write(_items.IndexOf(_newItems[i]));
		}
	}

	public int GetExtendLevel()
	{
		return _extendLevel;
	}

	public void SetExtendLevel(int extendLevel)
	{
		_extendLevel = System.Math.Max(0, extendLevel);
	}

	public void ExtendLevelUp()
	{
		_extendLevel++;
	}

	/// <summary>
	/// The number of slots at the current extend level.
	/// </summary>
	public int GetInvenCapacity()
	{
		return B1DataNodeHelper.GetItemInvenExtendTableInvenCount(_extendLevel);
	}

	public int GetItemCount()
	{
		return _items.Count;
	}

	/// <summary>
	/// Every entry takes one slot, a whole stack included.
	/// </summary>
	public int GetOccupyItemCount()
	{
		return _items.Count;
	}

	public B1ItemData GetItem(int index)
	{
		if (index >= 0 && index < _items.Count)
		{
			return _items[index];
		}

		return null;
	}

	public bool IsItemInvenFull()
	{
		return GetOccupyItemCount() >= GetInvenCapacity();
	}

	/// <summary>
	/// The stack of that table id, or null when the item is not stackable or none is held.
	/// </summary>
	public B1ItemData GetStackableItemByTableId(uint tableId)
	{
		for (int i = 0; i < _items.Count; ++i)
		{
			B1ItemData item = _items[i];
			if (item.GetTableId() == tableId && item.GetStackEnable())
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// Adds the item at the end; isNew also puts it on the new-item list. The same object is
	/// never added twice. Adding does not check the capacity: callers check IsItemInvenFull first.
	/// </summary>
	public void AddItem(B1ItemData item, bool isNew)
	{
		if (item == null || _items.Contains(item))
			return;

		_items.Add(item);

		if (isNew)
		{
			_newItems.Add(item);
		}
	}

	public void RemoveItem(B1ItemData item)
	{
		_items.Remove(item);
		_newItems.Remove(item);
	}

	/// <summary>
	/// Puts newItem in the place of oldItem (an item being equipped makes room for the one it
	/// replaces). False when oldItem is not in the inventory.
	/// </summary>
	public bool ChangeItem(B1ItemData oldItem, B1ItemData newItem)
	{
		int index = _items.IndexOf(oldItem);
		if (index < 0 || newItem == null)
		{
			return false;
		}

		_items[index] = newItem;
		_newItems.Remove(oldItem);
		return true;
	}

	/// <summary>
	/// Sells every unequipped item of the type whose grade is at most the given grade and returns
	/// the gold they fetch together.
	/// </summary>
	public int RemoveItemSellByBelow(int itemType, int grade)
	{
		long gold = 0;
		for (int i = _items.Count - 1; i >= 0; --i)
		{
			B1ItemData item = _items[i];
			if (item.GetItemType() == itemType && item.GetGrade() <= grade && !item.GetEquipped())
			{
				gold += item.GetSellPriceTotal();
				RemoveItem(item);
			}
		}

		return (int)System.Math.Min(gold, int.MaxValue);
	}

	/// <summary>
	/// The inventory changed: every item checks again whether it can be levelled, enchanted,
	/// evolved or composed.
	/// </summary>
	public void NeedRefreshItemUpgradeNotice()
	{
		for (int i = 0; i < _items.Count; ++i)
		{
			B1ItemData item = _items[i];
			item.SetNeedUpdateLevelUpPossible(true);
			item.SetNeedUpdateEnchantPossible(true);
			item.SetNeedUpdateEvolvePossible(true);
			item.SetNeedUpdateComposePossible(true);
		}
	}

	public bool HasNewItemList()
	{
		return _newItems.Count > 0;
	}

	public void ClearNewItemList()
	{
		_newItems.Clear();
	}
}
