using System.Collections.Generic;
using System.IO;

/// <summary>
/// Everything saved about one player. The save file is written with BinaryWriter (UTF-8): the
/// format version (Int32), then each part in this order, each through its own SaveData:
/// User, Player, Tutorial, CharInven (heroes with their equipped items), ItemInven, AdventureMode,
/// ConquestModeData, DailyModeData, InfinityModeData, Quest, Gacha, Shop, AttendanceData,
/// PlayerStatisticData, then the game's own random streams (the general stream and the item
/// compose streams, one per resource grade). The parts read their table values after reading,
/// so the tables must be loaded before LoadFrom.
/// </summary>
public class B1GameData
{
	/// <summary>
	/// The version SaveTo writes: the newest layout every part's reader knows.
	/// </summary>
	public const int LatestGameDataVersion = 12;

	/// <summary>
	/// The version of the data being read. The parts' readers test it to pick the layout of the
	/// stream; LoadFrom sets it from the file and puts it back to the latest version afterwards.
	/// </summary>
	public static int CurrentGameDataVersion = LatestGameDataVersion;

	public B1UserData User;
	public B1PlayerData Player;
	public B1TutorialData Tutorial;
	public B1CharacterInvenData CharInven;
	public B1ItemInvenData ItemInven;
	public B1AdventureModeData AdventureMode;
	public B1ConquestModeData ConquestModeData;
	public B1DailyModeData DailyModeData;
	public B1InfinityModeData InfinityModeData;
	public B1QuestData Quest;
	public B1GachaData Gacha;
	public B1ShopData Shop;
	public B1AttendanceData AttendanceData;
	public B1PlayerStatisticData PlayerStatisticData;

	private B1FixedRandomData _fixedRandomData;
	private List<B1FixedRandomData> _itemComposeFixedRandomDataList;

	/// <summary>
	/// Empty parts; Initialize fills them for a new game.
	/// </summary>
	public B1GameData()
	{
		User = new B1UserData();
		Player = new B1PlayerData();
		Tutorial = new B1TutorialData();
		CharInven = new B1CharacterInvenData();
		ItemInven = new B1ItemInvenData();
		AdventureMode = new B1AdventureModeData();
		ConquestModeData = new B1ConquestModeData();
		DailyModeData = new B1DailyModeData();
		InfinityModeData = new B1InfinityModeData();
		Quest = new B1QuestData();
		Gacha = new B1GachaData();
		Shop = new B1ShopData();
		AttendanceData = new B1AttendanceData();
		PlayerStatisticData = new B1PlayerStatisticData();

		_fixedRandomData = new B1FixedRandomData();
		_itemComposeFixedRandomDataList = new List<B1FixedRandomData>();
	}

	/// <summary>
	/// Reads the parts in the order SaveTo writes them, with CurrentGameDataVersion already set to
	/// the file's version.
	/// </summary>
	private B1GameData(BinaryReader reader)
	{
		User = new B1UserData(reader);
		Player = new B1PlayerData(reader);
		Tutorial = new B1TutorialData(reader);
		CharInven = new B1CharacterInvenData(reader);
		ItemInven = new B1ItemInvenData(reader);
		AdventureMode = new B1AdventureModeData(reader);
		ConquestModeData = new B1ConquestModeData(reader);
		DailyModeData = new B1DailyModeData(reader);
		InfinityModeData = new B1InfinityModeData(reader);
		Quest = new B1QuestData(reader);
		Gacha = new B1GachaData(reader);
		Shop = new B1ShopData(reader);
		AttendanceData = new B1AttendanceData(reader);
		PlayerStatisticData = new B1PlayerStatisticData(reader);

		_fixedRandomData = new B1FixedRandomData(reader);
		int composeRandomCount = reader.ReadInt32();
		_itemComposeFixedRandomDataList = new List<B1FixedRandomData>(composeRandomCount);
		for (int i = 0; i < composeRandomCount; ++i)
		{
			_itemComposeFixedRandomDataList.Add(new B1FixedRandomData(reader));
		}
	}

