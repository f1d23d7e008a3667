using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One owned item: an inventory entry, or an item equipped on a hero (saved with that hero).
/// What the item is comes from its ItemTable row (type, kind, grade, stack and equip rules, level
/// and enchant limits); what this copy has become is kept here (stack count, level, exp, enchant
/// level, grade-plus level, quality, options, set option, equipped flag).
///
/// Equipment power: the ItemTable Power1 scaled by the item's quality percent (rolled at creation
/// between QualityStartPercent and 100), plus the ItemEnchantTable rows of its enchant link:
/// ItemAtk/ItemArmor at the item level, EnchantAtk/EnchantArmor at the enchant level and
/// GradePlusAtk/GradePlusArmor at the grade-plus level.
/// Options: OptionCount option ids drawn from the OptionIDList pool, each with a roll of 1 to 100
/// percent that picks the special option of the ItemOptionTable row for the item's grade.
/// </summary>
public class B1ItemData
{
	// Infinity-mode score bonus of an equipped item, in percent per item level above 1 and per
	// enchant level.
	public const int InfinityScoreIncPercentPerLevel = 1;
	public const int InfinityScoreIncPercentPerEnchantLevel = 2;

	uint _tableId;

	int _stackCount;
	int _level = 1;
	int _exp;
	int _enchantLevel;
	int _gradePlusLevel;
	int _qualityPercent = 100;
	uint _setOptionTableId;
	bool _equipped;
	bool _selected;

	// (ItemOptionTable id, roll percent)
	List<KeyValuePair<uint, int>> _optionList = new List<KeyValuePair<uint, int>>();

	bool _needUpdateLevelUpPossible = true;
	bool _levelUpPossible;
	bool _needUpdateEnchantPossible = true;
	bool _enchantPossible;
	bool _needUpdateEvolvePossible = true;
	bool _evolvePossible;
	bool _needUpdateComposePossible = true;
	bool _composePossible;

	// from table
	bool _needUpdateFromTable = true;
	int _itemType;
	int _itemKind;
	int _grade;
	int _rarity;
	bool _rarityEnable;
	bool _stackEnable;
	bool _equipEnable;
	bool _enchantEnable;
	bool _optionEnable;
	int _optionCount;
	uint[] _optionIdList;
	int _equipSlotIndex;
	uint _enchantLinkId;
	int _maxEnchantLevel;
	int[] _maxLevelList;
	int _power1;
	int _power2;
	uint _powerDescLinkId;
	int _qualityStartPercent;
	string _iconName;
	int[] _levelUpResourceTypeList;
	int[] _levelUpResourceKindList;
	uint _sellPrice;
	uint _sellPricePerEnchant;

	/// <summary>
	/// A new item of the table row. A stackable item starts with a count of 0 (the caller adds the
	/// count it grants); any other item counts as 1. Equipment rolls its quality, set option and
	/// options from the given stream.
	/// </summary>
	public B1ItemData(uint tableId, B1FixedRandomData randomData)
	{
		_tableId = tableId;

		LoadFromTable();

		_stackCount = _stackEnable ? 0 : 1;

		if (_equipEnable)
		{
			if (randomData == null)
			{
				randomData = new B1FixedRandomData();
			}

			_qualityPercent = randomData.GetRandom(Mathf.Clamp(_qualityStartPercent, 0, 100), 100);

			if (_optionEnable)
			{
				B1DataNode setOptionTable = B1DataNodeHelper.GetSetOptionTable();
				if (setOptionTable != null && setOptionTable.GetChildNodeCount() > 0)
				{
					int setIndex = randomData.GetRandom(0, setOptionTable.GetChildNodeCount() - 1);
					_setOptionTableId = B1DataNodeHelper.GetSetOptionTableSetOptionID(setOptionTable.GetNode(setIndex));
				}
			}

			CreateOptionList(randomData);
		}
	}

