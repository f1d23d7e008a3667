/*
 * Provides read-only accessors over a tree of data tables. Each lookup builds a path string with
 * B1StringHelper.StrBuilder, resolves it with GetNode, and reads attributes through typed getters;
 * numeric link IDs are turned into display text by GetSystemMessage. Most methods come in two
 * forms: ID-based ones repeat the node lookup on every call, and node-based "Table" variants take
 * a node the caller has already fetched. Skill data flows in a chain: the character row's SkillID
 * array gives a skill ID, which gives a SkillLevel row, whose SpecialOptionID array gives values
 * through GetSpecialOptionValue. The item queries scan every child of ItemTable in order and
 * append matches to a list the caller supplies.
 */
using System.Collections.Generic;

using UnityEngine;



public static partial class B1DataNodeHelper
{

    // ---------
    // character
    // ---------
    public static B1DataNode GetCharacterNode(uint ID)
    {
        // Builds a path such as "CharacterTable.Character[@ID=7]" and resolves it with GetNode.
        // Every ID-based character getter below goes through this, so each of them repeats the
        // lookup.
        string keyName = B1StringHelper.StrBuilder.Append("CharacterTable.Character[@ID=").Append(ID).Append("]").ToString();
        return GetNode(keyName);
    }


    public static int GetCharacterIDCount()
    {
        // Counts the direct children of CharacterTable and returns 0 when that node is missing.
        // This equals the number of characters only if every child is a character row.
        string keyName = B1StringHelper.StrBuilder.Append("CharacterTable").ToString();
        B1DataNode node = GetNode(keyName);

        if (node != null)
            return node.GetChildNodeCount();

        return 0;
    }


    public static string GetCharacterName(uint ID)
    {
        // Reads the raw Name attribute from the row. GetCharacterNameStr instead resolves a link
        // ID through GetSystemMessage.
        return GetStringAttribute(GetCharacterNode(ID), "Name");
    }


    public static string GetCharacterWeaponKind(uint ID)
    {
        return GetStringAttribute(GetCharacterNode(ID), "WeaponKind");
    }


    public static string GetCharacterWeaponKindIconName(uint ID)
    {
        return GetStringAttribute(GetCharacterNode(ID), "WeaponKindIconName");
    }


    public static string GetCharacterIconName(uint ID)
    {
        return GetStringAttribute(GetCharacterNode(ID), "IconName");
    }


    public static string GetCharacterIllustrationName(uint ID)
    {
        return GetStringAttribute(GetCharacterNode(ID), "IllustrationName");
    }


