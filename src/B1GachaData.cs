/*
 * Keeps per-gacha player state keyed by gacha table id and moves it to and from a binary save
 * stream. Each GachaSection holds a pull count, its B1FixedRandomData and the UTC tick time of the
 * last pull. The reader constructors pick a field layout from B1GameData.CurrentGameDataVersion,
 * while SaveData writes only the newest layout. UpdateTime adds a section for each gacha table row
 * that lacks one, and HasAnyNotice reads the same table, the item inventory and the last pull
 * times to decide whether a gacha notice shows.
 */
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

		/// <summary>
		/// Used for sections created at run time, so the count and last pull time start at zero.
		/// </summary>
		public GachaSection()
		{
			fixedRandomData = new B1FixedRandomData();
		}

		public GachaSection(BinaryReader reader)
		{
			// The layouts for version 1 and below and for versions 2 to 3 carry leading fields
			// that are read only to advance the stream. They hold no fixed random data, so a fresh
			// instance is made.
			if (B1GameData.CurrentGameDataVersion <= 1)
			{
				_ = reader.ReadInt64();
				_ = reader.ReadInt64();
				_ = reader.ReadInt32();
				gachaCount = reader.ReadInt32();
				fixedRandomData = new B1FixedRandomData();
			}
			else if (B1GameData.CurrentGameDataVersion <= 3)
			{
				_ = reader.ReadInt64();
				_ = reader.ReadInt64();
				_ = reader.ReadInt32();
				gachaCount = reader.ReadInt32();
				_ = reader.ReadInt32();
				_ = reader.ReadInt32();
				fixedRandomData = new B1FixedRandomData();
			}
			else if (B1GameData.CurrentGameDataVersion <= 10)
			{
				// Versions 4 to 10 store the count and fixed random data but no last pull time,
				// which stays 0.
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
		/// Writes the newest layout, in the same order the final branch of the reader constructor
		/// expects.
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
		// Version 3 and older saves also hold the current time, the next reset time and an Int32
		// section count. Newer saves hold only the count, which leaves the reset time at 0 so
		// UpdateTime computes it.
		if (B1GameData.CurrentGameDataVersion <= 3)
		{
			_currentTimeUtc = reader.ReadInt64();
			_nextDailyResetTimeUTC = reader.ReadInt64();
			int sectionCount = reader.ReadInt32();
			_gachaSections = new Dictionary<uint, GachaSection>();
			for (int i = 0; i < sectionCount; i++)
			{
				uint gachaTableId = reader.ReadUInt32();
				GachaSection section = new GachaSection(reader);
				_gachaSections.Add(gachaTableId, section);
			}
		}
		else
		{
			// The count is read with ReadChar to mirror SaveData, which writes it as a char.
			int sectionCount = reader.ReadChar();
			_gachaSections = new Dictionary<uint, GachaSection>();
			for (int j = 0; j < sectionCount; j++)
			{
				uint gachaTableId = reader.ReadUInt32();
				GachaSection section = new GachaSection(reader);
				_gachaSections.Add(gachaTableId, section);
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
		writer.Write((char)_gachaSections.Count);
		using (Dictionary<uint, GachaSection>.Enumerator enumerator = _gachaSections.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<uint, GachaSection> current = enumerator.Current;
				uint gachaTableId = current.Key;
				GachaSection section = current.Value;
				writer.Write(gachaTableId);
				section.SaveData(writer);
			}
		}
	}

	/// <summary>
	/// Only clears the needs-update flag; nothing is read from the table here.
	/// </summary>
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

	/// <summary>
	/// The result is cached in _gachaNotice. The table scan reruns only while the notice flag is
	/// set, and the field initializer sets it for the first call.
	/// </summary>
	public bool HasAnyNotice()
	{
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

					// Holding the free-gacha item of any shop-visible gacha is enough to show the
					// notice.
					if (MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(gachaTableFreeGachaItemTableId) != null)
					{
						_gachaNotice = true;
						break;
					}

					int gachaTablePriceType = B1DataNodeHelper.GetGachaTablePriceType(node);
					if (gachaTablePriceType == (int)PriceType.Ads)
					{
						uint gachaTableID = B1DataNodeHelper.GetGachaTableID(node);
						long lastGachaTimeUtc = GetLastGachaTimeUtc(gachaTableID);
						long nowTicks = UnbiasedTime.Instance.UtcNow().Ticks;
						long gachaTableAdsCoolTimeSec = B1DataNodeHelper.GetGachaTableAdsCoolTimeSec(node);
						// Ticks are 100 ns, so seconds are multiplied by 10,000,000, and a 30
						// second cooldown adds 300,000,000 ticks. With no recorded pull the last
						// time is 0, so an ad gacha counts as ready.
						long adsReadyTicks = lastGachaTimeUtc + gachaTableAdsCoolTimeSec * 10000000;
						if (nowTicks >= adsReadyTicks)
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
		// Computed once while zero: the current UTC time is turned to local time, moved a day
		// ahead and cut to midnight. Local 23:10 therefore gives the next local 00:00, which is
		// stored as UTC ticks.
		if (_nextDailyResetTimeUTC == 0L)
		{
			DateTime dateTime = new DateTime(_currentTimeUtc, DateTimeKind.Utc);
			dateTime = dateTime.ToLocalTime();
			dateTime = dateTime.AddDays(1.0);
			DateTime nextMidnightLocal = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, DateTimeKind.Local);
			_nextDailyResetTimeUTC = nextMidnightLocal.ToUniversalTime().Ticks;
		}
		B1DataNode gachaTable = B1DataNodeHelper.GetGachaTable();
		for (int i = 0; i < gachaTable.GetChildNodeCount(); i++)
		{
			B1DataNode node = gachaTable.GetNode(i);
			uint gachaTableId = B1DataNodeHelper.GetUIntAttribute(node, "ID");
			GachaSection section = null;
			// Existing sections keep their saved state; only table ids without a section get a new
			// one.
			_gachaSections.TryGetValue(gachaTableId, out section);
			if (section == null)
			{
				section = new GachaSection();
				_gachaSections.Add(gachaTableId, section);
			}
		}
	}

	public int GetGachaTryCount(uint gachaTableId)
	{
		GachaSection section = null;
		if (_gachaSections.TryGetValue(gachaTableId, out section))
		{
			return section.gachaCount;
		}
		return 0;
	}

	public void IncreaseGachaTryCount(uint gachaTableId)
	{
		GachaSection section = null;
		// Ids with no section are ignored, so sections must first exist, for example through
		// UpdateTime or a loaded save.
		if (_gachaSections.TryGetValue(gachaTableId, out section))
		{
			section.gachaCount++;
		}
	}

	public bool IsFreeGacha(uint gachaTableId)
	{
		// Returns false for every id.
		return false;
	}

	public B1FixedRandomData GetGachaSectionFixedRandomData(uint gachaTableId)
	{
		GachaSection section = null;
		if (_gachaSections.TryGetValue(gachaTableId, out section))
		{
			return section.fixedRandomData;
		}
		// Callers get null for an id with no section.
		return null;
	}

	public bool SetLastGachaTimeUtc(uint gachaTableId, long lastGachaTimeUtc)
	{
		GachaSection section = null;
		if (_gachaSections.TryGetValue(gachaTableId, out section))
		{
			section.lastGachaTimeUtc = lastGachaTimeUtc;
			return true;
		}
		// false tells the caller that the id had no section and nothing was stored.
		return false;
	}

	public long GetLastGachaTimeUtc(uint gachaTableId)
	{
		GachaSection section = null;
		if (_gachaSections.TryGetValue(gachaTableId, out section))
		{
			return section.lastGachaTimeUtc;
		}
		return 0L;
	}
}