	/// <summary>
	/// Reads an item written by SaveData; the field order must match it exactly.
	/// </summary>
	public B1ItemData(BinaryReader reader)
	{
		_tableId = reader.ReadUInt32();
		_stackCount = reader.ReadInt32();
		_level = reader.ReadInt32();
		_exp = reader.ReadInt32();
		_enchantLevel = reader.ReadInt32();
		_gradePlusLevel = reader.ReadInt32();
		_qualityPercent = reader.ReadInt32();
		_setOptionTableId = reader.ReadUInt32();
		_equipped = reader.ReadBoolean();

		int optionCount = reader.ReadInt32();
		for (int i = 0; i < optionCount; ++i)
		{
			uint optionId = reader.ReadUInt32();
			int optionPercent = reader.ReadInt32();
			_optionList.Add(new KeyValuePair<uint, int>(optionId, optionPercent));
		}

		LoadFromTable();
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_tableId);
		writer.Write(_stackCount);
		writer.Write(_level);
		writer.Write(_exp);
		writer.Write(_enchantLevel);
		writer.Write(_gradePlusLevel);
		writer.Write(_qualityPercent);
		writer.Write(_setOptionTableId);
		writer.Write(_equipped);

		writer.Write(_optionList.Count);
		for (int i = 0; i < _optionList.Count; ++i)
		{
			writer.Write(_optionList[i].Key);
			writer.Write(_optionList[i].Value);
		}
	}

	public bool GetNeedUpdateFromTable() { return _needUpdateFromTable; }
	public void SetNeedUpdateFromTable(bool needUpdate) { _needUpdateFromTable = needUpdate; }

	/// <summary>
	/// Reads the item's table row. It runs again only after SetNeedUpdateFromTable(true), which
	/// happens when the item evolves into another table id.
	/// </summary>
	public void LoadFromTable()
	{
		if (GetNeedUpdateFromTable())
		{
			SetNeedUpdateFromTable(false);

			B1DataNode itemNode = B1DataNodeHelper.GetItemNode(_tableId);

			_itemType = B1DataNodeHelper.GetUShortAttribute(itemNode, "Type");
			_itemKind = B1DataNodeHelper.GetUShortAttribute(itemNode, "Kind");
			_grade = B1DataNodeHelper.GetUShortAttribute(itemNode, "Grade");
			_rarity = Mathf.Max(0, B1DataNodeHelper.GetItemTableRarity(itemNode));
			_rarityEnable = B1DataNodeHelper.GetBoolAttribute(itemNode, "RarityEnable");
			_stackEnable = B1DataNodeHelper.GetBoolAttribute(itemNode, "StackEnable");
			_equipEnable = B1DataNodeHelper.GetBoolAttribute(itemNode, "EquipEnable");
			_enchantEnable = B1DataNodeHelper.GetBoolAttribute(itemNode, "EnchantEnable");
			_optionEnable = B1DataNodeHelper.GetBoolAttribute(itemNode, "OptionEnable");
			_optionCount = Mathf.Max(0, B1DataNodeHelper.GetIntAttribute(itemNode, "OptionCount"));
			_optionIdList = B1DataNodeHelper.GetItemOptionIDList(_tableId);

			// The live table getter reads the slot as U16, another one as U32; whichever type the
			// table declares is the one that answers.
			_equipSlotIndex = B1DataNodeHelper.GetUShortAttribute(itemNode, "EquipSlotIndex");
			if (_equipSlotIndex == 0)
			{
				_equipSlotIndex = (int)B1DataNodeHelper.GetUIntAttribute(itemNode, "EquipSlotIndex");
			}

			_enchantLinkId = B1DataNodeHelper.GetUIntAttribute(itemNode, "EnchantID");
			_maxEnchantLevel = B1DataNodeHelper.GetUShortAttribute(itemNode, "EnchantLevelMax");
			_maxLevelList = B1DataNodeHelper.GetItemTableMaxLevelList(itemNode);
			_power1 = Mathf.Max(0, B1DataNodeHelper.GetItemTableItemPower1(itemNode));
			_power2 = Mathf.Max(0, B1DataNodeHelper.GetItemTableItemPower2(itemNode));
			_powerDescLinkId = B1DataNodeHelper.GetItemTableItemPowerDescLinkId(itemNode);
			_qualityStartPercent = Mathf.Max(0, B1DataNodeHelper.GetItemTableQualityStartPercent(itemNode));
			_iconName = B1DataNodeHelper.GetStringAttribute(itemNode, "IconName");

			_levelUpResourceTypeList = B1DataNodeHelper.GetItemTableIdLevelUpResourceItemTypeList(itemNode);
			if (_levelUpResourceTypeList == null)
			{
				_levelUpResourceTypeList = new int[0];
			}
			_levelUpResourceKindList = B1DataNodeHelper.GetItemTableIdLevelUpResourceItemKindList(itemNode);
			if (_levelUpResourceKindList == null)
			{
				_levelUpResourceKindList = new int[0];
			}

			_sellPrice = B1DataNodeHelper.GetUIntAttribute(itemNode, "SellPrice");
			_sellPricePerEnchant = B1DataNodeHelper.GetUIntAttribute(itemNode, "SellPricePerEnchant");

			SetNeedUpdateLevelUpPossible(true);
			SetNeedUpdateEnchantPossible(true);
			SetNeedUpdateEvolvePossible(true);
			SetNeedUpdateComposePossible(true);
		}
	}

	#region table values

	public uint GetTableId() { return _tableId; }
	public int GetItemType() { return _itemType; }
	public int GetItemKind() { return _itemKind; }
	public int GetGrade() { return _grade; }
	public int GetRarity() { return _rarity; }
	public bool GetRarityEnable() { return _rarityEnable; }
	public bool GetStackEnable() { return _stackEnable; }
	public bool GetEquipEnable() { return _equipEnable; }
	public bool GetEnchantEnable() { return _enchantEnable; }
	public int GetEquipSlotIndex() { return _equipSlotIndex; }
	public uint GetEnchantLinkId() { return _enchantLinkId; }
	public int GetMaxEnchantLevel() { return _maxEnchantLevel; }
	public int GetPower1() { return _power1; }
	public int GetPower2() { return _power2; }
	public uint GetPowerDescLinkId() { return _powerDescLinkId; }
	public string GetIconName() { return _iconName; }
	public int[] GetLevelUpResourceTypeList() { return _levelUpResourceTypeList; }
	public int[] GetLevelUpResourceKindList() { return _levelUpResourceKindList; }

	/// <summary>
	/// False for the table ids that stand for gold, cash, shield and player exp (PlayerInfoTable):
	/// those are credited to the player and never kept in the inventory.
	/// </summary>
	public bool IsInvenItem()
	{
		B1DataNode playerInfoNode = B1DataNodeHelper.GetPlayerInfoTable();
		if (_tableId == B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoNode)
			|| _tableId == B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoNode)
			|| _tableId == B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoNode)
			|| _tableId == B1DataNodeHelper.GetPlayerInfoTablePlayerExpItemTableId(playerInfoNode))
		{
			return false;
		}

		return true;
	}

	#endregion

	#region name

	public string GetItemFullName()
	{
		return GetItemFullName(true, true);
	}

	/// <summary>
	/// The localized table name, with the enchant level in front ("+3 ") and the grade-plus level
	/// behind (" +1") when asked for and above 0.
	/// </summary>
	public string GetItemFullName(bool withGradePlusLevel, bool withEnchantLevel)
	{
		return BuildItemFullName(_tableId, _gradePlusLevel, _enchantLevel, withGradePlusLevel, withEnchantLevel);
	}

	/// <summary>
	/// The name the item will have after its next evolve step: the next grade-plus level of the
	/// same item, or the evolve result item at grade-plus level 0.
	/// </summary>
	public string GetNextEvolveItemFullName(bool withGradePlusLevel, bool withEnchantLevel)
	{
		if (HasNextGradePlusLevel())
		{
			return BuildItemFullName(_tableId, _gradePlusLevel + 1, _enchantLevel, withGradePlusLevel, withEnchantLevel);
		}

		uint resultTableId = GetEvolveResultItemTableId();
		if (resultTableId == 0)
		{
			return GetItemFullName(withGradePlusLevel, withEnchantLevel);
		}

		return BuildItemFullName(resultTableId, 0, _enchantLevel, withGradePlusLevel, withEnchantLevel);
	}

	static string BuildItemFullName(uint tableId, int gradePlusLevel, int enchantLevel, bool withGradePlusLevel, bool withEnchantLevel)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		if (withEnchantLevel && enchantLevel > 0)
		{
			sb.Append("+").Append(enchantLevel).Append(" ");
		}

		sb.Append(B1DataNodeHelper.GetItemName(tableId));

		if (withGradePlusLevel && gradePlusLevel > 0)
		{
			sb.Append(" +").Append(gradePlusLevel);
		}

		return sb.ToString();
	}

	#endregion

	#region stack

	public int GetStackCount()
	{
		return _stackCount;
	}

	/// <summary>
	/// Only a stackable item grows; any other item stays a single piece.
	/// </summary>
	public void IncreaseStackCount(int count)
	{
		if (!_stackEnable || count <= 0)
			return;

		long sum = (long)_stackCount + count;
		_stackCount = (int)System.Math.Min(sum, int.MaxValue);
	}

	/// <summary>
	/// Never goes below 0. With removeEmpty, a stack that runs out leaves the item inventory.
	/// </summary>
	public void DecreaseStackCount(int count, bool removeEmpty)
	{
		if (count <= 0)
			return;

		_stackCount = Mathf.Max(0, _stackCount - count);

		if (removeEmpty && _stackCount <= 0)
		{
			B1ItemInvenData itemInven = MonoSingleton<B1GameClient>.Instance.ItemInven;
			if (itemInven != null)
			{
				itemInven.RemoveItem(this);
			}
		}
	}

	#endregion

	#region state

	public bool GetEquipped()
	{
		return _equipped;
	}

	public void SetEquipped(bool equipped)
	{
		_equipped = equipped;
		SetNeedUpdateComposePossible(true);
	}

	/// <summary>
	/// Marks the item as picked in a resource selection on screen; it is not saved.
	/// </summary>
	public void SetSelected(bool selected)
	{
		_selected = selected;
	}

	#endregion

	#region level

	public int GetLevel()
	{
		return _level;
	}

	/// <summary>
	/// Kept between 1 and the max level of the current grade-plus level.
	/// </summary>
	public void SetLevel(int level)
	{
		_level = Mathf.Clamp(level, 1, GetMaxLevel());
		SetNeedUpdateLevelUpPossible(true);
		SetNeedUpdateEnchantPossible(true);
		SetNeedUpdateEvolvePossible(true);
	}

	public int GetExp()
	{
		return _exp;
	}

	public void SetExp(int exp)
	{
		_exp = Mathf.Max(0, exp);
	}

	/// <summary>
	/// MaxLevelList holds one max level per grade-plus level.
	/// </summary>
	public int GetMaxLevel()
	{
		return GetMaxLevelByGradePlusLevel(_maxLevelList, _gradePlusLevel);
	}

	static int GetMaxLevelByGradePlusLevel(int[] maxLevelList, int gradePlusLevel)
	{
		if (maxLevelList == null || maxLevelList.Length == 0)
		{
			return 1;
		}

		int index = Mathf.Clamp(gradePlusLevel, 0, maxLevelList.Length - 1);
		return Mathf.Max(1, maxLevelList[index]);
	}

	#endregion

	#region enchant

	public int GetEnchantLevel()
	{
		return _enchantLevel;
	}

	public void SetEnchantLevel(int enchantLevel)
	{
		_enchantLevel = Mathf.Clamp(enchantLevel, 0, Mathf.Max(0, GetMaxEnchantLevel()));
		SetNeedUpdateEnchantPossible(true);
	}

	public void IncreaseEnchantLevel()
	{
		SetEnchantLevel(_enchantLevel + 1);
	}

	public bool IsMaxEnchantState()
	{
		return _enchantLevel >= GetMaxEnchantLevel();
	}

	#endregion

	#region evolve

	/// <summary>
	/// The ItemEvolveTable row of an item is keyed by the item's own table id.
	/// </summary>
	public uint GetEvolveLinkID()
	{
		return _tableId;
	}

	/// <summary>
	/// The item this one becomes by a full evolve, or 0 when it has none.
	/// </summary>
	public uint GetEvolveResultItemTableId()
	{
		B1DataNode evolveNode = B1DataNodeHelper.GetItemEvolveTableEvolveNode(GetEvolveLinkID());
		if (evolveNode == null)
		{
			return 0;
		}

		return B1DataNodeHelper.GetItemEvolveTableEvolveResultItemTableId(evolveNode);
	}

	public int GetGradePlusLevel()
	{
		return _gradePlusLevel;
	}

	/// <summary>
	/// Kept within the grade-plus levels that MaxLevelList describes.
	/// </summary>
	public void SetGradePlusLevel(int gradePlusLevel)
	{
		int maxGradePlusLevel = (_maxLevelList != null && _maxLevelList.Length > 0) ? _maxLevelList.Length - 1 : 0;
		_gradePlusLevel = Mathf.Clamp(gradePlusLevel, 0, maxGradePlusLevel);
		SetNeedUpdateLevelUpPossible(true);
		SetNeedUpdateEvolvePossible(true);
	}

	public bool HasNextGradePlusLevel()
	{
		return _maxLevelList != null && _gradePlusLevel + 1 < _maxLevelList.Length;
	}

	/// <summary>
	/// No further grade-plus level and no evolve result item.
	/// </summary>
	public bool IsMaxEvolveState()
	{
		return !HasNextGradePlusLevel() && GetEvolveResultItemTableId() == 0;
	}

	public int GetNextEvolveMaxLevel()
	{
		if (HasNextGradePlusLevel())
		{
			return GetMaxLevelByGradePlusLevel(_maxLevelList, _gradePlusLevel + 1);
		}

		uint resultTableId = GetEvolveResultItemTableId();
		if (resultTableId == 0)
		{
			return GetMaxLevel();
		}

		return GetMaxLevelByGradePlusLevel(B1DataNodeHelper.GetItemTableMaxLevelList(B1DataNodeHelper.GetItemNode(resultTableId)), 0);
	}

	/// <summary>
	/// A full evolve: the item becomes the result item at grade-plus level 0 and keeps its level,
	/// exp, enchant level, quality and set option (the caller rolls new options).
	/// </summary>
	public void SetGradeEvolveResultItemTableId(uint resultTableId)
	{
		if (resultTableId == 0)
			return;

		_tableId = resultTableId;
		_gradePlusLevel = 0;

		SetNeedUpdateFromTable(true);
		LoadFromTable();

		_level = Mathf.Clamp(_level, 1, GetMaxLevel());
		_enchantLevel = Mathf.Clamp(_enchantLevel, 0, Mathf.Max(0, GetMaxEnchantLevel()));
	}

	#endregion

	#region power

	public int GetQualityPercent()
	{
		return _qualityPercent;
	}

	/// <summary>
	/// Power of an equipment item with the given state. Out values: the quality part at this
	/// quality, its lowest and highest possible values, the part from level, enchant and grade-plus
	/// rows, and the total. False when the item row is missing or is no equipment.
	/// </summary>
	public static bool GetEquipmentItemPower(uint tableId, int qualityPercent, int level, int enchantLevel, int gradePlusLevel,
		out int qualityPower, out int qualityPowerMin, out int qualityPowerMax, out int levelPower, out int totalPower)
	{
		qualityPower = 0;
		qualityPowerMin = 0;
		qualityPowerMax = 0;
		levelPower = 0;
		totalPower = 0;

		B1DataNode itemNode = B1DataNodeHelper.GetItemNode(tableId);
		if (itemNode == null || !B1DataNodeHelper.GetBoolAttribute(itemNode, "EquipEnable"))
		{
			return false;
		}

		int basePower = Mathf.Max(0, B1DataNodeHelper.GetItemTableItemPower1(itemNode));
		int qualityStartPercent = Mathf.Clamp(B1DataNodeHelper.GetItemTableQualityStartPercent(itemNode), 0, 100);
		qualityPowerMin = Mathf.FloorToInt(basePower * qualityStartPercent * 0.01f);
		qualityPowerMax = basePower;
		qualityPower = Mathf.FloorToInt(basePower * Mathf.Clamp(qualityPercent, 0, 100) * 0.01f);

		uint enchantLinkId = B1DataNodeHelper.GetUIntAttribute(itemNode, "EnchantID");
		B1DataNode enchantNode = B1DataNodeHelper.GetItemEnchantTableEnchantNode(enchantLinkId);
		if (enchantNode != null)
		{
			levelPower += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableItemAtk(enchantNode, level));
			levelPower += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableItemArmor(enchantNode, level));
			levelPower += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableEnchantAtk(enchantNode, enchantLevel));
			levelPower += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableEnchantArmor(enchantNode, enchantLevel));
			levelPower += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableGradePlusAtk(enchantNode, gradePlusLevel));
			levelPower += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableGradePlusArmor(enchantNode, gradePlusLevel));
		}

		totalPower = qualityPower + levelPower;
		return true;
	}

	public int GetEquipmentItemTotalPowerByCurrentLevel()
	{
		return GetEquipmentItemTotalPower(_level, _enchantLevel, _gradePlusLevel);
	}

	public int GetEquipmentItemTotalPowerByLevel(int level)
	{
		return GetEquipmentItemTotalPower(level, _enchantLevel, _gradePlusLevel);
	}

	public int GetEquipmentItemTotalPowerByNextEnchantLevel()
	{
		return GetEquipmentItemTotalPower(_level, Mathf.Min(_enchantLevel + 1, GetMaxEnchantLevel()), _gradePlusLevel);
	}

	public int GetEquipmentItemTotalPowerByNextGradePlusLevel()
	{
		int nextGradePlusLevel = HasNextGradePlusLevel() ? _gradePlusLevel + 1 : _gradePlusLevel;
		return GetEquipmentItemTotalPower(_level, _enchantLevel, nextGradePlusLevel);
	}

	int GetEquipmentItemTotalPower(int level, int enchantLevel, int gradePlusLevel)
	{
		int qualityPower, qualityPowerMin, qualityPowerMax, levelPower, totalPower;
		GetEquipmentItemPower(_tableId, _qualityPercent, level, enchantLevel, gradePlusLevel,
			out qualityPower, out qualityPowerMin, out qualityPowerMax, out levelPower, out totalPower);
		return totalPower;
	}

	public int GetItemLevelInfinityScoreIncPercent()
	{
		return GetNextItemLevelInfinityScoreIncPercent(_level);
	}

	public int GetNextItemLevelInfinityScoreIncPercent(int level)
	{
		if (!_equipEnable)
			return 0;

		return Mathf.Max(0, level - 1) * InfinityScoreIncPercentPerLevel;
	}

	public int GetItemEnchantLevelInfinityScoreIncPercent()
	{
		return GetNextItemEnchantLevelInfinityScoreIncPercent(_enchantLevel);
	}

	public int GetNextItemEnchantLevelInfinityScoreIncPercent(int enchantLevel)
	{
		if (!_equipEnable)
			return 0;

		return Mathf.Max(0, enchantLevel) * InfinityScoreIncPercentPerEnchantLevel;
	}

	public int GetTotalInfinityScoreIncPercent()
	{
		return GetItemLevelInfinityScoreIncPercent() + GetItemEnchantLevelInfinityScoreIncPercent();
	}

	#endregion

	#region option

	public uint GetSetOptionTableId()
	{
		return _setOptionTableId;
	}

	public List<KeyValuePair<uint, int>> GetOptionList()
	{
		return _optionList;
	}

	public int GetOptionCount()
	{
		return _optionList.Count;
	}

	/// <summary>
	/// Rolls a new option list: OptionCount ids from the OptionIDList pool (no id twice while the
	/// pool lasts), each with a roll of 1 to 100 percent.
	/// </summary>
	public void CreateOptionList(B1FixedRandomData randomData)
	{
		_optionList.Clear();

		if (!_optionEnable || _optionIdList == null || _optionIdList.Length == 0 || randomData == null)
			return;

		List<uint> pool = new List<uint>();
		for (int i = 0; i < _optionCount; ++i)
		{
			if (pool.Count == 0)
			{
				pool.AddRange(_optionIdList);
			}

			int poolIndex = randomData.GetRandom(0, pool.Count - 1);
			uint optionId = pool[poolIndex];
			pool.RemoveAt(poolIndex);

			int optionPercent = randomData.GetRandom(1, 100);
			_optionList.Add(new KeyValuePair<uint, int>(optionId, optionPercent));
		}
	}

	/// <summary>
	/// Adds the special option ids (SpecialOptionTable) that the item's options give at its grade.
	/// </summary>
	public void RetrieveOptionTableIds(List<uint> specialOptionIds)
	{
		for (int i = 0; i < _optionList.Count; ++i)
		{
			uint optionId = _optionList[i].Key;
			// A missing row or a step of 0 has no special option (and would divide by zero).
			if (B1DataNodeHelper.GetItemOptionTableOptionLevelStep(optionId, _grade) < 1)
				continue;

			uint specialOptionId = B1DataNodeHelper.GetItemOptionTableSpecialOpionID(optionId, _grade, _optionList[i].Value);
			if (specialOptionId != 0)
			{
				specialOptionIds.Add(specialOptionId);
			}
		}
	}

	#endregion

	#region price

	/// <summary>
	/// Gold for selling: (SellPrice + SellPricePerEnchant x enchant level + the level row's
	/// LevelSellPrice) for each piece of the stack.
	/// </summary>
	public int GetSellPriceTotal()
	{
		long unitPrice = (long)_sellPrice + (long)_sellPricePerEnchant * _enchantLevel;
		B1DataNode levelNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(_enchantLinkId, _level);
		unitPrice += Mathf.Max(0, B1DataNodeHelper.GetItemEnchantTableLevelSellPrice(levelNode));

		long count = _stackEnable ? _stackCount : 1;
		return (int)System.Math.Min(unitPrice * count, int.MaxValue);
	}

	/// <summary>
	/// Single resource pieces of a grade (neither equipment nor stackable) can be sold together
	/// with every lower-grade piece of their type.
	/// </summary>
	public bool IsSellByBelow()
	{
		return !_equipEnable && !_stackEnable && _grade >= 1;
	}

	/// <summary>
	/// Gold paid for using this item as a level-up resource: its exp (Power1) times the
	/// EvolvePricePerExp of its ItemEnchantExpTable row (grade, rarity, enchant level).
	/// </summary>
	public int GetUsePrice()
	{
		int rarity = Mathf.Max(1, _rarity);
		int enchantLevelMax = Mathf.Max(0, GetMaxEnchantLevel()) + 1;
		int pricePerExp = Mathf.Max(0, B1DataNodeHelper.GetItemEnchantExpTableEvolvePricePerExp(_grade, rarity, Mathf.Max(0, _enchantLevel), enchantLevelMax));
		return _power1 * pricePerExp;
	}

	#endregion

	#region upgrade notice

	public void SetNeedUpdateLevelUpPossible(bool needUpdate) { _needUpdateLevelUpPossible = needUpdate; }
	public void SetNeedUpdateEnchantPossible(bool needUpdate) { _needUpdateEnchantPossible = needUpdate; }
	public void SetNeedUpdateEvolvePossible(bool needUpdate) { _needUpdateEvolvePossible = needUpdate; }
	public void SetNeedUpdateComposePossible(bool needUpdate) { _needUpdateComposePossible = needUpdate; }

	public bool IsAnyUpgradePossible()
	{
		return IsLevelUpPossible() || IsEnchantPossible() || IsEvolvePossible() || IsComposePossible();
	}

	/// <summary>
	/// Below max level and a level-up resource (matching one type/kind pair of the row) in the
	/// inventory. Cached until SetNeedUpdateLevelUpPossible(true).
	/// </summary>
	public bool IsLevelUpPossible()
	{
		if (_needUpdateLevelUpPossible)
		{
			_needUpdateLevelUpPossible = false;
			_levelUpPossible = false;

			B1ItemInvenData itemInven = MonoSingleton<B1GameClient>.Instance.ItemInven;
			if (_equipEnable && _level < GetMaxLevel() && itemInven != null)
			{
				int pairCount = Mathf.Min(_levelUpResourceTypeList.Length, _levelUpResourceKindList.Length);
				for (int i = 0; i < itemInven.GetItemCount() && !_levelUpPossible; ++i)
				{
					B1ItemData item = itemInven.GetItem(i);
					if (item == this)
						continue;

					for (int j = 0; j < pairCount; ++j)
					{
						if (item.GetItemType() == _levelUpResourceTypeList[j] && item.GetItemKind() == _levelUpResourceKindList[j])
						{
							_levelUpPossible = true;
							break;
						}
					}
				}
			}
		}

		return _levelUpPossible;
	}

	/// <summary>
	/// An enchant step is allowed (below the max enchant level and below the item level) and the
	/// gold and resource stacks of the next enchant row are at hand. Cached until
	/// SetNeedUpdateEnchantPossible(true).
	/// </summary>
	public bool IsEnchantPossible()
	{
		if (_needUpdateEnchantPossible)
		{
			_needUpdateEnchantPossible = false;
			_enchantPossible = false;

			B1GameClient client = MonoSingleton<B1GameClient>.Instance;
			if (_enchantEnable && _enchantLevel < GetMaxEnchantLevel() && _enchantLevel < _level
				&& client.ItemInven != null && client.Player != null)
			{
				B1DataNode indexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(_enchantLinkId, _enchantLevel + 1);
				if (indexNode != null && client.Player.GetGold() >= B1DataNodeHelper.GetItemEnchantTableEnchantPrice(indexNode))
				{
					bool isEnoughResource = true;
					for (int i = 0; i < B1DataNodeHelper.GetItemEnchantTableResourceItemSlotCount(); ++i)
					{
						int needCount = B1DataNodeHelper.GetItemEnchantTableResourceItemCount(indexNode, i);
						if (needCount <= 0)
							continue;

						uint resourceItemTableId = B1DataNodeHelper.GetItemEnchantTableResourceItemTableId(indexNode, i);
						B1ItemData resourceItem = client.ItemInven.GetStackableItemByTableId(resourceItemTableId);
						if (resourceItem == null || resourceItem.GetStackCount() < needCount)
						{
							isEnoughResource = false;
							break;
						}
					}

					_enchantPossible = isEnoughResource;
				}
			}
		}

		return _enchantPossible;
	}

	/// <summary>
	/// At max level, not at the last evolve state, with the gold and the resources of its evolve
	/// row at hand. Cached until SetNeedUpdateEvolvePossible(true).
	/// </summary>
	public bool IsEvolvePossible()
	{
		if (_needUpdateEvolvePossible)
		{
			_needUpdateEvolvePossible = false;
			_evolvePossible = false;

			B1GameClient client = MonoSingleton<B1GameClient>.Instance;
			B1DataNode evolveNode = B1DataNodeHelper.GetItemEvolveTableEvolveNode(GetEvolveLinkID());
			if (_equipEnable && evolveNode != null && !IsMaxEvolveState() && _level >= GetMaxLevel()
				&& client.ItemInven != null && client.Player != null
				&& client.Player.GetGold() >= B1DataNodeHelper.GetItemEvolveTablePrice(evolveNode))
			{
				bool isEnoughResource = true;
				for (int i = 0; i < 4; ++i)
				{
					uint resourceItemTableId = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(evolveNode, i);
					if (resourceItemTableId == 0 || resourceItemTableId == uint.MaxValue)
						continue;

					int needCount = B1DataNodeHelper.GetItemEvolveTableResourceItemStackCount(evolveNode, i);
					if (needCount > 0)
					{
						B1ItemData resourceItem = client.ItemInven.GetStackableItemByTableId(resourceItemTableId);
						if (resourceItem == null || resourceItem.GetStackCount() < needCount)
						{
							isEnoughResource = false;
							break;
						}
					}
					else if (!HasOtherInvenItem(client.ItemInven, resourceItemTableId))
					{
						isEnoughResource = false;
						break;
					}
				}

				_evolvePossible = isEnoughResource;
			}
		}

		return _evolvePossible;
	}

	/// <summary>
	/// An unequipped piece of equipment for which a compose recipe of its grade and type has
	/// enough matching pieces in the inventory. Cached until SetNeedUpdateComposePossible(true).
	/// </summary>
	public bool IsComposePossible()
	{
		if (_needUpdateComposePossible)
		{
			_needUpdateComposePossible = false;
			_composePossible = false;

			B1ItemInvenData itemInven = MonoSingleton<B1GameClient>.Instance.ItemInven;
			B1DataNode composeTable = B1DataNodeHelper.GetItemComposeTable();
			if (_equipEnable && !_equipped && itemInven != null && composeTable != null)
			{
				for (int i = 0; i < composeTable.GetChildNodeCount() && !_composePossible; ++i)
				{
					B1DataNode composeNode = composeTable.GetNode(i);
					if (B1DataNodeHelper.GetItemComposeTableResourceItemGrade(composeNode) != _grade)
						continue;

					int[] typeList = B1DataNodeHelper.GetItemComposeTableResourceItemTypeList(composeNode);
					if (typeList == null || System.Array.IndexOf(typeList, _itemType) < 0)
						continue;

					int needCount = B1DataNodeHelper.GetItemComposeTableResourceItemCount(composeNode);
					int haveCount = 0;
					for (int j = 0; j < itemInven.GetItemCount(); ++j)
					{
						B1ItemData item = itemInven.GetItem(j);
						if (item.GetEquipEnable() && item.GetGrade() == _grade && System.Array.IndexOf(typeList, item.GetItemType()) >= 0)
						{
							haveCount++;
						}
					}

					_composePossible = needCount > 0 && haveCount >= needCount;
				}
			}
		}

		return _composePossible;
	}

	bool HasOtherInvenItem(B1ItemInvenData itemInven, uint tableId)
	{
		for (int i = 0; i < itemInven.GetItemCount(); ++i)
		{
			B1ItemData item = itemInven.GetItem(i);
			if (item != this && item.GetTableId() == tableId)
			{
				return true;
			}
		}

		return false;
	}

	#endregion
}