    public static uint GetCharacterTableStatusTableID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "StatusTableID");
    }


    public static int GetCharacterTableEnchantResourceItemType(uint ID)
    {
        return GetIntAttribute(GetCharacterNode(ID), "EnchantResourceItemType");
    }


    public static int GetCharacterMaxLevel(uint ID)
    {
        return GetIntAttribute(GetCharacterNode(ID), "MaxLevel");
    }


    public static int GetCharacterMaxGrade(uint ID)
    {
        return GetIntAttribute(GetCharacterNode(ID), "MaxGrade");
    }


    public static uint GetCharacterNameLinkID(uint ID)
    {
        // The attribute key is written NamelinkID, with a lowercase l, and ClasslinkID below is
        // spelled the same way. The skill table uses the key NameLinkID.
        return GetUIntAttribute(GetCharacterNode(ID), "NamelinkID");
    }


    public static string GetCharacterNameStr(uint ID)
    {
        // Text lookup in two steps: the row stores a numeric link ID, and GetSystemMessage turns
        // it into display text. The Desc, Class, ItemEquipClass and WeaponKindName pairs below
        // follow the same pattern.
        return GetSystemMessage(GetCharacterNameLinkID(ID));
    }


    public static uint GetCharacterDescLinkID(uint ID)
    {
        // The description link ID is stored under the plain "Desc" key rather than a key ending in
        // LinkID.
        return GetUIntAttribute(GetCharacterNode(ID), "Desc");
    }


    public static string GetCharacterDescStr(uint ID)
    {
        return GetSystemMessage(GetCharacterDescLinkID(ID));
    }


    public static uint GetCharacterClassLinkID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "ClasslinkID");
    }


    public static string GetCharacterClassStr(uint ID)
    {
        return GetSystemMessage(GetCharacterClassLinkID(ID));
    }


    public static uint GetCharacterItemEquipClassLinkID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "ItemEquipClassLinkID");
    }


    public static string GetCharacterItemEquipClassStr(uint ID)
    {
        return GetSystemMessage(GetCharacterItemEquipClassLinkID(ID));
    }


    public static uint GetCharacterWeaponKindNameLinkID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "WeaponKindNameLinkID");
    }


    public static string GetCharacterWeaponKindNameStr(uint ID)
    {
        return GetSystemMessage(GetCharacterWeaponKindNameLinkID(ID));
    }


    public static uint[] GetCharacterSkillID(uint ID)
    {
        // SkillID is a per-character array whose positions carry meaning: the accessors below read
        // index 0 as the active skill and index 4 as the auto skill.
        return GetUIntArrayAttribute(GetCharacterNode(ID), "SkillID");
    }


    public static uint[] GetCharacterSkillIDViewList(uint ID)
    {
        // SkillIDViewList is returned as a separate array, and no index convention is applied to
        // it here.
        return GetUIntArrayAttribute(GetCharacterNode(ID), "SkillIDViewList");
    }


    // --------
    // active skill
    // --------
    static readonly uint CHARACTER_TABLE_SKILL_ID_ACTIVE = 0;
    /// <summary>
    /// These are positions inside a skill level's SpecialOptionID array: slot 0 holds the attack
    /// option and slot 1 the additional-attack option. The auto-skill phase slots 2 to 7 are
    /// declared further down.
    /// </summary>
    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK = 0;
    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD = 1;


    public static uint GetCharacterActiveSkillID(uint ID)
    {
        uint[] characterSkillIds = GetCharacterSkillID(ID);
        // The array must have more than three entries before slot 0 is read, so an array of one to
        // three IDs yields 0, the same as a missing array. 0 is the "no skill" value that the
        // callers below pass on.
        if (characterSkillIds != null && characterSkillIds.Length > 3)
            return characterSkillIds[CHARACTER_TABLE_SKILL_ID_ACTIVE];
        return 0;
    }


    public static string GetCharacterActiveSkillName(uint ID)
    {
        // Chains four lookups: the character row, SkillID slot 0, the skill's NameLinkID, then
        // GetSystemMessage. When the character has no active skill, skill ID 0 is passed along the
        // chain.
        return GetSystemMessage(GetCharacterSkillNameLinkID(GetCharacterActiveSkillID(ID)));
    }


    public static string GetCharacterActiveSkillIconName(uint ID)
    {
        // Resolves the icon through the skill table, so a missing skill row gives string.Empty
        // from GetCharacterSkillIconName.
        return GetCharacterSkillIconName(GetCharacterActiveSkillID(ID));
    }


    public static ushort GetCharacterActiveSkillAtk(uint ID, ushort skillLevel)
    {
        // skillLevel selects the SkillLevel[@Level=n] child of the active skill.
        // GetCharacterSkillSpecialOptionID yields null for a missing level and for a lone 0 entry,
        // and both cases return 0 here. The option value is narrowed to ushort by an explicit
        // cast.
        uint[] characterSkillSO = GetCharacterSkillSpecialOptionID(GetCharacterActiveSkillID(ID), skillLevel);
        if (characterSkillSO != null && characterSkillSO.Length > 0)
            return (ushort)GetSpecialOptionValue(characterSkillSO[CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK]);
        return 0;
    }


    public static ushort GetCharacterActiveSkillAtkAdd(uint ID, ushort skillLevel)
    {
        uint[] characterSkillSO = GetCharacterSkillSpecialOptionID(GetCharacterActiveSkillID(ID), skillLevel);

        // Reads slot 1, the same slot GetCharacterActiveSkillSO reads, so the two return the same
        // value for the same inputs.
        if (characterSkillSO != null && characterSkillSO.Length > 1)
            return (ushort)GetSpecialOptionValue(characterSkillSO[1]);

        return 0;
    }


    public static ushort GetCharacterActiveSkillSO(uint ID, ushort skillLevel)
    {
        uint[] characterSkillSO = GetCharacterSkillSpecialOptionID(GetCharacterActiveSkillID(ID), skillLevel);
        // The guard compares Length against the slot index itself, so the array needs at least two
        // entries before slot 1 is read.
        if (characterSkillSO != null && characterSkillSO.Length > CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD)
            return (ushort)GetSpecialOptionValue(characterSkillSO[CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD]);
        return 0;
    }


    // Auto Skill
    static readonly uint CHARACTER_TABLE_SKILL_ID_AUTO = 4;


    public static uint GetCharacterAutoActiveSkillID(uint ID)
    {
        uint[] characterSkillIds = GetCharacterSkillID(ID);
        // Slot 4 of the SkillID array holds the auto skill. The guard Length > 4 requires at least
        // five entries; otherwise the method returns 0.
        if (characterSkillIds != null && characterSkillIds.Length > CHARACTER_TABLE_SKILL_ID_AUTO)
            return characterSkillIds[CHARACTER_TABLE_SKILL_ID_AUTO];
        return 0;
    }


    public static ushort GetCharacterAutoActiveSkillAtkPercent(uint ID, int skillLevel)
    {
        // Same lookup as the active-skill attack, but on the auto skill and with an int level. The
        // result is cast to ushort, while the array overload below returns the value as a float.
        uint[] characterSkillSO = GetCharacterSkillSpecialOptionID(GetCharacterAutoActiveSkillID(ID), skillLevel);
        if (characterSkillSO != null && characterSkillSO.Length > 0)
            return (ushort)GetSpecialOptionValue(characterSkillSO[CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK]);
        return 0;
    }


    public static float GetCharacterAutoActiveSkillAtkPercent(uint[] autoActiveSkillSOIDs)
    {
        // Overloads that take an already-fetched SpecialOptionID array let a caller look up the
        // level once and read several slots from it, as the phase accessors below do.
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > 0)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK]);

        return 0.0f;
    }


    public static float GetCharacterAutoActiveSkillAtkAdd(uint ID, int skillLevel)
    {
        uint[] characterSkillSO = GetCharacterSkillSpecialOptionID(GetCharacterAutoActiveSkillID(ID), skillLevel);
        // Returns a float, unlike its ushort active-skill counterpart.
        if (characterSkillSO != null && characterSkillSO.Length > CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD)
            return GetSpecialOptionValue(characterSkillSO[CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD]);
        return 0;
    }


    public static float GetCharacterAutoActiveSkillAtkAdd(uint[] autoActiveSkillSOIDs)
    {
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_ACTIVE_SKILL_ATK_ADD]);

        return 0.0f;
    }


    /// <summary>
    /// Each phase uses two consecutive slots, count then ratio: phase 0 uses 2 and 3, phase 1 uses
    /// 4 and 5, and phase 2 uses 6 and 7.
    /// </summary>
    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_0_BULLET_COUNT = 2;
    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_0_BULLET_RATIO = 3;

    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_1_BULLET_COUNT = 4;
    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_1_BULLET_RATIO = 5;

    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_2_BULLET_COUNT = 6;
    static readonly uint CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_2_BULLET_RATIO = 7;


    // Phase 0
    public static float GetCharacterAutoActiveSkillPhase0BulletCount(uint[] autoActiveSkillSOIDs)
    {
        // Each phase accessor checks Length against its own slot, so a shorter array reports 0 for
        // later phases. An array of six IDs, for example, gives phase 0 and phase 1 values but 0.0
        // for both phase 2 reads.
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_0_BULLET_COUNT)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_0_BULLET_COUNT]);

        return 0.0f;
    }


    public static float GetCharacterAutoActiveSkillPhase0BulletRatio(uint[] autoActiveSkillSOIDs)
    {
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_0_BULLET_RATIO)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_0_BULLET_RATIO]);

        return 0.0f;
    }


    // Phase 1
    public static float GetCharacterAutoActiveSkillPhase1BulletCount(uint[] autoActiveSkillSOIDs)
    {
        // Needs at least five entries in the array; four or fewer give 0.0.
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_1_BULLET_COUNT)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_1_BULLET_COUNT]);

        return 0.0f;
    }


    public static float GetCharacterAutoActiveSkillPhase1BulletRatio(uint[] autoActiveSkillSOIDs)
    {
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_1_BULLET_RATIO)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_1_BULLET_RATIO]);

        return 0.0f;
    }


    // Phase 2
    public static float GetCharacterAutoActiveSkillPhase2BulletCount(uint[] autoActiveSkillSOIDs)
    {
        // Needs at least seven entries in the array; phase 2 is the last pair in the layout.
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_2_BULLET_COUNT)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_2_BULLET_COUNT]);

        return 0.0f;
    }


    public static float GetCharacterAutoActiveSkillPhase2BulletRatio(uint[] autoActiveSkillSOIDs)
    {
        if (autoActiveSkillSOIDs != null && autoActiveSkillSOIDs.Length > CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_2_BULLET_RATIO)
            return GetSpecialOptionValue(autoActiveSkillSOIDs[CHARACTER_TABLE_SKILL_SO_ID_AUTO_SKILL_PHASE_2_BULLET_RATIO]);

        return 0.0f;
    }


    public static uint GetCharacterBuyPriceCash(uint ID)
    {
        // Both prices are read as uint straight from the character row, with no conversion.
        return GetUIntAttribute(GetCharacterNode(ID), "PriceCash");
    }


    public static uint GetCharacterBuyPriceGold(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "PriceGold");
    }


    public static bool GetCharacterBuyCashOnly(B1DataNode characterNode)
    {
        // Takes the character node itself rather than an ID, so the caller supplies a node, for
        // example one from GetCharacterNode.
        return GetBoolAttribute(characterNode, "BuyCashOnly");
    }


    public static int GetCharacterBuyConditionClearAreaIndex(uint ID)
    {
        // The value is stored as uint and converted with a plain int cast, so values above
        // int.MaxValue would come out negative in the default unchecked context.
        return (int)GetUIntAttribute(GetCharacterNode(ID), "BuyConditionClearAreaIndex");
    }


    public static int GetCharacterBuyConditionClearDifficultyIndex(uint ID)
    {
        // The attribute key contains "Stage" (BuyConditionClearStageDifficultyIndex), although the
        // method name does not.
        return (int)GetUIntAttribute(GetCharacterNode(ID), "BuyConditionClearStageDifficultyIndex");
    }


    public static int GetCharacterBuyConditionClearStageIndex(uint ID)
    {
        return (int)GetUIntAttribute(GetCharacterNode(ID), "BuyConditionClearStageIndex");
    }


    public static uint GetCharacterBuyConditionClearStageDescLinkID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "BuyConditionClearStageDescLinkID");
    }


    public static uint GetCharacterBuyConditionPopupDescLinkID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "BuyConditionPopupDescLinkID");
    }


    public static string GetCharacterBuyConditionClearStageDescString(uint ID)
    {
        // Only the clear-stage description has a string helper here; the caller resolves the popup
        // description link ID itself.
        return GetSystemMessage(GetCharacterBuyConditionClearStageDescLinkID(ID));
    }


    public static uint GetCharacterDefaultWeaponItemID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "DefaultWeaponItemID");
    }


    public static uint GetCharacterDefaultArmorItemID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "DefaultArmorItemID");
    }


    ////////////////////
    // 기본 장비 아이템 테이블 교체 작업 
    ////////////////////
    public static uint GetCharacterTutorialWeaponItemID(uint ID)
    {
        // Tutorial equipment is read from its own attributes, separate from the
        // DefaultWeaponItemID and DefaultArmorItemID values above.
        return GetUIntAttribute(GetCharacterNode(ID), "TutorialWeaponItemID");
    }


    public static uint GetCharacterTutorialArmorItemID(uint ID)
    {
        return GetUIntAttribute(GetCharacterNode(ID), "TutorialArmorItemID");
    }
    ////////////////////

    ////////////////////
    // 시작 레벨 구현 
    ////////////////////
    public static int GetCharacterStartLevel(uint ID)
    {
        // StartLevel is 1-based in the status table's convention, where level 1 maps to the first
        // child row.
        return GetIntAttribute(GetCharacterNode(ID), "StartLevel");
    }

    public static int GetCharacterTableLevelUpResourceItemType(uint ID)
    {
        return GetIntAttribute(GetCharacterNode(ID), "LevelUpResourceItemType");
    }
    ////////////////////


    public static B1DataNode GetCharacterStatusTableCharNode(uint ID)
    {
        // Character ID
        string keyName = B1StringHelper.StrBuilder.Append("CharacterStatusTable.CharNode[@ID=").Append(ID).Append("]").ToString();
        // The path is keyed by the ID passed in, and the per-level rows are child nodes of this
        // CharNode.
        return GetNode(keyName);
    }


    public static B1DataNode GetCharacterStatusTableCharLevelNode(uint ID, int level)
    {
        // Returns null when the CharNode is missing, so callers test a single result for both a
        // missing character and an out-of-range level.
        B1DataNode charNode = GetCharacterStatusTableCharNode(ID);
        if (charNode != null)
            return GetCharacterStatusTableCharLevelNode(charNode, level);
        return null;
    }


    public static B1DataNode GetCharacterStatusTableCharLevelNode(B1DataNode charNode, int Level)
    {
        // Levels are 1-based and child indices are 0-based: level 1 reads child 0 and level 10
        // reads child 9. Level 0 or below gives null, as does any level past the child count.
        // charNode must be non-null; the ID overload checks this before calling.
        int ChildNodeIndex = Level - 1;

        // result node하위에 level 데이터가 없으면 null 반환
        // result node하위에 level 데이터가 있으면 ChildNode index에 해당하는 noe return
        if (ChildNodeIndex < 0)
            return null;

        if (ChildNodeIndex < charNode.GetChildNodeCount())
            return charNode.GetNode(ChildNodeIndex);

        return null;
    }


    public static float GetCharacterStatusTableAtk(B1DataNode charLevelNode)
    {
        // Each stat getter returns 0 for a null level node, so an out-of-range level reads as zero
        // stats.
        if (charLevelNode != null)
            return GetFloatAttribute(charLevelNode, "Atk");

        return 0.0f;
    }


    public static float GetCharacterStatusTableCritical(B1DataNode charLevelNode)
    {
        if (charLevelNode != null)
            return GetFloatAttribute(charLevelNode, "Critical");

        return 0.0f;
    }


    public static float GetCharacterStatusTableCriticalRatio(B1DataNode charLevelNode)
    {
        if (charLevelNode != null)
            return GetFloatAttribute(charLevelNode, "CriticalRatio");

        return 0.0f;
    }


    public static float GetCharacterStatusTableArmor(B1DataNode charLevelNode)
    {
        if (charLevelNode != null)
            return GetFloatAttribute(charLevelNode, "Armor");

        return 0.0f;
    }


    public static float GetCharacterStatusTableHP(B1DataNode charLevelNode)
    {
        if (charLevelNode != null)
            return GetFloatAttribute(charLevelNode, "HP");

        return 0.0f;
    }


    public static int GetCharacterStatusTableNeedExp(B1DataNode charLevelNode)
    {
        // NeedExp is the requirement for this one level; NeedExpAccum, read below, is the running
        // total.
        if (charLevelNode != null)
            return GetIntAttribute(charLevelNode, "NeedExp");

        return 0;
    }


    public static int GetCharacterStatusTableNeedExpAccum(uint ID, int level)
    {
        // level 1 to 1 = 0 = nexExpAccum
        // level 2 to 1 = 0 = needExp
        // level 3 to 2 = needExpAccumOfLevel2? = NeedExpAccum

        if (level <= 1)
            return 0;

        // The total experience needed to reach a level is stored on the row of the level before
        // it. For level 3 this reads NeedExpAccum from the level-2 row (child index 1). Levels 1
        // and below return 0 without any lookup.
        B1DataNode node = GetCharacterStatusTableCharLevelNode(ID, level - 1);
        int retExp = GetIntAttribute(node, "NeedExpAccum");
        return retExp;
    }


    public static int GetCharacterStatusTablePrice(uint ID, int Level)
    {
        // Reads EnchantPrice from the level row and returns 0 when that row is missing.
        B1DataNode charLevelNode = GetCharacterStatusTableCharLevelNode(ID, Level);
        if (charLevelNode != null)
            return GetIntAttribute(charLevelNode, "EnchantPrice");
        return 0;
    }


    // Character Skill
    public static B1DataNode GetCharacterSkillNode(uint ID)
    {
        // Skill ID
        string keyName = B1StringHelper.StrBuilder.Append("CharacterSkillTable.Skill[@ID=").Append(ID).Append("]").ToString();
        // The key looks like "CharacterSkillTable.Skill[@ID=1001]", and the level data sits under
        // it as SkillLevel children.
        return GetNode(keyName);
    }


    public static B1DataNode GetCharacterSkillLevelNode(uint ID, int Level)
    {
        // Finds a level by its Level attribute, not by position: ID 1001 and Level 3 build
        // "CharacterSkillTable.Skill[@ID=1001].SkillLevel[@Level=3]".
        // GetCharacterSkillTableLevelNode, by contrast, indexes children by position.
        string keyName = B1StringHelper.StrBuilder.Append("CharacterSkillTable.Skill[@ID=")
            .Append(ID)
            .Append("].SkillLevel[@Level=")
            .Append(Level)
            .Append("]")
            .ToString();
        return GetNode(keyName);
    }


    public static B1DataNode GetCharacterSkillTableLevelNode(B1DataNode skillDataNode, int level)
    {
        // Uses level directly as the child index, so level 0 is the first child. With five
        // children, levels 0 to 4 resolve and level 5 gives null. skillDataNode must be non-null.
        if (level < skillDataNode.GetChildNodeCount())
            return skillDataNode.GetNode(level);

        return null;
    }


    public static uint GetCharacterSkillNameLinkID(uint ID)
    {
        B1DataNode node = GetCharacterSkillNode(ID);
        // A missing skill row returns link ID 0. This also covers skill ID 0 from an empty
        // character slot whenever the table has no row with that ID.
        if (node != null)
            return GetUIntAttribute(node, "NameLinkID");

        return 0;
    }


    public static uint GetCharacterSkillTableNameLinkID(B1DataNode skillDataNode)
    {
        return GetUIntAttribute(skillDataNode, "NameLinkID");
    }


    public static string GetCharacterSkillName(uint ID)
    {
        return GetSystemMessage(GetCharacterSkillNameLinkID(ID));
    }


    public static uint GetCharacterSkillTableTypeLinkID(B1DataNode skillDataNode)
    {
        return GetUIntAttribute(skillDataNode, "TypeLinkID");
    }


    public static string GetCharacterSkillType(uint ID)
    {
        // Unlike the name helper, this does no null check: the skill node goes straight to
        // GetCharacterSkillTableTypeLinkID.
        return GetSystemMessage(GetCharacterSkillTableTypeLinkID(GetCharacterSkillNode(ID)));
    }


    public static string GetCharacterSkillIconName(uint ID)
    {
        B1DataNode node = GetCharacterSkillNode(ID);
        // Returns string.Empty for a missing skill, so callers always get a non-null string from
        // this path.
        if (node != null)
            return GetStringAttribute(node, "IconName");

        return string.Empty;
    }


    public static string GetCharacterSkillTableIconName(B1DataNode skillDataNode)
    {
        return GetStringAttribute(skillDataNode, "IconName");
    }


    public static uint GetCharacterSkillDesc(uint ID)
    {
        B1DataNode node = GetCharacterSkillNode(ID);
        // Returns the description link ID, not text. GetCharacterSkillDescStr below resolves it,
        // and a missing skill gives ID 0.
        if (node != null)
            return GetUIntAttribute(node, "Desc");

        return 0;
    }


    public static uint GetCharacterSkillTableDesc(B1DataNode skillDataNode)
    {
        return GetUIntAttribute(skillDataNode, "Desc");
    }


    public static string GetCharacterSkillDescStr(uint ID)
    {
        return GetSystemMessage(GetCharacterSkillDesc(ID));
    }


    public static int GetCharacterSkillLevelUpGold(uint ID, int Level)
    {
        // Finds the level by its Level attribute and returns 0 when that level is absent.
        B1DataNode node = GetCharacterSkillLevelNode(ID, Level);
        if (node != null)
            return GetIntAttribute(node, "Gold");

        return 0;
    }


    public static int GetCharacterSkillTableLevelUpGold(B1DataNode skillLevelDataNode)
    {
        // The node-based price getters (Gold, Cash, PriceItemCount, PriceItemTableId) expect a
        // SkillLevel node the caller has already fetched, for example from
        // GetCharacterSkillTableLevelNode.
        return GetIntAttribute(skillLevelDataNode, "Gold");
    }


    public static int GetCharacterSkillTableLevelUpCash(B1DataNode skillLevelDataNode)
    {
        return GetIntAttribute(skillLevelDataNode, "Cash");
    }


    public static int GetCharacterSkillTableLevelUpPriceItemCount(B1DataNode skillLevelDataNode)
    {
        return GetIntAttribute(skillLevelDataNode, "PriceItemCount");
    }


    public static uint GetCharacterSkillTableLevelUpPriceItemTableId(B1DataNode skillLevelDataNode)
    {
        return GetUIntAttribute(skillLevelDataNode, "PriceItemTableId");
    }


    public static uint[] GetCharacterSkillSpecialOptionID(uint ID, int Level)
    {
        B1DataNode node = GetCharacterSkillLevelNode(ID, Level);
        if (node != null)
        {
            // A SpecialOptionID array holding a single 0 means "no options" and becomes null, so
            // callers only test for null or short arrays. For example, [0] becomes null while [0,
            // 12] is returned unchanged.
            uint[] result = GetUIntArrayAttribute(node, "SpecialOptionID");

            if (result != null && result.Length == 1 && result[0] == 0)
                return null;

            return result;
        }

        return null;
    }


    public static uint[] GetCharacterSkillTableSpecialOptionID(B1DataNode skillLevelDataNode)
    {
        // Applies the same single-zero rule to a level node the caller already holds.
        uint[] result = GetUIntArrayAttribute(skillLevelDataNode, "SpecialOptionID");

        if (result != null && result.Length == 1 && result[0] == 0)
            return null;

        return result;
    }


    public static int GetCharacterSkillMaxLevel(uint ID)
    {
        B1DataNode skillNode = GetCharacterSkillNode(ID);
        if (skillNode != null)
        {
            // Takes the Level attribute of the last SkillLevel child in the order GetNodes returns
            // them. This is the highest level only when the rows are listed in ascending order.
            List<B1DataNode> levelNodes = GetNodes(skillNode, "SkillLevel");
            if (levelNodes != null)
            {
                B1DataNode result = levelNodes[levelNodes.Count - 1];
                return GetIntAttribute(result, "Level");
            }
        }

        return 0;
    }


    public static int GetCharacterSkillTableMaxLevel(B1DataNode skillDataNode)
    {
        // Counts children rather than reading Level attributes: six level rows give 5, the top
        // index GetCharacterSkillTableLevelNode accepts, and no rows give 0 via Mathf.Max. This
        // can differ from GetCharacterSkillMaxLevel when the Level values do not run from 0 to
        // n-1.
        return Mathf.Max(0, skillDataNode.GetChildNodeCount() - 1);
    }


    public static int GetCharacterSkillRequireCharLevel(uint ID, int Level)
    {
        // Looks the level up by its Level attribute and returns 0 when that level is absent.
        B1DataNode node = GetCharacterSkillLevelNode(ID, Level);
        if (node != null)
            return GetIntAttribute(node, "RequireCharLevel");

        return 0;
    }


    public static int GetCharacterSkillRequireCharLevel(B1DataNode skillLevelDataNode)
    {
        return GetIntAttribute(skillLevelDataNode, "RequireCharLevel");
    }


    // Evolve
    public static B1DataNode GetCharacterEvolveTable()
    {
        // Returns the whole evolve table. Passing it to the search below avoids resolving the path
        // again for each query.
        return GetNode("CharacterEvolveTable");
    }


    public static B1DataNode GetCharacterEvolveTableEvolveNode(B1DataNode characterEvolveTableNode, int toGrade, int toEnchantLevel)
    {
        if (characterEvolveTableNode != null)
        {
            // Scans every evolve row in order and returns the first row whose Grade and
            // EnchantLevel both match. It returns null if no row matches or the table is null.
            // EnchantLevel is read only after the grade matches.
            for (int i = 0; i < characterEvolveTableNode.GetChildNodeCount(); ++i)
            {
                B1DataNode node = characterEvolveTableNode.GetNode(i);

                int retGrade = GetCharacterEvolveTableGrade(node);
                if (retGrade == toGrade)
                {
                    int retEnchantLevel = GetCharacterEvolveTableEnchantLevel(node);
                    if (retEnchantLevel == toEnchantLevel)
                        return node;
                }
            }
        }

        return null;
    }


    public static int GetCharacterEvolveTableGrade(B1DataNode evolveNode)
    {
        return GetIntAttribute(evolveNode, "Grade");
    }


    public static int GetCharacterEvolveTableEnchantLevel(B1DataNode evolveNode)
    {
        return GetIntAttribute(evolveNode, "EnchantLevel");
    }


    public static int GetCharacterEvolveTablePowerUpPercent(B1DataNode evolveNode)
    {
        // This is the only evolve getter that checks for null; it returns 0 for a missing row,
        // while the others pass the node straight to GetIntAttribute.
        if (evolveNode != null)
            return GetIntAttribute(evolveNode, "PowerUpPercent");

        return 0;
    }


    public static int GetCharacterEvolveTableEnchantExp(B1DataNode evolveNode)
    {
        return GetIntAttribute(evolveNode, "EnchantExp");
    }


    public static int GetCharacterEvolveTableEnchantPrice(B1DataNode evolveNode, int index)
    {
        // index is 0-based and maps to the 1-based attribute names: index 0 reads
        // Grade1ResourceEnchantPrice and index 5 reads Grade6ResourceEnchantPrice. Any other index
        // returns 0.
        switch (index)
        {
            case 0: return GetIntAttribute(evolveNode, "Grade1ResourceEnchantPrice");
            case 1: return GetIntAttribute(evolveNode, "Grade2ResourceEnchantPrice");
            case 2: return GetIntAttribute(evolveNode, "Grade3ResourceEnchantPrice");
            case 3: return GetIntAttribute(evolveNode, "Grade4ResourceEnchantPrice");
            case 4: return GetIntAttribute(evolveNode, "Grade5ResourceEnchantPrice");
            case 5: return GetIntAttribute(evolveNode, "Grade6ResourceEnchantPrice");
        }
        return 0;
    }


    public static int GetCharacterEvolveTableEvolvePrice(B1DataNode evolveNode)
    {
        return GetIntAttribute(evolveNode, "EvolvePrice");
    }


    public static uint GetCharacterEvolveTableResourceItemTableID(B1DataNode evolveNode, int index)
    {
        uint tableID = 0;

        // There are three resource slots: indices 0 to 2 map to ResourceItem1TableID through
        // ResourceItem3TableID. Any other index leaves tableID at 0.
        switch (index)
        {
            case 0:
                tableID = GetUIntAttribute(evolveNode, "ResourceItem1TableID");
                break;

            case 1:
                tableID = GetUIntAttribute(evolveNode, "ResourceItem2TableID");
                break;

            case 2:
                tableID = GetUIntAttribute(evolveNode, "ResourceItem3TableID");
                break;
        }

        return tableID;
    }


    public static int GetCharacterEvolveTableResourceItemSlotCount(B1DataNode evolveNode)
    {
        // Fixed at 3 to match the three slots the resource accessors handle; evolveNode is not
        // read.
        int ret = 3;

        return ret;
    }


    public static int GetCharacterEvolveTableResourceItemStackCount(B1DataNode evolveNode, int index)
    {
        int retStackCount = 0;

        // Same 0 to 2 slot mapping as the table ID; an out-of-range index gives a stack count of
        // 0.
        switch (index)
        {
            case 0:
                retStackCount = GetIntAttribute(evolveNode, "ResourceItem1StackCount");
                break;

            case 1:
                retStackCount = GetIntAttribute(evolveNode, "ResourceItem2StackCount");
                break;

            case 2:
                retStackCount = GetIntAttribute(evolveNode, "ResourceItem3StackCount");
                break;
        }

        return retStackCount;
    }


    public static uint GetCharacterEvolveTableResourceItemDescLinkID(B1DataNode evolveNode, int index)
    {
        // Same slot mapping again; any other index returns link ID 0.
        switch (index)
        {
            case 0:
                return GetUIntAttribute(evolveNode, "ResourceItem1DescLinkID");

            case 1:
                return GetUIntAttribute(evolveNode, "ResourceItem2DescLinkID");

            case 2:
                return GetUIntAttribute(evolveNode, "ResourceItem3DescLinkID");
        }

        return 0;
    }


    // ---------
    // Item Table
    // ---------
    public static B1DataNode GetItemNode(uint ID)
    {
        // Builds a key such as "ItemTable.Item[@ID=42]". The filtering helpers below read rows by
        // position from the ItemTable node instead.
        string keyName = B1StringHelper.StrBuilder.Append("ItemTable.Item[@ID=").Append(ID).Append("]").ToString();
        return GetNode(keyName);
    }


    // item table max level list
    public static int[] GetItemTableMaxLevelList(B1DataNode itemDataNode)
    {
        // Returns the array exactly as GetIntArrayAttribute gives it, with no check or copy here.
        int[] MaxLevelList = GetIntArrayAttribute(itemDataNode, "MaxLevelList");
        return MaxLevelList;
    }


    // item table item power 1
    public static int GetItemTableItemPower1(B1DataNode itemDataNode)
    {
        int retValue = GetIntAttribute(itemDataNode, "Power1");
        return retValue;
    }


    // item table item power 2
    public static int GetItemTableItemPower2(B1DataNode itemDataNode)
    {
        int retValue = GetIntAttribute(itemDataNode, "Power2");
        return retValue;
    }


    public static uint GetItemTableItemPowerDescLinkId(B1DataNode itemDataNode)
    {
        uint retValue = GetUIntAttribute(itemDataNode, "PowerDescLinkID");
        return retValue;
    }


    // item table item quality start percent
    public static int GetItemTableQualityStartPercent(B1DataNode itemDataNode)
    {
        int retValue = GetIntAttribute(itemDataNode, "QualityStartPercent");
        return retValue;
    }


    // item table level up resource item type list
    public static int[] GetItemTableIdLevelUpResourceItemTypeList(B1DataNode itemDataNode)
    {
        // The attribute key is "LevelUpResourceTypeList", without the "Item" that appears in the
        // method name; the kind list below follows the same spelling.
        int[] LevelUpResourceItemTypeList = GetIntArrayAttribute(itemDataNode, "LevelUpResourceTypeList");
        return LevelUpResourceItemTypeList;
    }


    // item table level up resource item kind list
    public static int[] GetItemTableIdLevelUpResourceItemKindList(B1DataNode itemDataNode)
    {
        int[] LevelUpResourceItemKindList = GetIntArrayAttribute(itemDataNode, "LevelUpResourceKindList");
        return LevelUpResourceItemKindList;
    }


    public static void GetItemDataNodes(List<B1DataNode> outDataNodes, uint itemType, uint itemGrade, uint itemEnchantResourceType)
    {
        // Scans every item row in table order and appends matches to outDataNodes without clearing
        // it, so repeated calls accumulate. Type, Grade and EnchantResourceType are read as ushort
        // and widened to uint for comparison. Each is read only after the previous filter passes.
        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i = 0; i < itemTableNode.GetChildNodeCount(); ++i)
        {
            B1DataNode node = itemTableNode.GetNode(i);

            uint Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                uint Grade = GetUShortAttribute(node, "Grade");
                if (Grade == itemGrade)
                {
                    uint EnchantResourceType = GetUShortAttribute(node, "EnchantResourceType");
                    if (EnchantResourceType == itemEnchantResourceType)
                        outDataNodes.Add(node);
                }
            }
        }
    }


    ////////////////////
    // ItemTable Type을 Type, Grade 로 찾는다.
    // 테이블 버젼용
    ///////////////////
    public static void GetItemDataNodes(List<B1DataNode> outDataNodes, uint itemType, uint itemGrade)
    {
        // Same scan without the enchant-resource filter, and it also appends to the list rather
        // than clearing it.
        B1DataNode itemiTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i = 0; i < itemiTableNode.GetChildNodeCount(); i++)
        {
            B1DataNode node = itemiTableNode.GetNode(i);

            uint Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                uint Grade = GetUShortAttribute(node, "Grade");
                if (Grade == itemGrade)
                {
                    outDataNodes.Add(node);
                }
            }
        }
    }


    ////////////////////
    // ItemTable Type을 Type, Grade 로 찾는다.(장착중인 아이템만)
    ///////////////////
    public static void GetItemDataNodesEquipmentOnly(List<B1DataNode> outDataNodes, int equipSlotIndex, uint equipCharacterTableId, int itemGrade)
    {
        // The filters run in order: EquipEnable, then EquipCharacterID equal to the given
        // character or 0 (0 lets any character qualify), then slot index, then grade. For example,
        // with equipSlotIndex 1 and character 3, a row with EquipCharacterID 0, EquipSlotIndex 1
        // and a matching grade is added.
        B1DataNode itemiTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i = 0; i < itemiTableNode.GetChildNodeCount(); i++)
        {
            B1DataNode node = itemiTableNode.GetNode(i);

            // ["장착 가능"] == true
            bool equippable = GetBoolAttribute(node, "EquipEnable");
            if (equippable)
            {
                // 무기, 방어구 분리
                uint itemEquipCharacterID = GetUIntAttribute(node, "EquipCharacterID");
                if ((itemEquipCharacterID == equipCharacterTableId) || (itemEquipCharacterID == 0))
                {
                    int equipItemSlotIndex = GetUShortAttribute(node, "EquipSlotIndex");    // 무기 또는 갑옷 구분: 0, 1
                    if (equipSlotIndex == equipItemSlotIndex)
                    {
                        int grade = GetUShortAttribute(node, "Grade");  // 모든 종류, 현재 등급과 같은 데이터 검색
                        if (grade == itemGrade)
                            outDataNodes.Add(node);
                    }
                }
            }
        }
    }


    public static void GetItemDataNodesByKinds(List<B1DataNode> outDataNodes, int itemType, int itemGrade, int selectedItemKind)
    {
        // Type, Grade and Kind must all match; ushort values are widened to int for the
        // comparison.
        B1DataNode itemiTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i = 0; i < itemiTableNode.GetChildNodeCount(); i++)
        {
            B1DataNode node = itemiTableNode.GetNode(i);

            int Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                int Grade = GetUShortAttribute(node, "Grade");
                if (Grade == itemGrade)
                {
                    int kind = GetUShortAttribute(node, "Kind");

                    if (kind == selectedItemKind)
                        outDataNodes.Add(node);
                }
            }
        }
    }

    public static void GetItemDataNodesByKindsCharUseOnly(List<B1DataNode> outDataNodes, int itemType, int itemGrade, int selectedItemKind, List<uint> useCharTableIds)
    {
        B1DataNode itemiTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i = 0; i < itemiTableNode.GetChildNodeCount(); i++)
        {
            B1DataNode node = itemiTableNode.GetNode(i);

            int Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                int Grade = GetUShortAttribute(node, "Grade");
                if (Grade == itemGrade)
                {
                    int kind = GetUShortAttribute(node, "Kind");

                    if (kind == selectedItemKind)
                    {
                        uint equipCharacterID = GetUIntAttribute(node, "EquipCharacterID");
                        // A null useCharTableIds skips the character filter entirely. Otherwise a
                        // row passes when EquipCharacterID is 0 or appears in the list: the list
                        // {2, 5} accepts rows for characters 0, 2 and 5 but not 3.
                        if (useCharTableIds == null || equipCharacterID == 0 || useCharTableIds.Contains(equipCharacterID))
                            outDataNodes.Add(node);
                    }
                }
            }
        }
    }


    public static void GetItemTableIdList(List<uint> outDataNodes, ushort itemType, ushort itemKind)
    {
        // Unlike the other scans, this overload clears the output list first, so the list holds
        // only this call's IDs.
        outDataNodes.Clear();

        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());

        for (int i = 0; i < itemTableNode.GetChildNodeCount(); ++i)
        {
            B1DataNode node = itemTableNode.GetNode(i);

            ushort Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                ushort Kind = GetUShortAttribute(node, "Kind");
                if (Kind == itemKind)
                {
                    // The ID comes from the row's ID attribute, not from its child position.
                    uint ID = GetUIntAttribute(node, "ID");
                    outDataNodes.Add(ID);
                }
            }
        }
    }


    public static void GetItemTableIdList(int itemType, int itemKind, int startGrade, int endGrade, List<uint> itemTableIdList)
    {
        // Appends without clearing. The grade range is inclusive at both ends: startGrade 2 and
        // endGrade 4 keep grades 2, 3 and 4.
        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());

        for (int i = 0; i < itemTableNode.GetChildNodeCount(); ++i)
        {
            B1DataNode node = itemTableNode.GetNode(i);

            ushort Type = GetUShortAttribute(node, "Type");
            // The ushort Type is widened to int before comparing, so a negative itemType never
            // matches any row.
            if (Type != itemType)
                continue;

            ushort Kind = GetUShortAttribute(node, "Kind");
            if (Kind != itemKind)
                continue;

            int Grade = GetUShortAttribute(node, "Grade");
            if ((Grade < startGrade) || (Grade > endGrade))
                continue;

            uint ID = GetUIntAttribute(node, "ID");
            itemTableIdList.Add(ID);
        }
    }

    /// <returns>첫번째 발견된 데이터</returns>
    public static B1DataNode GetItemDataNodeFirstFound(uint itemType, uint itemGrade, uint itemEnchantResourceType)
    {
        // Uses the same filters as the three-filter GetItemDataNodes, but stops at the first match
        // in table order and returns null when nothing matches.
        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int ItemChildIndex = 0; ItemChildIndex < itemTableNode.GetChildNodeCount(); ++ItemChildIndex)
        {
            B1DataNode node = itemTableNode.GetNode(ItemChildIndex);

            uint Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                uint Grade = GetUShortAttribute(node, "Grade");
                if (Grade == itemGrade)
                {
                    uint EnchantResourceType = GetUShortAttribute(node, "EnchantResourceType");
                    if (EnchantResourceType == itemEnchantResourceType)
                    {
                        return node;
                    }
                }
            }
        }

        return null;
    }


    public static bool GetItemTableItemKind(int itemType, uint equipCharacterTableId, out int itemKind)
    {
        // itemKind is set to 0 first so it has a defined value when false is returned. On success
        // it holds the Kind of the first row of that type usable by the character, meaning
        // EquipCharacterID is 0 or equal to the given ID.
        itemKind = 0;

        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i = 0; i < itemTableNode.GetChildNodeCount(); i++)
        {
            B1DataNode node = itemTableNode.GetNode(i);

            int Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                uint EquipCharacterID = GetUIntAttribute(node, "EquipCharacterID");
                if ((EquipCharacterID == 0) || (EquipCharacterID == equipCharacterTableId))
                {
                    itemKind = GetUShortAttribute(node, "Kind");
                    return true;
                }
            }
        }

        return false;
    }


    public static void GetItemTableItemKindList(int itemType, uint equipCharacterTableId, List<KeyValuePair<int, int>> itemTypeAndKindList)
    {
        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());

        // itemTableNode's child nodes are ItemTable.Item.
        for (int i = 0; i < itemTableNode.GetChildNodeCount(); i++)
        {
            B1DataNode node = itemTableNode.GetNode(i);

            // Check Item.Type
            int Type = GetUShortAttribute(node, "Type");
            if (Type == itemType)
            {
                // Find EquipCharacterID
                uint EquipCharacterID = GetUIntAttribute(node, "EquipCharacterID");

                // Include All Character, OR  Current Selected Character
                if ((EquipCharacterID == 0) || (EquipCharacterID == equipCharacterTableId))
                {
                    // Add New Kind: Check if New-Kind exists.
                    int Kind = GetUShortAttribute(node, "Kind");

                    // Checks against everything already in the list, including entries from
                    // earlier calls, so each (type, kind) pair appears once; itemType is always
                    // the key. The inner loop makes the cost grow with the list size times the row
                    // count.
                    bool bFound = false;
                    for (int j = 0; j < itemTypeAndKindList.Count; ++j)
                    {
                        if (itemTypeAndKindList[j].Key == itemType)
                        {
                            if (itemTypeAndKindList[j].Value == Kind)
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }
                    if (bFound == false)
                    {
                        itemTypeAndKindList.Add(new KeyValuePair<int, int>(itemType, Kind));
                    }
                }
            }
        }
    }
}