	/// <summary>
	/// A new game from PlayerInfoTable's start values: start gold and cash, full shields, the
	/// start heroes (each built as a bought hero is: start level, first skill at level 1, its
	/// default weapon and armour equipped), the start team, the start inventory items and the
	/// start inventory extend level.
	/// </summary>
	public void Initialize()
	{
		B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();

		Player.SetGold(System.Math.Max(0, B1DataNodeHelper.GetPlayerInfoStartGold(playerInfoNode)));
		Player.SetCash(System.Math.Max(0, B1DataNodeHelper.GetPlayerInfoStartCash(playerInfoNode)));
		Player.SetShield(Player.GetShieldRechargeMaxCount());

		uint[] startCharacterIdList = B1DataNodeHelper.GetPlayerInfoStartCharacterIDList(playerInfoNode);
		if (startCharacterIdList != null)
		{
			for (int i = 0; i < startCharacterIdList.Length; ++i)
			{
				uint charTableId = startCharacterIdList[i];
				if (charTableId == 0 || charTableId == uint.MaxValue || CharInven.HasCharacter(charTableId))
					continue;

				CharInven.AddCharacter(CreateStartCharacter(charTableId));
			}
		}

		uint[] startTeamCharacterIdList = B1DataNodeHelper.GetPlayerInfoStartTeamCharacterIDList(playerInfoNode);
		if (startTeamCharacterIdList != null)
		{
			for (int i = 0; i < startTeamCharacterIdList.Length; ++i)
			{
				uint charTableId = startTeamCharacterIdList[i];
				// Only owned heroes go into the team; any other entry leaves the slot empty.
				if (!CharInven.HasCharacter(charTableId))
				{
					charTableId = uint.MaxValue;
				}
				Player.SetTeamCharacterTableId(i, charTableId);
			}
		}

		ItemInven.SetExtendLevel(B1DataNodeHelper.GetPlayerInfoStartInvenExtendLevel(playerInfoNode));

		uint[] startItemTableIdList = B1DataNodeHelper.GetPlayerInfoStartInvenItemTableIdList(playerInfoNode);
		int[] startItemCountList = B1DataNodeHelper.GetPlayerInfoStartInvenItemCountList(playerInfoNode);
		if (startItemTableIdList != null)
		{
			for (int i = 0; i < startItemTableIdList.Length; ++i)
			{
				int count = (startItemCountList != null && i < startItemCountList.Length) ? startItemCountList[i] : 1;
				AddStartItem(startItemTableIdList[i], count);
			}
		}

		ItemInven.ClearNewItemList();
		ItemInven.NeedRefreshItemUpgradeNotice();
		CharInven.NeedRefreshUpgradeNotice(true, true);
	}

	/// <summary>
	/// Built the way B1GameClient.TryCharacterBuyAsync builds a bought hero.
	/// </summary>
	private B1CharacterData CreateStartCharacter(uint charTableId)
	{
		B1CharacterData charData = new B1CharacterData(charTableId);
		int charStartLevel = B1DataNodeHelper.GetCharacterStartLevel(charData.GetTableId());
		charData.SetLevel(charStartLevel);
		charData.SetSkillLevel(0, 1);

		uint weaponItemTableId = B1DataNodeHelper.GetCharacterDefaultWeaponItemID(charData.GetTableId());
		B1ItemData weapon = new B1ItemData(weaponItemTableId, GetFixedRandomData());
		charData.ItemEquip(weapon);

		uint armorItemTableId = B1DataNodeHelper.GetCharacterDefaultArmorItemID(charData.GetTableId());
		B1ItemData armor = new B1ItemData(armorItemTableId, GetFixedRandomData());
		charData.ItemEquip(armor);

		return charData;
	}

