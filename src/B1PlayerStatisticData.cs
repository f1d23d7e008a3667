using System.Collections.Generic;
using System.IO;

/// <summary>
/// Lifetime counters of the player. The compose count per compose table id decides when the
/// scripted (fixed) compose results run out.
/// </summary>
public class B1PlayerStatisticData
{
	private Dictionary<uint, int> _itemComposeCounts;

	public B1PlayerStatisticData()
	{
		_itemComposeCounts = new Dictionary<uint, int>();
	}

	/// <summary>
	/// The read order must match SaveData: a count, then (compose table id, count) pairs.
	/// </summary>
	public B1PlayerStatisticData(BinaryReader reader)
	{
		_itemComposeCounts = new Dictionary<uint, int>();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
		{
			uint composeTableId = reader.ReadUInt32();
			int composeCount = reader.ReadInt32();
			_itemComposeCounts[composeTableId] = composeCount;
		}
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_itemComposeCounts.Count);
		foreach (KeyValuePair<uint, int> kv in _itemComposeCounts)
		{
			writer.Write(kv.Key);
			writer.Write(kv.Value);
		}
	}

	public int GetItemComposeCount(uint composeTableId)
	{
		int count = 0;
		_itemComposeCounts.TryGetValue(composeTableId, out count);
		return count;
	}

	public void IncreaseItemComposeCount(uint composeTableId)
	{
		_itemComposeCounts[composeTableId] = GetItemComposeCount(composeTableId) + 1;
	}
}
