using System;
using System.Collections.Generic;
using System.IO;

public class B1GachaData
{
	public class GachaSection
	{
		public long lastGachaTimeUtc;

		public int gachaCount;

		public B1FixedRandomData fixedRandomData;

		private int currentRandomCount;

		public GachaSection()
		{
			fixedRandomData = new B1FixedRandomData();
		}

		/// <summary>
		/// The field layout depends on the save version. Older branches read some values only to
		/// advance the stream. lastGachaTimeUtc is restored only from version 11 on; otherwise it
		/// stays 0.
		/// </summary>
		public GachaSection(BinaryReader reader)
		{
			if (B1GameData.CurrentGameDataVersion <= 1)
			{
				long num = reader.ReadInt64();
				long num2 = reader.ReadInt64();
				int num3 = reader.ReadInt32();
				gachaCount = reader.ReadInt32();
				fixedRandomData = new B1FixedRandomData();
			}
			else if (B1GameData.CurrentGameDataVersion <= 3)
			{
				long num4 = reader.ReadInt64();
				long num5 = reader.ReadInt64();
				int num6 = reader.ReadInt32();
				gachaCount = reader.ReadInt32();
				int num7 = reader.ReadInt32();
				int num8 = reader.ReadInt32();
				fixedRandomData = new B1FixedRandomData();
			}
			else if (B1GameData.CurrentGameDataVersion <= 10)
			{
				gachaCount = reader.ReadInt32();
				fixedRandomData = new B1FixedRandomData(reader);
			}
			else
			{
				gachaCount = reader.ReadInt32();
				fixedRandomData = new B1FixedRandomData(reader);
				lastGachaTimeUtc = reader.ReadInt64();
			}
		}

		/// <summary>
		/// The write order must match the newest reading branch: count, fixed-random data, last
		/// draw time.
		/// </summary>
		public void SaveData(BinaryWriter writer)
		{
			writer.Write(gachaCount);
			fixedRandomData.SaveData(writer);
			writer.Write(lastGachaTimeUtc);
		}
	}

	public const string Field_ClassName = "Gacha";

	public const string Field_Gachas = "gachas";

	public const string Field_CurrentTimeUTC = "curTimeUTC";

	public const string Field_GachaSections = "gachaSections";

	public const string Field_NextDailyResetTimeUTC = "nextDailyResetTimeUtc";

	public const string Field_Gachas_LastGachaTimeUTC = "lastGachaTimeUtc";

	public const string Field_Gachas_NextFreeGachaTimeUTC = "nextFreeGachaTimeUtc";

	public const string Field_Gachas_FreeCount = "freeCount";

	public const string Field_GachaCountList = "gachaCountList";

	private long _currentTimeUtc;

	private long _nextDailyResetTimeUTC;

	private Dictionary<uint, GachaSection> _gachaSections;

	private bool _gachaNotice;

	private bool _needUpdateNotice = true;
	private bool _needUpdateFromTable = true;

	public B1GachaData()
	{
		_gachaSections = new Dictionary<uint, GachaSection>();
		LoadFromTable();
	}

	public B1GachaData(BinaryReader reader)
	{
		if (B1GameData.CurrentGameDataVersion <= 3)
		{
			_currentTimeUtc = reader.ReadInt64();
			_nextDailyResetTimeUTC = reader.ReadInt64();
			int num = reader.ReadInt32();
			_gachaSections = new Dictionary<uint, GachaSection>();
			for (int i = 0; i < num; i++)
			{
				uint key = reader.ReadUInt32();
				GachaSection value = new GachaSection(reader);
				_gachaSections.Add(key, value);
			}
		}
		else
		{
			// Newer saves store the section count as a char, matching SaveData. The stored times
			// are not read and start at 0, so UpdateTime recomputes the reset time.
			int num2 = reader.ReadChar();
			_gachaSections = new Dictionary<uint, GachaSection>();
			for (int j = 0; j < num2; j++)
			{
				uint key2 = reader.ReadUInt32();
				GachaSection value2 = new GachaSection(reader);
				_gachaSections.Add(key2, value2);
			}
		}
		LoadFromTable();
	}

	public bool GetNeedUpdateFromTable()
	{
		return _needUpdateFromTable;
	}

	public void SetNeedUpdateFromTable(bool needUpdate)
	{
		_needUpdateFromTable = needUpdate;
	}

