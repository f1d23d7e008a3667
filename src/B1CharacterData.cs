/*
 * Holds one character's saved progress (table id, level, exp, grade, enchant level and enchant
 * exp, per-slot skill levels and equipped items), reads and writes it through a BinaryReader and
 * BinaryWriter, and derives combat stats from data tables. Both constructors end in LoadFromTable,
 * which caches the skill ids, status table id, and level and grade caps once. UpdateStatus then
 * combines the character's level row, the evolve power-up, equipped item power, item and set
 * special options, and skill options into the Char*, Item* and skill fields that the Total*
 * properties mix. Mutators such as LevelUp, ItemEquip or SetGrade only raise dirty flags, so
 * UpdateStatus must run before stats are read after a change. The Has*Notice methods follow the
 * same pattern: a need-update flag triggers a rescan of tables and the client inventory, and the
 * cached answer is returned until that flag is raised again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class B1CharacterData
{
    public const string Field_ClassName = "Chr";
    public const string Field_TableId = "tblId";
    public const string Field_Level = "lv";
    public const string Field_Exp = "exp";
    public const string Field_SkillLevels = "skillLvs";
    public const string Field_EquippedItems = "equippedItems";

    /// <summary>
    /// System.UInt32.MaxValue marks a character without a table id.
    /// </summary>
    uint _tableId = System.UInt32.MaxValue;

    /// <summary>
    /// Starts at 1 and is capped at _levelMax by SetLevel and LevelUp; SaveData writes it as a
    /// single char.
    /// </summary>
    int _level = 1;
    int _grade = 1;
    int _exp = 0;
    /// <summary>
    /// _levelMax and _maxGrade are read from the character table in LoadFromTable; until then both
    /// stay 1.
    /// </summary>
    int _levelMax = 1;
    int _maxGrade = 1;
    /// <summary>
    /// Indexed by skill slot, the same index as _skillTableIds; the list can be shorter than the id
    /// array, and missing slots read as level 0.
    /// </summary>
    List<int> _skillLevels;
    List<B1ItemData> _equippedItems;

    int _enchantLevel = 0;
    int _enchantExp = 0;

    /// <summary>
    /// Both arrays are filled once by LoadFromTable; index i of _skillTableIds is the slot whose
    /// level is stored at _skillLevels[i].
    /// </summary>
    uint[] _skillTableIds;//from table. skill order is important
    uint[] _skillViewTableIdList;//from table. skill order is important
    uint _statusTableId;//from table.

    /// <summary>
    /// Each notice uses a pair of fields: a need-update flag, which starts true so the first query
    /// scans, and a cached result that is returned while the flag is false.
    /// </summary>
    bool _needUpdateSkillLevelUpNotice = true;
    bool _hasSkillLevelUpNotice = false;
    bool _needUpdateItemUpgradeNotice = true;
    bool _hasItemUpgradeNotice = false;
    bool _needUpdateEvolveNotice = true;
    bool _hasEvolveNotice = false;
    bool _needUpdateEnchantNotice = true;
    bool _hasEnchantNotice = false;

    /// <summary>
    /// Evolve power-up percent for the current grade and enchant level; UpdateStatus uses it to
    /// scale _charAtk, _charHP and _charArmor.
    /// </summary>
    int _charPowerUpPercent = 0;
    /// <summary>
    /// The Char* fields are rebuilt by UpdateStatus from the level row and the evolve power-up;
    /// most percent fields are reset to 0 there, and nothing else in this class raises them.
    /// </summary>
    float _charAtk;
    float _charAtkIncPercent;
    float _charAtkCountPerSec;
    float _charAtkCountPerSecIncPercent;
    float _charCriticalDamagePercent;
    float _charCriticalPercent;
    float _charArmorIgnorePercent;
    float _charBossAtkIncPercent;
    float _charArmor;
    float _charArmorIncPercent;
    float _charDamageDecPercent;
    float _charShortDistanceDamageDecPercent;
    float _charLongDistanceDamageDecPercent;
    float _charDodgeIncPercent;
    float _charBossArmorIncPercent;
    float _charHP;
    float _charHPIncPercent;
    float _charHPRecoveryPercentPer10Second;
    float _charHPRecoveryPercentPerMonsterKill;
    float _charSkillAtkIncPercent;
    float _charSkillCoolTimeDecPercent;
    /// <summary>
    /// Base team move speed in percent; UpdateStatus resets it to 100 on every recompute.
    /// </summary>
    float _charTeamMoveSpeedPercent = 100f;
    float _charTeamMoveSpeedIncPercent;
    float _charDropItemObtainRadiusIncPercent;
    float _charGoldAcquireIncPercent;

    /// <summary>
    /// The Item* fields hold the equipped-item side of each stat: flat values from item power and
    /// enchant rows, and percents from item special options plus set bonuses. All of them are
    /// rebuilt in UpdateStatus.
    /// </summary>
    float _itemAtk;
    float _itemAtkIncPercent;
    float _itemAtkCountPerSec;
    float _itemAtkCountPerSecIncPercent;
    float _itemCriticalDamagePercent;
    float _itemCriticalPercent;
    float _itemArmorIgnorePercent;
    float _itemBossAtkIncPercent;
    float _itemArmor;
    float _itemArmorIncPercent;
    float _itemDamageDecPercent;
    float _itemShortDistanceDamageDecPercent;
    float _itemLongDistanceDamageDecPercent;
    float _itemDodgeIncPercent;
    float _itemBossArmorIncPercent;
    float _itemHP;
    float _itemHPIncPercent;
    float _itemHPRecoveryPercentPer10Second;
    float _itemHPRecoveryPercentPerMonsterKill;
    float _itemSkillAtkIncPercent;
    float _itemSkillCoolTimeDecPercent;
    float _itemTeamMoveSpeedIncPercent;
    float _itemDropItemObtainRadiusIncPercent;
    float _itemGoldAcquireIncPercent;

    /// <summary>
    /// Computed in UpdateStatus from the active skill's table row at its current level and from the
    /// collected skill special options.
    /// </summary>
    float _activeSkillAtkPercent;
    float _activeSkillAtkAdd;
    float _activeSkillAtkIncPercent;
    float _activeSkillCoolTimeSec;

    /// <summary>
    /// Computed from the special options of the auto-active skill at its current level.
    /// </summary>
    float _autoActiveSkillAtkPercent;
    float _autoActiveSkillAtkAdd;
    /// <summary>
    /// One integer weight per auto-active phase. The list holds three entries after UpdateStatus
    /// and is empty before; GetCalculatedAutoActiveSkillPhaseIndex reads it.
    /// </summary>
    List<int> _autoActiveSkillPhaseRatioList = new List<int>(3);
    uint _autoActiveSkillId;

    /// <summary>
    /// _needUpdateFromTable starts true so the first LoadFromTable reads the tables;
    /// _needUpdateStatus starts true so the first UpdateStatus computes every stat.
    /// </summary>
    bool _needUpdateFromTable = true;
    bool _needUpdateStatus = true;

    /// <summary>
    /// Filled by UpdateStatus: item special option ids come from every equipped item, and skill
    /// special option ids from every skill slot at its level. Both lists are cleared at the start
    /// of each recompute.
    /// </summary>
    public List<uint> itemSpecialOptionIds = new List<uint>();
    public List<uint> skillSpecialOptionIds = new List<uint>();

    /// <summary>
    /// Builds a fresh character at level 1, grade 1 and enchant 0, with no skill levels and no
    /// items, then loads the table-derived caps and skill ids.
    /// </summary>
    public B1CharacterData(uint tableId)
    {
        // Passing System.UInt32.MaxValue leaves the field at its default, which is that same
        // value.
        if (tableId != System.UInt32.MaxValue)
        {
            _tableId = tableId;
        }

        _skillLevels = new List<int>();
        _equippedItems = new List<B1ItemData>();

        LoadFromTable();
    }

    /// <summary>
    /// Restores a character from a save stream. The layout depends on
    /// B1GameData.CurrentGameDataVersion, so that value must describe the stream before this
    /// constructor runs.
    /// </summary>
    public B1CharacterData(BinaryReader reader)
    {
        // Layout for version 3 and below: table id, then level, exp and both counts as Int32. It
        // has no enchant or grade data, so those fields keep their defaults (enchant 0, enchant
        // exp 0, grade 1).
        if (B1GameData.CurrentGameDataVersion <= 3)
        {
            _tableId = reader.ReadUInt32();
            _level = reader.ReadInt32();
            _exp = reader.ReadInt32();
            
            int skillLevelCount = reader.ReadInt32();
            _skillLevels = new List<int>();
            for (int i = 0; i < skillLevelCount; ++i)
            {
                int skillLevel = reader.ReadInt32();

                _skillLevels.Add(skillLevel);
            }

            int equippedItemsCount = reader.ReadInt32();
            _equippedItems = new List<B1ItemData>();
            for (int i = 0; i < equippedItemsCount; ++i)
            {
                // Each item reads its own bytes from the same reader, so the item data must follow
                // the skill levels in exactly this order.
                B1ItemData item = new B1ItemData(reader);

                _equippedItems.Add(item);
            }
        }
        else
        {
            // Later layout, the one SaveData writes: table id (UInt32), level (char), exp (Int32),
            // enchant level (char), grade (char), enchant exp (Int32), skill level count and
            // levels (char each), item count (char), then the items.
            _tableId = reader.ReadUInt32();
            _level = reader.ReadChar();
            _exp = reader.ReadInt32();
            _enchantLevel = reader.ReadChar();
            _grade = reader.ReadChar();
            _enchantExp = reader.ReadInt32();

            int skillLevelCount = reader.ReadChar();
            _skillLevels = new List<int>();
            for (int i = 0; i < skillLevelCount; ++i)
            {
                int skillLevel = reader.ReadChar();

                _skillLevels.Add(skillLevel);
            }

            int equippedItemsCount = reader.ReadChar();
            _equippedItems = new List<B1ItemData>();
            for (int i = 0; i < equippedItemsCount; ++i)
            {
                B1ItemData item = new B1ItemData(reader);

                _equippedItems.Add(item);
            }
        }

        // Runs after the fields are read because every table lookup is keyed on _tableId.
        LoadFromTable();
    }

    public float CharAtk { get { return _charAtk; } }
    public float CharAtkIncPercent { get { return _charAtkIncPercent; } }
    public float CharAtkCountPerSec { get { return _charAtkCountPerSec; } }
    public float CharAtkCountPerSecIncPercent { get { return _charAtkCountPerSecIncPercent; } }
    public float CharCriticalDamagePercent { get { return _charCriticalDamagePercent; } }
    public float CharCriticalPercent { get { return _charCriticalPercent; } set { _charCriticalPercent = value; } }
    public float CharArmorIgnorePercent { get { return _charArmorIgnorePercent; } }
    public float CharBossAtkIncPercent { get { return _charBossAtkIncPercent; } }
    public float CharArmor { get { return _charArmor; } }
    public float CharArmorIncPercent { get { return _charArmorIncPercent; } }
    public float CharDamageDecPercent { get { return _charDamageDecPercent; } }
    public float CharShortDistanceDamageDecPercent { get { return _charShortDistanceDamageDecPercent; } }
    public float CharLongDistanceDamageDecPercent { get { return _charLongDistanceDamageDecPercent; } }
    public float CharDodgeIncPercent { get { return _charDodgeIncPercent; } }
    public float CharBossArmorIncPercent { get { return _charBossArmorIncPercent; } }
    public float CharHP { get { return _charHP; } }
    public float CharHPIncPercent { get { return _charHPIncPercent; } }
    public float CharHPRecoveryPercentPer10Second { get { return _charHPRecoveryPercentPer10Second; } }
    public float CharHPRecoveryPercentPerMonsterKill { get { return _charHPRecoveryPercentPerMonsterKill; } }
    public float CharSkillAtkIncPercent { get { return _charSkillAtkIncPercent; } }
    public float CharSkillCoolTimeDecPercent { get { return _charSkillCoolTimeDecPercent; } }
    public float CharTeamMoveSpeedPercent { get { return _charTeamMoveSpeedPercent; } }
    public float CharTeamMoveSpeedIncPercent { get { return _charTeamMoveSpeedIncPercent; } }
    public float CharDropItemObtainRadiusIncPercent { get { return _charDropItemObtainRadiusIncPercent; } }
    public float CharGoldAcquireIncPercent { get { return _charGoldAcquireIncPercent; } }

    public float ItemAtk { get { return _itemAtk; } }
    public float ItemAtkIncPercent { get { return _itemAtkIncPercent; } }
    public float ItemAtkCountPerSec { get { return _itemAtkCountPerSec; } }
    public float ItemAtkCountPerSecIncPercent { get { return _itemAtkCountPerSecIncPercent; } }
    public float ItemCriticalDamagePercent { get { return _itemCriticalDamagePercent; } }
    public float ItemCriticalPercent { get { return _itemCriticalPercent; } }
    public float ItemArmorIgnorePercent { get { return _itemArmorIgnorePercent; } }
    public float ItemBossAtkIncPercent { get { return _itemBossAtkIncPercent; } }
    public float ItemArmorIncPercent { get { return _itemArmorIncPercent; } }
    public float ItemArmor { get { return _itemArmor; } }
    public float ItemDamageDecPercent { get { return _itemDamageDecPercent; } }
    public float ItemShortDistanceDamageDecPercent { get { return _itemShortDistanceDamageDecPercent; } }
    public float ItemLongDistanceDamageDecPercent { get { return _itemLongDistanceDamageDecPercent; } }
    public float ItemDodgeIncPercent { get { return _itemDodgeIncPercent; } }
    public float ItemBossArmorIncPercent { get { return _itemBossArmorIncPercent; } }
    public float ItemHP { get { return _itemHP; } }
    public float ItemHPIncPercent { get { return _itemHPIncPercent; } }
    public float ItemHPRecoveryPercentPer10Second { get { return _itemHPRecoveryPercentPer10Second; } }
    public float ItemHPRecoveryPercentPerMonsterKill { get { return _itemHPRecoveryPercentPerMonsterKill; } }
    public float ItemSkillAtkIncPercent { get { return _itemSkillAtkIncPercent; } }
    public float ItemSkillCoolTimeDecPercent { get { return _itemSkillCoolTimeDecPercent; } }
    public float ItemTeamMoveSpeedIncPercent { get { return _itemTeamMoveSpeedIncPercent; } }
    public float ItemDropItemObtainRadiusIncPercent { get { return _itemDropItemObtainRadiusIncPercent; } }
    public float ItemGoldAcquireIncPercent { get { return _itemGoldAcquireIncPercent; } }

    /// <summary>
    /// Adds the flat char and item attack, then raises the sum by the summed percent bonuses.
    /// Example: CharAtk 100, ItemAtk 50 and increases of 10 and 20 give 150 + 150 * 30 / 100 = 195.
    /// </summary>
    public float TotalAtk { get { return CharAtk + ItemAtk + ((CharAtk + ItemAtk) * (CharAtkIncPercent + ItemAtkIncPercent) / 100f); } }
    public float TotalBossAtk
    {
        get
        {
            // Same as TotalAtk, with the boss attack percents added to the multiplier. With the
            // example above plus 20 boss percent: 150 + 150 * 50 * 0.01 = 225.
            return CharAtk + ItemAtk
            + ((CharAtk + ItemAtk) * (CharAtkIncPercent + ItemAtkIncPercent + CharBossAtkIncPercent + ItemBossAtkIncPercent) * 0.01f);
        }
    }
    public float TotalBossAtkIncPercent { get { return CharBossAtkIncPercent + ItemBossAtkIncPercent; } }
    /// <summary>
    /// HP and armor follow the TotalAtk pattern: the flat sum times (1 + summed percents / 100).
    /// </summary>
    public float TotalHP { get { return CharHP + ItemHP + ((CharHP + ItemHP) * (CharHPIncPercent + ItemHPIncPercent) / 100f); } }
    public float TotalArmor { get { return CharArmor + ItemArmor + ((CharArmor + ItemArmor) * (CharArmorIncPercent + ItemArmorIncPercent) * 0.01f); } }
    public float TotalBossArmor
    {
        get
        {
            return CharArmor + ItemArmor
                + ((CharArmor + ItemArmor) * (CharArmorIncPercent + ItemArmorIncPercent + CharBossArmorIncPercent + ItemBossArmorIncPercent) * 0.01f);
        }
    }
    public float TotalAtkCountPerSec { get { return CharAtkCountPerSec + ItemAtkCountPerSec + ((CharAtkCountPerSec + ItemAtkCountPerSec) * (CharAtkCountPerSecIncPercent + ItemAtkCountPerSecIncPercent) / 100f); } }
    /// <summary>
    /// These totals are plain sums of the char and item percent values and have no base multiplier.
    /// </summary>
    public float TotalCriticalDamagePercent { get { return CharCriticalDamagePercent + ItemCriticalDamagePercent; } }
    public float TotalCriticalPercent { get { return CharCriticalPercent + ItemCriticalPercent; } }
    public float TotalArmorIgnorePercent { get { return CharArmorIgnorePercent + ItemArmorIgnorePercent; } }
    public float TotalDamageDecPercent { get { return CharDamageDecPercent + ItemDamageDecPercent; } }
    public float TotalSkillCoolTimeDecPercent { get { return CharSkillCoolTimeDecPercent + ItemSkillCoolTimeDecPercent; } }
    public float TotalGoldAcquireIncPercent { get { return CharGoldAcquireIncPercent + ItemGoldAcquireIncPercent; } }
    public float TotalTeamMoveSpeedIncPercent { get { return CharTeamMoveSpeedIncPercent + ItemTeamMoveSpeedIncPercent; } }
    public float TotalDropItemObtainRadiusIncPercent { get { return CharDropItemObtainRadiusIncPercent + ItemDropItemObtainRadiusIncPercent; } }
    public float TotalHPRecoveryPercentPerMonsterKill { get { return CharHPRecoveryPercentPerMonsterKill + ItemHPRecoveryPercentPerMonsterKill; } }
    public float TotalHPRecoveryPercentPer10Second { get { return CharHPRecoveryPercentPer10Second + ItemHPRecoveryPercentPer10Second; } }
    public float TotalDodgeIncPercent { get { return CharDodgeIncPercent + ItemDodgeIncPercent; } }
    public float TotalShortDistanceDamageDecPercent { get { return CharShortDistanceDamageDecPercent + ItemShortDistanceDamageDecPercent; } }
    public float TotalLongDistanceDamageDecPercent { get { return CharLongDistanceDamageDecPercent + ItemLongDistanceDamageDecPercent; } }
    /// <summary>
    /// Returns everything in the total except the raw character base, so the item flat value plus
    /// the percent bonuses on both parts. With the TotalAtk example: 195 - 100 = 95.
    /// </summary>
    public float TotalItemAtk { get { return (TotalAtk - CharAtk); } }
    public float TotalItemAtkCountPerSec { get { return (TotalAtkCountPerSec - CharAtkCountPerSec); } }
    public float TotalItemHP { get { return (TotalHP - CharHP); } }
    public float TotalItemArmor { get { return (TotalArmor - CharArmor); } }

    public float ActiveSkillAtkPercent { get { return _activeSkillAtkPercent; } }
    public float ActiveSkillAtkAdd { get { return _activeSkillAtkAdd; } }
    public float ActiveSkillAtkIncPercent { get { return _activeSkillAtkIncPercent; } }
    public float ActiveSkillCoolTimeSec { get { return _activeSkillCoolTimeSec; } }

    public float AutoActiveSkillAtkPercent { get { return _autoActiveSkillAtkPercent; } }
    public float AutoActiveSkillAtkAdd { get { return _autoActiveSkillAtkAdd; } }

    /// <summary>
    /// Gate for LoadFromTable; setting it to true again makes the next LoadFromTable re-read the
    /// table-derived fields.
    /// </summary>
    public bool GetNeedUpdateFromTable() { return _needUpdateFromTable; }
    public void SetNeedUpdateFromTable(bool needUpdate) { _needUpdateFromTable = needUpdate; }

    /// <summary>
    /// Always writes the later layout that the reader's non-legacy branch expects; any change to
    /// field order or types here must be made there too. Counts and levels go through the writer's
    /// char path instead of fixed-width integers.
    /// </summary>
    public void SaveData(BinaryWriter writer)
    {
        writer.Write(_tableId);
        writer.Write((char)_level);
        writer.Write(_exp);
        writer.Write((char)_enchantLevel);
        writer.Write((char)_grade);
        writer.Write(_enchantExp);

        // A char cast keeps only the low 16 bits, so counts and levels must stay within that
        // range.
        writer.Write((char)_skillLevels.Count);
        for (int i = 0; i < _skillLevels.Count; ++i)
        {
            writer.Write((char)_skillLevels[i]);
        }

        writer.Write((char)_equippedItems.Count);

        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            // Item bytes follow their count; each item serializes itself with the same writer.
            _equippedItems[i].SaveData(writer);
        }
    }

    /// <summary>
    /// Reads the skill id arrays, the status table id, and the level and grade caps for _tableId,
    /// then clears the gate. Later calls do nothing until SetNeedUpdateFromTable(true).
    /// </summary>
    public void LoadFromTable()
    {
        if (GetNeedUpdateFromTable())
        {
            SetNeedUpdateFromTable(false);

            _skillTableIds = B1DataNodeHelper.GetCharacterSkillID(GetTableId());
            _skillViewTableIdList = B1DataNodeHelper.GetCharacterSkillIDViewList(GetTableId());

            _statusTableId = B1DataNodeHelper.GetCharacterTableStatusTableID(GetTableId());

            _levelMax = B1DataNodeHelper.GetCharacterMaxLevel(GetTableId());
            _maxGrade = B1DataNodeHelper.GetCharacterMaxGrade(GetTableId());
        }
    }

    public int GetMaxLevel()
    {
        return _levelMax;
    }

    /// <summary>
    /// True at or above the cap; LevelUp and SetLevel never let _level go above _levelMax, so
    /// equality is the usual case.
    /// </summary>
    public bool IsMaxLevel()
    {
        return (GetLevel() >= GetMaxLevel());
    }

    public uint GetStatusTableId() { return _statusTableId; }

    public uint GetTableId()
    {
        return _tableId;
    }

    /// <summary>
    /// Clamps only from above: a level above GetMaxLevel becomes the cap, while zero or negative
    /// levels are stored as given. It does not raise the status flag, so UpdateStatus will not
    /// recompute until something else marks it.
    /// </summary>
    public void SetLevel(int level)
    {
        level = System.Math.Min(level, GetMaxLevel());

        _level = level;
    }

    public int GetLevel()
    {
        return _level;
    }

    public int GetExp()
    {
        return _exp;
    }

    /// <summary>
    /// Returns the list field itself, so callers that change it bypass the equipped flags and dirty
    /// flags that ItemEquip and RemoveEquipItem set.
    /// </summary>
    public List<B1ItemData> GetEquippedItems()
    {
        return _equippedItems;
    }

    public int GetEquippedItemCount()
    {
        return _equippedItems.Count;
    }

    /// <summary>
    /// Matches on each item's own equip slot index and returns the first hit, or null when no
    /// equipped item uses that slot.
    /// </summary>
    public B1ItemData GetEquippedItemBySlotIndex(int equipSlotIndex)
    {
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData item = _equippedItems[i];

            if (item.GetEquipSlotIndex() == equipSlotIndex)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up by list position; only the upper bound is checked, so the index must be
    /// non-negative.
    /// </summary>
    public B1ItemData GetEquippedItem(int index)
    {
        if (index < _equippedItems.Count)
            return _equippedItems[index];

        return null;
    }

    /// <summary>
    /// Returns the first equipped item whose type matches, or null; when several share the type,
    /// only the earliest in the list is found.
    /// </summary>
    public B1ItemData GetEquippedItem(B1Enums.ItemTypeID itemType)
    {
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData item = _equippedItems[i];

            if (item.GetItemType() == (int)itemType)
                return item;
        }

        return null;
    }

    /// <summary>
    /// An accessory must match both the Accessory item type and the given kind; returns the first
    /// match or null.
    /// </summary>
    public B1ItemData GetEquippedAcessoryItem(B1Enums.AccessoryKindID kind)
    {
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData item = _equippedItems[i];

            if (item.GetItemType() == (int)B1Enums.ItemTypeID.Accessory &&
                item.GetItemKind() == (int)kind)
                return item;
        }

        return null;
    }

    public void GetEquippedItemAllObjectIds(List<long> objIds)
    {
        objIds.Clear();
    }

    /// <summary>
    /// Compares by reference, so a distinct instance with the same data does not count as equipped.
    /// </summary>
    public bool IsEquipedItem(B1ItemData item)
    {
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            if (_equippedItems[i] == item)
                return true;
        }

        return false;
    }

    public uint[] GetSkillIDList()
    {
        return _skillTableIds;
    }

    public uint[] GetSkillIDViewList()
    {
        return _skillViewTableIdList;
    }

    /// <summary>
    /// Returns System.UInt32.MaxValue when the slot is past the end of the skill id array; a
    /// negative slot throws.
    /// </summary>
    public uint GetSkillTableID(int skillSlotIndex)
    {
        if (skillSlotIndex < _skillTableIds.Length)
            return _skillTableIds[skillSlotIndex];

        return System.UInt32.MaxValue;
    }

    /// <summary>
    /// Compares with the id held in the slot named by B1Enums.ActiveSkillSlot.Auto; a missing slot
    /// yields System.UInt32.MaxValue for the comparison.
    /// </summary>
    public bool IsAutoActiveSkill(uint skillTableId)
    {
        bool isAutoActiveSkill = (skillTableId == GetSkillTableID(B1Enums.ActiveSkillSlot.Auto));

        return isAutoActiveSkill;
    }

    public bool IsActiveSkill(uint skillTableId)
    {
        bool isActiveSkill = (skillTableId == GetSkillTableID(B1Enums.ActiveSkillSlot.Active1));

        return isActiveSkill;
    }

    /// <summary>
    /// Returns the first slot holding the id. An id that is not present also returns 0, which
    /// cannot be told apart from slot 0.
    /// </summary>
    public int GetSkillSlotIndex(uint skillTableId)
    {
        int skillSlotIndex = 0;
        for (int i = 0; i < _skillTableIds.Length; ++i)
        {
            if (_skillTableIds[i] == skillTableId)
            {
                skillSlotIndex = i;
                break;
            }
        }

        return skillSlotIndex;
    }

    /// <summary>
    /// Returns the level of the first slot holding the id, or 0 when the id is not one of this
    /// character's skills or its slot has no stored level yet.
    /// </summary>
    public int GetSkillLevel(uint skillTableId)
    {
        int skillSlotIndex = -1;
        for (int i = 0; i < _skillTableIds.Length; ++i)
        {
            if (_skillTableIds[i] == skillTableId)
            {
                skillSlotIndex = i;
                break;
            }
        }

        if (skillSlotIndex == -1)
        {
            return 0;
        }

        int skillLevel = 0;
        if (skillSlotIndex < _skillLevels.Count)
            skillLevel = _skillLevels[skillSlotIndex];

        return skillLevel;
    }

    /// <summary>
    /// Missing slots read as 0; a negative slot throws.
    /// </summary>
    public int GetSkillLevel(int skillSlotIndex)
    {
        int skillLevel = 0;

        if (skillSlotIndex < _skillLevels.Count)
            skillLevel = _skillLevels[skillSlotIndex];

        return skillLevel;
    }

    /// <summary>
    /// Takes the max level from the skill's table row; returns 0 when the slot is beyond the skill
    /// id array.
    /// </summary>
    public int GetSkillLevelMax(int skillSlotIndex)
    {
        int skillLevelMax = 0;

        if (skillSlotIndex < _skillTableIds.Length)
            skillLevelMax = B1DataNodeHelper.GetCharacterSkillMaxLevel(_skillTableIds[skillSlotIndex]);

        return skillLevelMax;
    }

    /// <summary>
    /// Marks the character's item notice dirty and flags each non-null equipped item to recompute
    /// its level-up, enchant, evolve and compose checks, so the next HasItemUpgradeNotice rescans
    /// current data.
    /// </summary>
    public void NeedRefreshItemUpgradeNotice()
    {
        SetNeedUpdateItemUpgradeNotice(true);

        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData item = _equippedItems[i];
            if (null != item)
            {
                item.SetNeedUpdateLevelUpPossible(true);
                item.SetNeedUpdateEnchantPossible(true);
                item.SetNeedUpdateEvolvePossible(true);
                item.SetNeedUpdateComposePossible(true);
                
            }
        }
    }

    public void SetNeedUpdateSkillLevelUpNotice(bool needUpdate) { _needUpdateSkillLevelUpNotice = needUpdate; }
    public bool GetNeedUpdateSkillLevelUpNotice() { return _needUpdateSkillLevelUpNotice; }
    /// <summary>
    /// A skill notice needs the player's skill points to be at least the player's maximum. Without
    /// that, the cached result is forced to false and the dirty flag stays set, so the scan runs
    /// once points are enough.
    /// </summary>
    public bool HasSkillLevelUpNotice()
    {
        bool hasEnoughSkillPoint = (B1GameClient.Instance.Player.GetSkillPoint() >= B1GameClient.Instance.Player.GetSkillPointMax());
        _hasSkillLevelUpNotice = _hasSkillLevelUpNotice && hasEnoughSkillPoint;
        if (hasEnoughSkillPoint && GetNeedUpdateSkillLevelUpNotice())
        {
            //upgrade 해야할 스킬이 존재하는 지 검사.
            SetNeedUpdateSkillLevelUpNotice(false);
            _hasSkillLevelUpNotice = false;

            int charLevel = GetLevel();
            // Scans slots in order and stops at the first skill that is below its max level and
            // whose next level's required character level is already reached. Example: a skill at
            // level 2 of 5 whose level 3 requires character level 10, with a character at level
            // 12, sets the notice.
            for (int i = 0; i < _skillTableIds.Length; ++i)
            {
                int skillLevel = GetSkillLevel(i);
                uint skillTableId = _skillTableIds[i];
                int skillLevelMax = B1DataNodeHelper.GetCharacterSkillMaxLevel(skillTableId);

                if (skillLevel < skillLevelMax)
                {
                    int nextSkillLevel = skillLevel + 1;
                    int nextSkillRequireCharacterLevel = B1DataNodeHelper.GetCharacterSkillRequireCharLevel(skillTableId, (ushort)nextSkillLevel);

                    //유저 레벨에 도달함.
                    if (charLevel >= nextSkillRequireCharacterLevel)
                    {
                        int maxSkillLevel = B1DataNodeHelper.GetCharacterSkillMaxLevel(skillTableId);
                        if (skillLevel < maxSkillLevel)
                        {
                            //최대레벨이 아니면
                            _hasSkillLevelUpNotice = true;
                            break;
                        }
                    }
                }
            }
        }

        return _hasSkillLevelUpNotice;
    }

    public void SetNeedUpdateItemUpgradeNotice(bool needUpdate) { _needUpdateItemUpgradeNotice = needUpdate; }
    public bool GetNeedUpdateItemUpgradeNotice() { return _needUpdateItemUpgradeNotice; }
    /// <summary>
    /// Recomputes only when dirty. The result is true if any non-null equipped item reports that an
    /// upgrade is possible, and the first hit ends the scan.
    /// </summary>
    public bool HasItemUpgradeNotice()
    {
        if (GetNeedUpdateItemUpgradeNotice())
        {
            //upgrade 해야할 아이템이 존재하는 지 검사.
            SetNeedUpdateItemUpgradeNotice(false);
            _hasItemUpgradeNotice = false;

            for (int i = 0; i < _equippedItems.Count; ++i)
            {
                B1ItemData item = _equippedItems[i];
                if (null != item)
                {
                    if (item.IsAnyUpgradePossible())
                    {
                        _hasItemUpgradeNotice = true;
                        break;
                    }
                }
            }
        }

        return _hasItemUpgradeNotice;
    }

    public void SetNeedUpdateEvolveNotice(bool needUpdate) { _needUpdateEvolveNotice = needUpdate; }
    public bool GetNeedUpdateEvolveNotice() { return _needUpdateEvolveNotice; }
    /// <summary>
    /// Evolving needs the enchant level at its max (5) and the grade below the max grade. Otherwise
    /// the result stays false, and because the flag is already cleared it stays false until the
    /// flag is raised again.
    /// </summary>
    public bool HasEvolveNotice()
    {
        if (GetNeedUpdateEvolveNotice())
        {
            SetNeedUpdateEvolveNotice(false);
            _hasEvolveNotice = false;

            if (GetEnchantLevel() < GetMaxEnchantLevel())
                return _hasEvolveNotice;

            int currentGrade = GetGrade();
            if (currentGrade >= GetMaxGrade())
                return _hasEvolveNotice;

            int maxGrade = GetMaxGrade();
            int nextGrade = Mathf.Min(currentGrade + 1, maxGrade);

            // Requirements come from the evolve row for the next grade at enchant level 0. The
            // shared temp lists are cleared first because other code reuses them, so their
            // contents are valid only during this call.
            B1DataNode evolveTable = B1DataNodeHelper.GetCharacterEvolveTable();
            B1DataNode evolveTableNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, nextGrade, 0);
            List<uint> tempItemTableId = B1GlobalStaticValue.TempUIntList;
            List<int> tempItemCount = B1GlobalStaticValue.TempIntList;
            tempItemTableId.Clear();
            tempItemCount.Clear();
            int resourceItemSlotCount = B1DataNodeHelper.GetCharacterEvolveTableResourceItemSlotCount(evolveTableNode);
            for (int i = 0; i < resourceItemSlotCount; ++i)
            {
                uint resourceItemTableId = B1DataNodeHelper.GetCharacterEvolveTableResourceItemTableID(evolveTableNode, i);
                // Ids 0 and System.UInt32.MaxValue are skipped as empty resource slots. Ids and
                // counts are appended together so the two lists stay index-aligned.
                if (resourceItemTableId != 0 && resourceItemTableId != System.UInt32.MaxValue)
                {
                    tempItemTableId.Add(resourceItemTableId);
                    int requireCount = B1DataNodeHelper.GetCharacterEvolveTableResourceItemStackCount(evolveTableNode, i);
                    tempItemCount.Add(requireCount);
                }
            }

            int enoughItemSlotCount = 0;
            B1ItemInvenData itemInven = B1GameClient.Instance.ItemInven;
            // Counts inventory stacks that meet a requirement; the break means each inventory item
            // counts toward at most one requirement.
            for (int i = 0; i < itemInven.GetItemCount(); ++i)
            {
                B1ItemData item = itemInven.GetItem(i);
                uint itemTableId = item.GetTableId();

                for (int j = 0; j < tempItemTableId.Count; ++j)
                {
                    if (itemTableId == tempItemTableId[j])
                    {
                        if (item.GetStackCount() >= tempItemCount[j])
                        {
                            enoughItemSlotCount++;
                            break;
                        }
                    }
                }
            }

            // The notice is set when at least as many stacks meet requirements as there are
            // requirements. With no valid resource slots, 0 >= 0 also sets it.
            if (enoughItemSlotCount >= tempItemTableId.Count)
            {
                _hasEvolveNotice = true;
            }
        }

        return _hasEvolveNotice;
    }

    public void SetNeedUpdateEnchantNotice(bool needUpdate) { _needUpdateEnchantNotice = needUpdate; }
    public bool GetNeedUpdateEnchantNotice() { return _needUpdateEnchantNotice; }
    /// <summary>
    /// Predicts whether the inventory can push the character to the next enchant level. Each
    /// enchant-resource item's power1 is added to an enchant exp total and its power2 to a grade
    /// total.
    /// </summary>
    public bool HasEnchantNotice()
    {
        // Multiplier applied when the grade total reaches 100; CalcNextEnchantInfo uses the same
        // 1.5.
        float gradeUpExpRatio = 1.5f;

        if (GetNeedUpdateEnchantNotice())
        {
            SetNeedUpdateEnchantNotice(false);
            _hasEnchantNotice = false;

            int maxEnchantLevel = GetMaxEnchantLevel();
            int currentEnchantLevel = GetEnchantLevel();
            // At max enchant the result stays false. Otherwise the exp needed comes from the
            // evolve row for the current grade at enchant level + 1.
            if (currentEnchantLevel >= maxEnchantLevel)
                return _hasEnchantNotice;

            B1DataNode evolveTable = B1DataNodeHelper.GetCharacterEvolveTable();
            B1DataNode evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), (GetEnchantLevel() + 1));
            int nextEnchantLevelNeedExp = B1DataNodeHelper.GetCharacterEvolveTableEnchantExp(evolveNode);
            int currentEnchantExp = GetEnchantExp();

            int enchantTotalItemExp = 0;
            int gradeTotalItemExp = 0;
            int enchantResourceItemType = B1DataNodeHelper.GetCharacterTableEnchantResourceItemType(GetTableId());

            B1ItemInvenData itemInven = B1GameClient.Instance.ItemInven;
            for (int i = 0; i < itemInven.GetItemCount(); ++i)
            {
                B1ItemData item = itemInven.GetItem(i);

                int itemType = item.GetItemType();
                if (itemType == enchantResourceItemType)
                {
                    int itemEnchantExp = item.GetPower1();
                    int itemGradeExp = item.GetPower2();
                    enchantTotalItemExp += itemEnchantExp;
                    gradeTotalItemExp += itemGradeExp;

                    // Checked after each added item, so the scan stops as soon as the running
                    // totals are enough. Example: current exp 20, need 100, items (40, 60) then
                    // (30, 50). After the second item the enchant total of 70 gives only 90 < 100,
                    // but the grade total of 110 >= 100, so floor(70 * 1.5) = 105, and 20 + 105 >=
                    // 100 sets the notice.
                    if (currentEnchantExp + enchantTotalItemExp >= nextEnchantLevelNeedExp)
                    {
                        _hasEnchantNotice = true;
                        break;
                    }
                    else if (gradeTotalItemExp >= 100)
                    {
                        int grandSuccessExp = Mathf.FloorToInt(enchantTotalItemExp * gradeUpExpRatio);
                        if (currentEnchantExp + grandSuccessExp >= nextEnchantLevelNeedExp)
                        {
                            _hasEnchantNotice = true;
                            break;
                        }
                    }
                }
            }
        }

        return _hasEnchantNotice;
    }

    /// <summary>
    /// Short-circuits: once one check is true, the later ones are not evaluated, and their cached
    /// results and dirty flags stay as they were.
    /// </summary>
    public bool HasAnyUpgradeNotice()
    {
        return HasSkillLevelUpNotice() || HasItemUpgradeNotice() || HasEnchantNotice() || HasEvolveNotice();
    }

    /// <summary>
    /// Calls three of the checks only to refresh their cached results when dirty. The returned
    /// values are not used, and the enchant notice is not refreshed here.
    /// </summary>
    public void UpdateAnyUpgradeNotice()
    {
        bool hasSkillLevelUp = HasSkillLevelUpNotice();
        bool hasItemUpgrade = HasItemUpgradeNotice();
        bool hasEvolve = HasEvolveNotice();
    }

    /// <summary>
    /// Pads _skillLevels with zeros up to the slot. Example: with 2 stored levels, slot 4 adds
    /// three zeros for 5 entries, then the level is stored in the last one. Marks the skill notice
    /// dirty but not the status flag.
    /// </summary>
    public void SetSkillLevel(int skillSlotIndex, int skillLevel)
    {
        while (skillSlotIndex >= _skillLevels.Count)
        {
            _skillLevels.Add(0);
        }

        _skillLevels[skillSlotIndex] = skillLevel;

        SetNeedUpdateSkillLevelUpNotice(true);
    }

    /// <summary>
    /// Finds the slot by id. The loop has no break, so if an id appears in more than one slot, the
    /// last one is set. Unknown ids are ignored and nothing is marked dirty.
    /// </summary>
    public void SetSkillLevel(uint skillTableId, int skillLevel)
    {
        int skillSlotIndex = 0;
        bool isValidSkill = false;
        for (int i = 0; i < _skillTableIds.Length; ++i)
        {
            if (_skillTableIds[i] == skillTableId)
            {
                skillSlotIndex = i;
                isValidSkill = true;
            }
        }

        if (false == isValidSkill)
        {
            return;
        }

        while (skillSlotIndex >= _skillLevels.Count)
        {
            _skillLevels.Add(0);
        }

        _skillLevels[skillSlotIndex] = skillLevel;

        SetNeedUpdateSkillLevelUpNotice(true);
    }

    /// <summary>
    /// Rejects items that cannot be equipped, the same instance already equipped, and any item
    /// whose equip slot index is already taken. On success it appends the item, sets its equipped
    /// flag, and marks the item notice and status dirty.
    /// </summary>
    public bool ItemEquip(B1ItemData item)
    {
        if (false == item.GetEquipEnable())
            return false;

        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData equippedItem = _equippedItems[i];
            if (equippedItem == item || equippedItem.GetEquipSlotIndex() == item.GetEquipSlotIndex())
                return false;
        }

        _equippedItems.Add(item);
        item.SetEquipped(true);

        SetNeedUpdateItemUpgradeNotice(true);
        SetNeedUpdateStatus(true);

        return true;
    }

    /// <summary>
    /// Replaces by list position: equipSlotIndex is used as an index into _equippedItems and throws
    /// when it is past the end. Returns the replaced item after clearing its equipped flag.
    /// </summary>
    public B1ItemData ChangeEquipItem(int equipSlotIndex, B1ItemData equipItem)
    {
        B1ItemData unequipItem = _equippedItems[equipSlotIndex];
        _equippedItems[equipSlotIndex] = equipItem;

        unequipItem.SetEquipped(false);
        equipItem.SetEquipped(true);

        SetNeedUpdateItemUpgradeNotice(true);
        SetNeedUpdateStatus(true);

        return unequipItem;
    }

    /// <summary>
    /// Like ItemEquip but rejects only the same instance, so two items with the same equip slot
    /// index can both be added.
    /// </summary>
    public bool AddEquipItem(B1ItemData equipItem)
    {
        if (false == equipItem.GetEquipEnable())
            return false;

        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            if (_equippedItems[i] == equipItem)
                return false;
        }

        equipItem.SetEquipped(true);

        _equippedItems.Add(equipItem);

        SetNeedUpdateItemUpgradeNotice(true);
        SetNeedUpdateStatus(true);

        return true;
    }

    /// <summary>
    /// Removes only items that are flagged as equipped and present in this list; if either check
    /// fails it returns false and changes no flags.
    /// </summary>
    public bool RemoveEquipItem(B1ItemData unequipItem)
    {
        if (false == unequipItem.GetEquipped())
            return false;

        bool success = _equippedItems.Remove(unequipItem);
        if (false == success)
            return false;

        unequipItem.SetEquipped(false);

        SetNeedUpdateItemUpgradeNotice(true);
        SetNeedUpdateStatus(true);

        return true;
    }

    /// <summary>
    /// Adds the exp, then walks the status table rows from the current level, gaining a level while
    /// the row for _level needs no more than the accumulated exp and subtracting each row's need.
    /// Returns true only when at least one level was gained, even though the exp is always added.
    /// </summary>
    public bool LevelUp(int exp)
    {
        bool isExpUpdated = false;

        _exp += exp;

        B1DataNode tableNode = B1DataNodeHelper.GetCharacterStatusTableCharNode(GetStatusTableId());

        // Row levelIndex - 1 is expected to describe level levelIndex; a row whose Level attribute
        // differs from _level stops the walk. Example: level 3 with exp 50 gains 200 for 250; a
        // row need of 100 takes it to level 4 with 150 left; a row need of 200 stops there.
        for (int levelIndex = _level; levelIndex <= tableNode.GetChildNodeCount(); ++levelIndex)
        {
            B1DataNode node = tableNode.GetNode(levelIndex - 1);

            int level = B1DataNodeHelper.GetIntAttribute(node, "Level");
            int needExp = B1DataNodeHelper.GetIntAttribute(node, "NeedExp");

            // 0 means maximum level
            if (needExp == 0)
                break;

            if (_level == level)
            {
                // level up
                if (_exp >= needExp)
                {
                    _level++;
                    _exp -= needExp;
                    isExpUpdated = true;
                }
                else
                {
                    // cannot level up
                    break;
                }
            }
            else
            {
                break;
            }
        }

        // Reaching the cap clamps the level and drops any leftover exp to 0.
        if (_level >= _levelMax)
        {
            _level = _levelMax;
            _exp = 0;
        }

        // A level change affects base stats and skill requirement checks, so both are marked
        // dirty.
        if (isExpUpdated)
        {
            SetNeedUpdateStatus(true);
            SetNeedUpdateSkillLevelUpNotice(true);
        }

        return isExpUpdated;
    }

    public int GetGrade()
    {
        return _grade;
    }

    public int GetEnchantLevel ()
    {
        return _enchantLevel;
    }

    /// <summary>
    /// Values above GetMaxEnchantLevel are ignored; lower values, negatives included, are stored.
    /// </summary>
    public void SetEnchantLevel(int enchantLevel)
    {
        if (enchantLevel > GetMaxEnchantLevel())
            return;

        _enchantLevel = enchantLevel;

        SetNeedUpdateStatus(true);
    }

    /// <summary>
    /// Fixed cap of 5, used by the notices, SetEnchantLevel and CalcNextEnchantInfo.
    /// </summary>
    public int GetMaxEnchantLevel()
    {
        return 5;
    }

    public int GetMaxGrade()
    {
        return _maxGrade;
    }

    /// <summary>
    /// Unlike SetGrade, applies no upper bound against GetMaxGrade.
    /// </summary>
    public void IncreaseGrade()
    {
        SetNeedUpdateStatus(true);
        ++_grade;
    }

    public void SetGrade(int grade)
    {
        if (grade > GetMaxGrade())
            return;

        _grade = grade;

        SetNeedUpdateStatus(true);
    }

    public int GetEnchantExp()
    {
        return _enchantExp;
    }

    /// <summary>
    /// Does not raise the status flag or the enchant notice flag.
    /// </summary>
    public void SetEnchantExp(int enchantExp)
    {
        _enchantExp = enchantExp;
    }

    public bool IsMaxEnchanted()
    {
        return (GetEnchantLevel() >= GetMaxEnchantLevel());
    }

    public bool GetNeedUpdateStatus() { return _needUpdateStatus; }

    public void SetNeedUpdateStatus(bool needUpdate) { _needUpdateStatus = needUpdate; }

    /// <summary>
    /// Recomputes every derived stat when the status flag is set. Order matters: item special
    /// options are collected first, then char base stats from the level row, the evolve power-up,
    /// item flat power, item option percents and set bonuses, and finally skill options and skill
    /// values, which read item totals computed earlier.
    /// </summary>
    public void UpdateStatus()
    {
        if (false == GetNeedUpdateStatus())
        {
            return;
        }
        SetNeedUpdateStatus(false);

        // 스펙셜 옵션 모음
        itemSpecialOptionIds.Clear();
        skillSpecialOptionIds.Clear();
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData item = _equippedItems[i];

            item.RetrieveOptionTableIds(itemSpecialOptionIds);
        }

        // Base values for the current level; the other char percent fields are reset to 0 because
        // nothing else in this class sets them.
        B1DataNode characterLevelNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(GetTableId(), GetLevel());
        _charAtk = B1DataNodeHelper.GetCharacterStatusTableAtk(characterLevelNode);
        _charAtkIncPercent = 0f;
        _charAtkCountPerSec = 0f;
        _charAtkCountPerSecIncPercent = 0f;
        _charCriticalDamagePercent = B1DataNodeHelper.GetCharacterStatusTableCritical(characterLevelNode);
        _charCriticalPercent = B1DataNodeHelper.GetCharacterStatusTableCriticalRatio(characterLevelNode);
        _charArmorIgnorePercent = 0f;
        _charBossAtkIncPercent = 0f;
        _charArmor = B1DataNodeHelper.GetCharacterStatusTableArmor(characterLevelNode);
        _charArmorIncPercent = 0f;
        _charDamageDecPercent = 0f;
        _charShortDistanceDamageDecPercent = 0f;
        _charLongDistanceDamageDecPercent = 0f;
        _charDodgeIncPercent = 0f;
        _charBossArmorIncPercent = 0f;
        _charHP = B1DataNodeHelper.GetCharacterStatusTableHP(characterLevelNode);
        _charHPIncPercent = 0f;
        _charHPRecoveryPercentPer10Second = 0f;
        _charHPRecoveryPercentPerMonsterKill = 0f;
        _charSkillAtkIncPercent = 0f;
        _charSkillCoolTimeDecPercent = 0f;
        _charTeamMoveSpeedPercent = 100f;
        _charTeamMoveSpeedIncPercent = 0f;
        _charDropItemObtainRadiusIncPercent = 0f;
        _charGoldAcquireIncPercent = 0f;

        B1DataNode evolveTable = B1DataNodeHelper.GetCharacterEvolveTable();
        // The power-up for the current grade and enchant level scales attack, HP and armor.
        // Example: base attack 200 with a power-up of 25 gives 200 + 200 * 25 * 0.01 = 250.
        B1DataNode evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), GetEnchantLevel());
        _charPowerUpPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(evolveNode);
        _charAtk = _charAtk + ((float)_charAtk * _charPowerUpPercent * 0.01f);
        _charHP = _charHP + ((float)_charHP * _charPowerUpPercent * 0.01f);
        _charArmor = _charArmor + ((float)_charArmor * _charPowerUpPercent * 0.01f);

        // 크리쳐 베이스 스텟들을 우선적으로 초기화.
        _itemAtk = 0f;
        _itemHP = 0f;
        _itemArmor = 0f;
        _itemAtkCountPerSec = 0f;

        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            B1ItemData itemData = _equippedItems[i];

            uint itemTableId = itemData.GetTableId();

            // The item's enchant row at its current level decides which stats its power feeds. A
            // positive ItemAtk adds the item's total power to attack, a positive ItemArmor adds it
            // to armor, and an item with both adds its power to both.
            B1DataNode enchantTable = B1DataNodeHelper.GetItemEnchantTableEnchantNode(itemData.GetEnchantLinkId());
            B1DataNode enchantIndexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(enchantTable, itemData.GetLevel());
            if (System.Math.Max(B1DataNodeHelper.GetIntAttribute(enchantIndexNode, "ItemAtk"), 0) > 0)
            {
                _itemAtk += itemData.GetEquipmentItemTotalPowerByCurrentLevel();
            }

            if (System.Math.Max(B1DataNodeHelper.GetIntAttribute(enchantIndexNode, "ItemArmor"), 0) > 0)
            {
                _itemArmor += itemData.GetEquipmentItemTotalPowerByCurrentLevel();
            }

            // AtkSpeed는 능력 수치. 일단 3d동일하게 처리한다.
            _itemAtkCountPerSec += System.Math.Max(B1DataNodeHelper.GetFloatAttribute(enchantIndexNode, "AtkSpeed"), 0f);
        }

        // 스펙전 옵션 퍼센티지 계산

        _itemAtkIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "BulletAtkRatio", 0f, itemSpecialOptionIds);
        // Like the line above, each item option percent starts from 0 on every recompute and sums
        // the matching option type across all equipped items' option ids; set bonuses are added on
        // top below.
        _itemAtkCountPerSecIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "AtkSpeedRatio", 0f, itemSpecialOptionIds);
        _itemCriticalDamagePercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "CriticalDamageRatio", 0f, itemSpecialOptionIds);
        _itemCriticalPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "CriticalRatio", 0f, itemSpecialOptionIds);
        _itemArmorIgnorePercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "ArmorIgnoreRatio", 0f, itemSpecialOptionIds);
        _itemBossAtkIncPercent = B1GlobalHelper.ApplySpecialOption("Boss", "Add", "BulletAtkRatio", 0f, itemSpecialOptionIds);
        _itemArmorIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "ArmorRatio", 0f, itemSpecialOptionIds);
        _itemDamageDecPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "DamageRatio", 0f, itemSpecialOptionIds);
        _itemShortDistanceDamageDecPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "ShortDistanceDamageRatio", 0f, itemSpecialOptionIds);
        _itemLongDistanceDamageDecPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "LongDistanceDamageRatio", 0f, itemSpecialOptionIds);
        _itemDodgeIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "DodgeRatio", 0f, itemSpecialOptionIds);
        _itemBossArmorIncPercent = B1GlobalHelper.ApplySpecialOption("Boss", "Add", "ArmorRatio", 0f, itemSpecialOptionIds);
        _itemHPIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "HPRatio", 0f, itemSpecialOptionIds);
        _itemHPRecoveryPercentPer10Second = B1GlobalHelper.ApplySpecialOption("Self", "Add", "HPRecoveryPerSec", 0f, itemSpecialOptionIds);
        _itemHPRecoveryPercentPerMonsterKill = B1GlobalHelper.ApplySpecialOption("Self", "Add", "HPAbsorbPerMonsterKillRatio", 0f, itemSpecialOptionIds);
        _itemSkillAtkIncPercent = B1GlobalHelper.ApplySpecialOption("Skill", "Add", "BulletAtkRatio", 0f, itemSpecialOptionIds);
        _itemSkillCoolTimeDecPercent = B1GlobalHelper.ApplySpecialOption("Skill", "Add", "CoolTimeRatio", 0f, itemSpecialOptionIds);
        _itemTeamMoveSpeedIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "TeamMoveSpeedRatio", 0f, itemSpecialOptionIds);
        _itemDropItemObtainRadiusIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "DropItemObtainRadiusRatio", 0f, itemSpecialOptionIds);
        _itemGoldAcquireIncPercent = B1GlobalHelper.ApplySpecialOption("Self", "Add", "GoldAcquireRatio", 0f, itemSpecialOptionIds);

        // 세트 옵션 정보 산정
        List<B1ItemData> equippedItemList = B1GlobalStaticValue.TempItemList;
        equippedItemList.Clear();
        equippedItemList.AddRange(_equippedItems);

        // A set needs at least two items, so the loop stops once fewer than two remain and a
        // trailing single item is never examined.
        while (equippedItemList.Count >= 2)
        {
            B1ItemData baseItem = equippedItemList[0];
            equippedItemList.RemoveAt(0);

            int setOptionEquippedCount = 1;
            for (int j = 0; j < equippedItemList.Count;)
            {
                if (baseItem.GetSetOptionTableId() == equippedItemList[j].GetSetOptionTableId())
                {
                    ++setOptionEquippedCount;
                    equippedItemList.RemoveAt(j);
                }
                else
                {
                    ++j;
                }
            }

            // Only the highest tier reached applies: 4 or more items use the 4-set option, 3 use
            // the 3-set option and 2 use the 2-set option; a lone item adds nothing.
            if (setOptionEquippedCount >= 2)
            {
                B1DataNode optionNode = B1DataNodeHelper.GetSetOptionTableOptionNode(baseItem.GetSetOptionTableId());

                // TempUIntList is shared scratch, so it is cleared and refilled with the single
                // tier option id before each group is applied.
                List<uint> optionTableIdList = B1GlobalStaticValue.TempUIntList;
                optionTableIdList.Clear();

                uint specialOptionId = 0;
                if (setOptionEquippedCount >= 4)
                {
                    specialOptionId = B1DataNodeHelper.GetSetOptionTableSet4SpecialOptionId(optionNode);
                    optionTableIdList.Add(specialOptionId);
                }
                else if (setOptionEquippedCount >= 3)
                {
                    specialOptionId = B1DataNodeHelper.GetSetOptionTableSet3SpecialOptionId(optionNode);
                    optionTableIdList.Add(specialOptionId);
                }
                else if (setOptionEquippedCount >= 2)
                {
                    specialOptionId = B1DataNodeHelper.GetSetOptionTableSet2SpecialOptionId(optionNode);
                    optionTableIdList.Add(specialOptionId);
                }

                _itemAtkIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "BulletAtkRatio", 0f, optionTableIdList);
                _itemAtkCountPerSecIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "AtkSpeedRatio", 0f, optionTableIdList);
                _itemCriticalDamagePercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "CriticalDamageRatio", 0f, optionTableIdList);
                _itemCriticalPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "CriticalRatio", 0f, optionTableIdList);
                _itemArmorIgnorePercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "ArmorIgnoreRatio", 0f, optionTableIdList);
                _itemBossAtkIncPercent += B1GlobalHelper.ApplySpecialOption("Boss", "Add", "BulletAtkRatio", 0f, optionTableIdList);
                _itemArmorIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "ArmorRatio", 0f, optionTableIdList);
                _itemDamageDecPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "DamageRatio", 0f, optionTableIdList);
                _itemShortDistanceDamageDecPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "ShortDistanceDamageRatio", 0f, optionTableIdList);
                _itemLongDistanceDamageDecPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "LongDistanceDamageRatio", 0f, optionTableIdList);
                _itemDodgeIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "DodgeRatio", 0f, optionTableIdList);
                _itemBossArmorIncPercent += B1GlobalHelper.ApplySpecialOption("Boss", "Add", "ArmorRatio", 0f, optionTableIdList);
                _itemHPIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "HPRatio", 0f, optionTableIdList);
                _itemHPRecoveryPercentPer10Second += B1GlobalHelper.ApplySpecialOption("Self", "Add", "HPRecoveryPerSec", 0f, optionTableIdList);
                _itemHPRecoveryPercentPerMonsterKill += B1GlobalHelper.ApplySpecialOption("Self", "Add", "HPAbsorbPerMonsterKillRatio", 0f, optionTableIdList);
                _itemSkillAtkIncPercent += B1GlobalHelper.ApplySpecialOption("Skill", "Add", "BulletAtkRatio", 0f, optionTableIdList);
                _itemSkillCoolTimeDecPercent += B1GlobalHelper.ApplySpecialOption("Skill", "Add", "CoolTimeRatio", 0f, optionTableIdList);
                _itemTeamMoveSpeedIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "TeamMoveSpeedRatio", 0f, optionTableIdList);
                _itemDropItemObtainRadiusIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "DropItemObtainRadiusRatio", 0f, optionTableIdList);
                _itemGoldAcquireIncPercent += B1GlobalHelper.ApplySpecialOption("Self", "Add", "GoldAcquireRatio", 0f, optionTableIdList);
            }

            // Also stops when the group used up every remaining item.
            if (equippedItemList.Count == 0)
                break;
        }

        // 스킬 옵션을 수집
        if (null != _skillTableIds)
        {
            // Runs only when LoadFromTable produced skill ids; each skill adds the option ids for
            // its current level, and null results are skipped.
            for (int i = 0; i < _skillTableIds.Length; ++i)
            {
                int skillLevel = GetSkillLevel(_skillTableIds[i]);
                uint[] skillSpecialOptionId = B1DataNodeHelper.GetCharacterSkillSpecialOptionID(_skillTableIds[i], skillLevel);
                if (null != skillSpecialOptionId)
                {
                    for (int j = 0; j < skillSpecialOptionId.Length; ++j)
                    {
                        skillSpecialOptionIds.Add(skillSpecialOptionId[j]);
                    }
                }
            }
        }

        // 액티브 스킬
        uint activeSkillId = B1DataNodeHelper.GetCharacterActiveSkillID(GetTableId());
        // GetSkillLevel returns 0 when the active skill id is not one of this character's skills,
        // and that 0 is then used as the table level. The increase percent below reads
        // CharSkillAtkIncPercent, reset to 0 above, and ItemSkillAtkIncPercent, computed above, so
        // this block must stay after the item and set steps.
        int activeSkillLevel = GetSkillLevel(activeSkillId);

        _activeSkillAtkPercent = B1DataNodeHelper.GetCharacterActiveSkillAtk(GetTableId(), (ushort)activeSkillLevel);
        _activeSkillAtkPercent += B1GlobalHelper.ApplySpecialOption("Skill", "Add", "BulletAtkRatio", 0f, skillSpecialOptionIds);
        _activeSkillAtkAdd = B1DataNodeHelper.GetCharacterActiveSkillAtkAdd(GetTableId(), (ushort)activeSkillLevel);
        _activeSkillAtkIncPercent = CharSkillAtkIncPercent + ItemSkillAtkIncPercent;

        // The cool time is built from the skill options starting at 0 on every update. The skill
        // cool-time percent is then applied and
        // rounded to one decimal. Example: 10 s with 15% gives 8.5 s.
        _activeSkillCoolTimeSec = B1GlobalHelper.ApplySpecialOptionTypeOnly("Skill", "CoolTime", 0f, skillSpecialOptionIds);
        _activeSkillCoolTimeSec = (float)System.Math.Round(_activeSkillCoolTimeSec * (1f - TotalSkillCoolTimeDecPercent * 0.01f), 1);

        // 자동 액티브

        _autoActiveSkillId = B1DataNodeHelper.GetCharacterAutoActiveSkillID(GetTableId());
        int autoActiveSkillLevel = GetSkillLevel(_autoActiveSkillId);
        uint[] autoActiveSkillOptionIds = B1DataNodeHelper.GetCharacterSkillSpecialOptionID(_autoActiveSkillId, autoActiveSkillLevel);

        _autoActiveSkillAtkPercent = B1DataNodeHelper.GetCharacterAutoActiveSkillAtkPercent(autoActiveSkillOptionIds);
        _autoActiveSkillAtkAdd = B1DataNodeHelper.GetCharacterAutoActiveSkillAtkAdd(autoActiveSkillOptionIds);

        float phase0bulletCount = B1DataNodeHelper.GetCharacterAutoActiveSkillPhase0BulletCount(autoActiveSkillOptionIds);
        float phase0bulletRatio = B1DataNodeHelper.GetCharacterAutoActiveSkillPhase0BulletRatio(autoActiveSkillOptionIds);
        float phase1bulletCount = B1DataNodeHelper.GetCharacterAutoActiveSkillPhase0BulletCount(autoActiveSkillOptionIds);
        float phase1bulletRatio = B1DataNodeHelper.GetCharacterAutoActiveSkillPhase1BulletRatio(autoActiveSkillOptionIds);
        float phase2bulletCount = B1DataNodeHelper.GetCharacterAutoActiveSkillPhase0BulletCount(autoActiveSkillOptionIds);
        float phase2bulletRatio = B1DataNodeHelper.GetCharacterAutoActiveSkillPhase2BulletRatio(autoActiveSkillOptionIds);

        // Ratios become whole percents, floored; for example 0.555 becomes 55. The list always
        // holds three entries afterwards.
        _autoActiveSkillPhaseRatioList.Clear();
        _autoActiveSkillPhaseRatioList.Add(Mathf.FloorToInt(phase0bulletRatio * 100.0f));
        _autoActiveSkillPhaseRatioList.Add(Mathf.FloorToInt(phase1bulletRatio * 100.0f));
        _autoActiveSkillPhaseRatioList.Add(Mathf.FloorToInt(phase2bulletRatio * 100.0f));
    }

    /// <summary>
    /// Refreshes only the critical ratio from the current level row and leaves every other stat and
    /// the status flag unchanged.
    /// </summary>
    public void UpdateStatusCriticalRatio()
    {
        B1DataNode characterLevelNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(GetTableId(), GetLevel());
        _charCriticalPercent = B1DataNodeHelper.GetCharacterStatusTableCriticalRatio(characterLevelNode);
    }

    /// <summary>
    /// Previews an enchant from a resource exp total and a great-success percent. It simulates
    /// level-ups for a normal outcome and a great-success outcome, then returns the result level,
    /// the leftover exp, the exp needed for the following level, and progress ratios for the
    /// current state, the normal result and the great-success result.
    /// </summary>
    public void CalcNextEnchantInfo(int totalResourceExp, int totalGreateSuccessPercent,
        out bool isAlreadyMaxEnchantLevel, out int nextResultEnchantLevel,
        out int nextResultRemainEnchantExp, out int nextResultNeedEnchantExp,
        out float curRemainEnchantExpProgressRatio,
        out float nextRemainEnchantExpProgressRatio,
        out float greateSuccessNextRemainEnchantExpProgressRatio)
    {
        // Already at max: no further level is possible, and the current bar is reported as full.
        if (GetEnchantLevel() >= GetMaxEnchantLevel())
        {
            isAlreadyMaxEnchantLevel = true;
            nextResultEnchantLevel = 0;
            nextResultRemainEnchantExp = 0;
            nextResultNeedEnchantExp = 0;
            nextRemainEnchantExpProgressRatio = 0f;
            greateSuccessNextRemainEnchantExpProgressRatio = 0f;
            curRemainEnchantExpProgressRatio = 1f;
            return;
        }

        float gradeUpExpRatio = 1.5f;
        B1DataNode evolveTable = B1DataNodeHelper.GetCharacterEvolveTable();
        B1DataNode evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), (GetEnchantLevel() + 1));
        int currentEnchantExp = GetEnchantExp();

        // The returned result follows the great-success path only at 100 percent or more, but any
        // positive percent builds the great-success total with 1.5 times the resource exp for the
        // comparison ratios.
        bool isGreateSuccess = (totalGreateSuccessPercent >= 100);
        int remainEnchantExpTotal = (currentEnchantExp + totalResourceExp);
        int greateSuccessRemainEnchantExpTotal = (totalGreateSuccessPercent > 0) ?
                                                                                     (currentEnchantExp + Mathf.FloorToInt(totalResourceExp * gradeUpExpRatio))
                                                                                     : remainEnchantExpTotal;

        // 이번레벨 경험치 계산 시 쓰일 변수들
        int nextLevelNeedExpTemp = 0;
        int curEnchantLevel = GetEnchantLevel();

        // 일반 인첸트레벨 및 레벨단계별 필요경험치 계산
        while (true)
        {
            // Consumes exp level by level. When the max enchant level is reached, the loop stops
            // before subtracting, so the leftover still includes that last level's need. Example:
            // enchant 3, exp 10, resource 100, needs of 50 then 80: the total of 110 reaches level
            // 4 with 60 left; 60 < 80 stops, giving a ratio of 60 / 80 = 0.75.
            int applyEnchantLevel = (curEnchantLevel + 1);
            evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), applyEnchantLevel);
            int enchantLevelNeedExp = B1DataNodeHelper.GetCharacterEvolveTableEnchantExp(evolveNode);

            nextLevelNeedExpTemp = enchantLevelNeedExp;

            if (remainEnchantExpTotal >= enchantLevelNeedExp)
            {
                ++curEnchantLevel;

                if (curEnchantLevel >= GetMaxEnchantLevel())
                    break;
                else
                    remainEnchantExpTotal -= enchantLevelNeedExp;
            }
            else
            {
                break;
            }
        }

        int greateSuccessNextLevelNeedExpTemp = 0;
        int greateSuccessCurEnchantLevel = GetEnchantLevel();

        // 대성공시 도출 인첸트레벨 및 필요경험치 계산
        // 일반결과와 동일하니 위 계산 출력값에다 대성공경우 1.5곱해주어 한번 더 별도 계산해줌..
        while (true)
        {
            // Runs the same simulation on the great-success total. Continuing the example with a
            // positive percent: 10 + floor(150) = 160 reaches level 4 with 110 left, then 110 >=
            // 80 reaches level 5, the max, and 110 is kept.
            int applyEnchantLevel = (greateSuccessCurEnchantLevel + 1);
            evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), applyEnchantLevel);
            int enchantLevelNeedExp = B1DataNodeHelper.GetCharacterEvolveTableEnchantExp(evolveNode);

            greateSuccessNextLevelNeedExpTemp = enchantLevelNeedExp;

            if (greateSuccessRemainEnchantExpTotal >= enchantLevelNeedExp)
            {
                ++greateSuccessCurEnchantLevel;

                if (greateSuccessCurEnchantLevel >= GetMaxEnchantLevel())
                    break;
                else
                    greateSuccessRemainEnchantExpTotal -= enchantLevelNeedExp;
            }
            else
            {
                break;
            }
        }

        // Great-success result: the outputs come from the second simulation. The normal ratio is
        // measured against the great-success need, or is 0 when the great success gains more
        // levels.
        if (isGreateSuccess)
        {
            nextResultEnchantLevel = greateSuccessCurEnchantLevel;
            nextResultRemainEnchantExp = greateSuccessRemainEnchantExpTotal;
            nextResultNeedEnchantExp = greateSuccessNextLevelNeedExpTemp;
            greateSuccessNextRemainEnchantExpProgressRatio = (float)greateSuccessRemainEnchantExpTotal / greateSuccessNextLevelNeedExpTemp;

            if (greateSuccessCurEnchantLevel > curEnchantLevel)
            {
                nextRemainEnchantExpProgressRatio = 0;
            }
            else
            {
                nextRemainEnchantExpProgressRatio = (float)remainEnchantExpTotal / greateSuccessNextLevelNeedExpTemp;
            }

            {
                // The current-state ratio is set only when the result does not pass the current
                // level; it is then the current enchant exp over the need for the next level, and
                // otherwise 0.
                if (greateSuccessCurEnchantLevel <= GetEnchantLevel())
                {
                    evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), (GetEnchantLevel() + 1)); ;
                    int remainEnchantTotal = B1DataNodeHelper.GetCharacterEvolveTableEnchantExp(evolveNode);

                    curRemainEnchantExpProgressRatio = (float)GetEnchantExp() / remainEnchantTotal;
                }
                else
                {
                    curRemainEnchantExpProgressRatio = 0;
                }
            }
        }
        else
        {
            // Normal result: the great-success preview is shown as full when it would reach a
            // higher level, and otherwise as its leftover over the normal need.
            nextResultEnchantLevel = curEnchantLevel;
            nextResultRemainEnchantExp = remainEnchantExpTotal;
            nextResultNeedEnchantExp = nextLevelNeedExpTemp;
            nextRemainEnchantExpProgressRatio = (float)remainEnchantExpTotal / nextLevelNeedExpTemp;

            if (greateSuccessCurEnchantLevel > curEnchantLevel)
            {
                greateSuccessNextRemainEnchantExpProgressRatio = 1f;
            }
            else
            {
                greateSuccessNextRemainEnchantExpProgressRatio = (float)greateSuccessRemainEnchantExpTotal / nextLevelNeedExpTemp;
            }

            {
                if (curEnchantLevel <= GetEnchantLevel())
                {
                    evolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveTable, GetGrade(), (GetEnchantLevel() + 1)); ;
                    int nextRemainEnchantTotal = B1DataNodeHelper.GetCharacterEvolveTableEnchantExp(evolveNode);

                    curRemainEnchantExpProgressRatio = (float)GetEnchantExp() / nextRemainEnchantTotal;
                }
                else
                {
                    curRemainEnchantExpProgressRatio = 0f;
                }
            }
        }

        isAlreadyMaxEnchantLevel = false;
    }

    /// <summary>
    /// Sums each equipped item's score increase percent; the character part below is always 0, so
    /// the total equals this item sum.
    /// </summary>
    public float GetItemTotalInfinityModeScoreIncPercent()
    {
        float percent = 0f;
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            percent += _equippedItems[i].GetTotalInfinityScoreIncPercent();
        }

        return percent;
    }

    public float GetCharTotalInfinityModeScoreIncPercent()
    {
        float percent = 0f;
        return percent;
    }

    public float GetTotalInfinityModeScoreIncPercent()
    {
        return (GetItemTotalInfinityModeScoreIncPercent() + GetCharTotalInfinityModeScoreIncPercent());
    }

    /// <summary>
    /// True when another equipped instance shares the item's set id. The item itself is excluded by
    /// reference, so it does not need to be equipped.
    /// </summary>
    public bool IsEquippedSetItem(B1ItemData destSetItem)
    {
        for (int i = 0; i < _equippedItems.Count; ++i)
        {
            if (destSetItem != _equippedItems[i] && destSetItem.GetSetOptionTableId() == _equippedItems[i].GetSetOptionTableId())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks a phase index from the ratio list through SelectIndexByProbability. An empty list
    /// (before UpdateStatus) or a result of -1 falls back to phase 0.
    /// </summary>
    public int GetCalculatedAutoActiveSkillPhaseIndex()
    {
        if (_autoActiveSkillPhaseRatioList.Count == 0)
            return 0;

        int phaseIndex = B1GlobalHelper.SelectIndexByProbability(_autoActiveSkillPhaseRatioList);
        if (phaseIndex == -1)
            return 0;

        return phaseIndex;
    }

    public int getAutoActiveSkillPhaseCount()
    {
        return _autoActiveSkillPhaseRatioList.Count;
    }

    /// <summary>
    /// Returns the level of the auto-active skill id that UpdateStatus caches; before the first
    /// UpdateStatus that id is 0.
    /// </summary>
    public int GetActiveSkillLevel()
    {
        return GetSkillLevel(_autoActiveSkillId);
    }
}