	/// <summary>
	/// Gold, cash and shield ids go to the player; a stackable item joins its stack; any other
	/// item is added once per count.
	/// </summary>
	private void AddStartItem(uint itemTableId, int count)
	{
		if (itemTableId == 0 || itemTableId == uint.MaxValue || count <= 0)
			return;

		B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
		if (itemTableId == B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode))
		{
			Player.IncreaseGold(count);
			return;
		}
		if (itemTableId == B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode))
		{
			Player.IncreaseCash(count);
			return;
		}
		if (itemTableId == B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoNode))
		{
			Player.SetShield(Player.GetShield() + count);
			return;
		}

		if (B1DataNodeHelper.GetItemStackEnable(itemTableId))
		{
			B1ItemData item = ItemInven.GetStackableItemByTableId(itemTableId);
			if (item == null)
			{
				item = new B1ItemData(itemTableId, GetFixedRandomData());
				ItemInven.AddItem(item, false);
			}
			item.IncreaseStackCount(count);
		}
		else
		{
			for (int i = 0; i < count; ++i)
			{
				ItemInven.AddItem(new B1ItemData(itemTableId, GetFixedRandomData()), false);
			}
		}
	}

	/// <summary>
	/// The general random stream of the game: new items' options and other draws that belong to
	/// no mode.
	/// </summary>
	public B1FixedRandomData GetFixedRandomData()
	{
		return _fixedRandomData;
	}

	/// <summary>
	/// The stream for item composes of one resource grade (index = grade - 1).
	/// </summary>
	public B1FixedRandomData GetItemComposeFixedRandomData(int index)
	{
		index = System.Math.Max(0, index);
		while (_itemComposeFixedRandomDataList.Count <= index)
		{
			_itemComposeFixedRandomDataList.Add(new B1FixedRandomData());
		}

		return _itemComposeFixedRandomDataList[index];
	}

	/// <summary>
	/// The saved game at path, or a new game (as B1GameClient.InitializeNewGame makes it) when no
	/// file is there. A file of a newer, unknown version is refused with InvalidDataException.
	/// </summary>
	public static B1GameData LoadFrom(string path)
	{
		if (!File.Exists(path))
		{
			B1GameData newGameData = new B1GameData();
			newGameData.Initialize();
			return newGameData;
		}

		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		using (BinaryReader reader = new BinaryReader(stream))
		{
			int version = reader.ReadInt32();
			if (version < 1 || version > LatestGameDataVersion)
			{
				throw new InvalidDataException("Unknown save data version " + version + " in " + path);
			}

			CurrentGameDataVersion = version;
			try
			{
				return new B1GameData(reader);
			}
			finally
			{
				CurrentGameDataVersion = LatestGameDataVersion;
			}
		}
	}

	/// <summary>
	/// Writes the latest version and every part in LoadFrom's order. The whole file is built in
	/// memory first, so a failure while writing the parts leaves the old file untouched.
	/// </summary>
	public void SaveTo(string path)
	{
		byte[] bytes;
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(LatestGameDataVersion);

				User.SaveData(writer);
				Player.SaveData(writer);
				Tutorial.SaveData(writer);
				CharInven.SaveData(writer);
				ItemInven.SaveData(writer);
				AdventureMode.SaveData(writer);
				ConquestModeData.SaveData(writer);
				DailyModeData.SaveData(writer);
				InfinityModeData.SaveData(writer);
				Quest.SaveData(writer);
				Gacha.SaveData(writer);
				Shop.SaveData(writer);
				AttendanceData.SaveData(writer);
				PlayerStatisticData.SaveData(writer);

				_fixedRandomData.SaveData(writer);
				writer.Write(_itemComposeFixedRandomDataList.Count);
				for (int i = 0; i < _itemComposeFixedRandomDataList.Count; ++i)
				{
					_itemComposeFixedRandomDataList[i].SaveData(writer);
				}
			}

			bytes = stream.ToArray();
		}

		string directory = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(directory))
		{
			Directory.CreateDirectory(directory);
		}

		File.WriteAllBytes(path, bytes);
	}
}