	public virtual void SaveData(BinaryWriter writer)
	{
		// The count is written as a char, so it must be read back with ReadChar using the same
		// encoding.
		writer.Write((char)_gachaSections.Count);
		using (Dictionary<uint, GachaSection>.Enumerator enumerator = _gachaSections.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<uint, GachaSection> current = enumerator.Current;
				uint key = current.Key;
				GachaSection value = current.Value;
				writer.Write(key);
				value.SaveData(writer);
			}
		}
	}

	public void LoadFromTable()
	{
		if (GetNeedUpdateFromTable())
		{
			SetNeedUpdateFromTable(false);
		}
	}

	public void SetNeedUpdateNotice(bool needUpdate)
	{
		_needUpdateNotice = needUpdate;
	}

	public bool GetNeedUpdateNotice()
	{
		return _needUpdateNotice;
	}

	public bool HasAnyNotice()
	{
		// The result is cached. The table is rescanned only after SetNeedUpdateNotice(true), and
		// the flag is cleared before scanning.
		if (GetNeedUpdateNotice())
		{
			SetNeedUpdateNotice(false);
			_gachaNotice = false;
			B1DataNode gachaTable = B1DataNodeHelper.GetGachaTable();

			for (int i = 0; i < gachaTable.GetChildNodeCount(); i++)
			{
				B1DataNode node = gachaTable.GetNode(i);
				bool gachaTableGachaShopVisible = B1DataNodeHelper.GetGachaTableGachaShopVisible(node);

				if (gachaTableGachaShopVisible)
				{
					uint gachaTableFreeGachaItemTableId = B1DataNodeHelper.GetGachaTableFreeGachaItemTableId(node);

					// Holding the free-draw item is enough to raise the notice.
					bool flag = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(gachaTableFreeGachaItemTableId) == null;
					if (!flag)
					{
						_gachaNotice = true;
						break;
					}

					int gachaTablePriceType = B1DataNodeHelper.GetGachaTablePriceType(node);
					if (gachaTablePriceType == 3)
					{
						uint gachaTableID = B1DataNodeHelper.GetGachaTableID(node);
						long lastGachaTimeUtc = GetLastGachaTimeUtc(gachaTableID);
						long ticks = UnbiasedTime.Instance.UtcNow().Ticks;
						long gachaTableAdsCoolTimeSec = B1DataNodeHelper.GetGachaTableAdsCoolTimeSec(node);
						// The cooldown is in seconds and ticks are 100 ns, so a 300 s cooldown
						// adds 3,000,000,000 ticks. An ID with no section reports last time 0, so
						// it counts as ready.
						long num = lastGachaTimeUtc + gachaTableAdsCoolTimeSec * 10000000;
						if (ticks >= num)
						{
							_gachaNotice = true;
							break;
						}
					}
				}
			}
		}
		return _gachaNotice;
	}

	public void UpdateTime(long timeNowUtc)
	{
		_currentTimeUtc = timeNowUtc;
		int hour = 0;
		int minute = 0;
		int second = 0;
		// This runs only once and gives the next local midnight as UTC ticks. For example, at
		// 15:30 local it gives 00:00 local the following day.
		if (_nextDailyResetTimeUTC == 0L)
		{
			DateTime dateTime = new DateTime(_currentTimeUtc, DateTimeKind.Utc);
			dateTime = dateTime.ToLocalTime();
			dateTime = dateTime.AddDays(1.0);
			DateTime value = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, minute, second, DateTimeKind.Local);
			_nextDailyResetTimeUTC = value.ToUniversalTime().Ticks;
		}
		B1DataNode gachaTable = B1DataNodeHelper.GetGachaTable();
		// Every table ID gets a section here, so later Set and Increase calls find one. Sections
		// for IDs no longer in the table are kept and saved.
		for (int i = 0; i < gachaTable.GetChildNodeCount(); i++)
		{
			B1DataNode node = gachaTable.GetNode(i);
			uint uIntAttribute = B1DataNodeHelper.GetUIntAttribute(node, "ID");
			GachaSection value2 = null;
			_gachaSections.TryGetValue(uIntAttribute, out value2);
			if (value2 == null)
			{
				value2 = new GachaSection();
				_gachaSections.Add(uIntAttribute, value2);
			}
		}
	}

	public int GetGachaTryCount(uint gachaTableId)
	{
		int result = 0;
		GachaSection value = null;
		if (_gachaSections.TryGetValue(gachaTableId, out value))
		{
			return value.gachaCount;
		}
		return result;
	}

	public void IncreaseGachaTryCount(uint gachaTableId)
	{
		GachaSection value = null;
		// Unknown IDs are ignored; UpdateTime creates the sections.
		if (_gachaSections.TryGetValue(gachaTableId, out value))
		{
			value.gachaCount++;
		}
	}

	public bool IsFreeGacha(uint gachaTableId)
	{
		bool result = false;
		return result;
	}

	public B1FixedRandomData GetGachaSectionFixedRandomData(uint gachaTableId)
	{
		GachaSection value = null;
		if (_gachaSections.TryGetValue(gachaTableId, out value))
		{
			return value.fixedRandomData;
		}
		return null;
	}

	public bool SetLastGachaTimeUtc(uint gachaTableId, long lastGachaTimeUtc)
	{
		GachaSection value = null;
		if (_gachaSections.TryGetValue(gachaTableId, out value))
		{
			value.lastGachaTimeUtc = lastGachaTimeUtc;
			return true;
		}
		return false;
	}

	public long GetLastGachaTimeUtc(uint gachaTableId)
	{
		GachaSection value = null;
		if (_gachaSections.TryGetValue(gachaTableId, out value))
		{
			return value.lastGachaTimeUtc;
		}
		return 0L;
	}
}
