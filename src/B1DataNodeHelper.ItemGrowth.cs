/*
 * Reads item growth data from the shared B1DataNode tree using the class's GetNode and its typed
 * attribute getters. The data covers base item rows, enchant levels, evolve, compose and extract
 * rows, enchant ratios, enchant experience, special options and item options. Most methods take
 * either an item table ID, which they resolve through GetItemNode, or a row node the caller
 * already fetched. Passing the node lets a caller look up a row once and hand it to several
 * readers. Rows are found in one of three ways: by a path with an ID filter built in
 * B1StringHelper.StrBuilder, by a child position worked out from a level or grade, or by a linear
 * scan that compares attributes. Numbered slot attributes are picked from a zero-based index by
 * switch statements, and an index outside the range gives 0 or null.
 */
using UnityEngine;
using System.Collections.Generic;

public static partial class B1DataNodeHelper
{
    /// <summary>
    /// Collects the distinct Kind values of the ItemTable rows whose Type equals itemType, as
    /// (type, kind) pairs in row order. The results reach the caller only through the list, and the
    /// method returns false on every path.
    /// </summary>
    public static bool GetItemTableItemKind(int itemType, List<KeyValuePair<int, int>> itemTypeAndKindList)
    {
        // Cleared first so that earlier contents never mix with this query's results; a caller can
        // reuse one list across calls.
        itemTypeAndKindList.Clear();

        // Takes the whole ItemTable node and walks its children by position, because this query
        // filters on Type rather than looking up one row by ID.
        B1DataNode itemTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemTable").ToString());
        for (int i_dataIndex = 0; i_dataIndex < itemTableNode.GetChildNodeCount(); i_dataIndex++)
        {
            B1DataNode itemDataNode = itemTableNode.GetNode(i_dataIndex);

            // Type and Kind are stored as unsigned shorts and widened to int, so they compare
            // directly with itemType and the pair values.
            int type = GetUShortAttribute(itemDataNode, "Type");
            if (type != itemType) continue;

            // Kind is only read for rows that passed the Type filter.
            int kind = GetUShortAttribute(itemDataNode, "Kind");
            bool is_dobule = false;
            // Searches the pairs gathered so far. Every stored key already equals itemType, so
            // comparing only the Value is enough to find a repeated kind. Example: matching rows
            // with kinds 3, 5, 3 yield (t,3) then (t,5), and the second 3 is skipped.
            for (int i = 0; i < itemTypeAndKindList.Count; ++i)
            {
                if (itemTypeAndKindList[i].Value == kind)
                {
                    is_dobule = true;
                    break;
                }
            }

            // The first row with a given kind wins, so the list order follows the table order.
            if (!is_dobule)
            {
                itemTypeAndKindList.Add(new KeyValuePair<int, int>(type, kind));
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike most getters here, this one takes a row node instead of an ID, which suits code that
    /// is already walking ItemTable children.
    /// </summary>
    public static uint GetItemTableKindNameLinkID(B1DataNode itemNode)
    {
        uint nameLinkID = B1DataNodeHelper.GetUIntAttribute(itemNode, "KindNameLinkID");
        return nameLinkID;
    }

    /// <summary>
    /// Two-step lookup: the item ID gives the NamelinkID attribute through GetItemNameLinkID, and
    /// GetSystemMessage turns that link ID into display text.
    /// </summary>
    public static string GetItemName(uint ID)
    {
        return GetSystemMessage(GetItemNameLinkID(ID));
    }

    public static string GetItemPrefabName(uint ID)
    {
        // Returns the raw Prefab string from the item row; loading the asset is left to the
        // caller.
        return GetStringAttribute(GetItemNode(ID), "Prefab");
    }



    // 아이템 타입
    public static ushort GetItemType(uint ID)
    {
        // The item row is found by ID through GetItemNode on each call, so reading several fields
        // repeats the lookup.
        return GetUShortAttribute(GetItemNode(ID), "Type");
    }

    // 아이템 종류
    public static ushort GetItemKind(uint ID)
    {
        return GetUShortAttribute(GetItemNode(ID), "Kind");
    }

    // 아이콘 이름
    public static string GetItemIconName(uint ID)
    {
        return GetStringAttribute(GetItemNode(ID), "IconName");
    }

    // 아이템 등급
    public static ushort GetItemGrade(uint ID)
    {
        return GetUShortAttribute(GetItemNode(ID), "Grade");
    }

    /// <summary>
    /// Node-based counterpart of GetItemGrade. It widens the unsigned short to int for callers
    /// iterating rows.
    /// </summary>
    public static int GetItemTableGrade(B1DataNode itemDataNode)
    {
        return GetUShortAttribute(itemDataNode, "Grade");
    }

    // 아이템 등급에 따른 BG
    public static ushort GetItemGradeBG(uint ID)
    {
        // Reads the same Grade attribute as GetItemGrade and returns the raw value.
        return GetUShortAttribute(GetItemNode(ID), "Grade");
    }

    // 아이템 스택 가능 여부
    public static bool GetItemStackEnable(uint ID)
    {
        return GetBoolAttribute(GetItemNode(ID), "StackEnable");
    }


    // 아이템 희귀도
    public static int GetItemTableRarity(B1DataNode itemDataNode)
    {
        // Rarity is read as an int from a row node the caller holds.
        return GetIntAttribute(itemDataNode, "Rarity");
    }

    // 아이템 희귀도 선택 가능 여부
    public static bool GetItemRarityEnable(uint ID)
    {
        return GetBoolAttribute(GetItemNode(ID), "RarityEnable");
    }

    // 아이템 희귀도 최대값
    public static ushort GetItemRarityMax(uint ID)
    {
        // Unsigned short maximum, read from the item row.
        return GetUShortAttribute(GetItemNode(ID), "RarityMax");
    }


    // 합성 결과 아이템 ID
    public static uint GetItemComposeResultItemTableID(uint ID)
    {
        // The result is another item table ID, which can be passed back into the ID-based getters
        // here.
        return GetUIntAttribute(GetItemNode(ID), "ComposeResultItemTableID");
    }

    // 아이템 부여 링크 ID
    public static uint GetItemEnchantLinkID(uint ID)
    {
        return GetUIntAttribute(GetItemNode(ID), "EnchantID");
    }



    // 아이템 옵션 ID[]
    public static uint[] GetItemOptionIDList(uint ID)
    {
        // OptionIDList is read as an unsigned integer array attribute.
        var result = GetUIntArrayAttribute(GetItemNode(ID), "OptionIDList");
        // An array holding exactly one 0 is treated as no options and turned into null, so callers
        // only need a null check. Arrays such as [0, 5] or [7] are returned unchanged.
        if (result != null && result.Length == 1 && result[0] == 0)
        {
            return null;
        }
        return result;
    }

    // 옵션 선택 가능 여부
    public static bool GetItemOptionEnable(uint ID)
    {
        return GetBoolAttribute(GetItemNode(ID), "OptionEnable");
    }

    // 아이템 옵션 최대 개수
    public static int GetItemOptionCount(uint ID)
    {
        // Int count from the item row; it is read independently of OptionIDList's length.
        return GetIntAttribute(GetItemNode(ID), "OptionCount");
    }



    // 전용 하위 무기 이름
    public static string GetItemSubWeaponName(uint ID)
    {
        return GetStringAttribute(GetItemNode(ID), "SubWeaponName");
    }



    public static float GetWeaponSPWeight(uint ID)
    {
        return 0f;
    }



    // 아이템 설명
    public static uint GetItemDescLinkID(uint ID)
    {
        // Returns a link ID, not text; pass it to GetSystemMessage the way GetItemName does for
        // names.
        return GetUIntAttribute(GetItemNode(ID), "DescLinkID");
    }



    // 아이템 이름 링크 ID
    public static uint GetItemNameLinkID(uint ID)
    {
        // The attribute key is "NamelinkID" exactly as written, and GetItemName goes through this
        // lookup.
        return GetUIntAttribute(GetItemNode(ID), "NamelinkID");
    }



    // 아이템 장착 여부
    public static bool GetItemEquipEnable(uint ID)
    {
        return GetBoolAttribute(GetItemNode(ID), "EquipEnable");
    }

    // 장착 가능한 캐릭터 아이디
    public static uint GetItemEquipCharacterID(uint ID)
    {
        // ID-based read of the equip character; the node overload below reads the same attribute.
        return GetUIntAttribute(GetItemNode(ID), "EquipCharacterID");
    }

    /// <summary>
    /// Node variant for callers already iterating item rows.
    /// </summary>
    public static uint GetItemTableEquipCharacterID(B1DataNode itemDataNode)
    {
        return GetUIntAttribute(itemDataNode, "EquipCharacterID");
    }

    //장착 가능한 슬롯
    public static uint GetItemEquipSlotIndex(uint ID)
    {
        // Slot index read as an unsigned integer from the item row.
        return GetUIntAttribute(GetItemNode(ID), "EquipSlotIndex");
    }



    /// <summary>
    /// Enchant limits and the resource type are plain per-item attributes; per-level values live in
    /// ItemEnchantTable.
    /// </summary>
    public static ushort GetItemEnchantLevelMax(uint ID)
    {
        return GetUShortAttribute(GetItemNode(ID), "EnchantLevelMax");
    }
    public static ushort GetItemEnchantResourceType(uint ID)
    {
        return GetUShortAttribute(GetItemNode(ID), "EnchantResourceType");
    }
    public static bool GetItemEnchantEnable(uint ID)
    {
        return GetBoolAttribute(GetItemNode(ID), "EnchantEnable");
    }

    /// <summary>
    /// SellPrice and SellPricePerEnchant are read separately, and any combination of the two is
    /// computed by the caller.
    /// </summary>
    public static uint GetItemSellPrice(uint ID)
    {
        return GetUIntAttribute(GetItemNode(ID), "SellPrice");
    }
    public static uint GetItemSellPricePerEnchant(uint ID)
    {
        return GetUIntAttribute(GetItemNode(ID), "SellPricePerEnchant");
    }


    /// <summary>
    /// Selects the EnchantNode whose ID attribute equals the given ID through a filtered path
    /// string; its children are the per-level rows.
    /// </summary>
    public static B1DataNode GetItemEnchantTableEnchantNode(uint ID)
    {
        return GetNode(B1StringHelper.StrBuilder.Append("ItemEnchantTable.EnchantNode[@ID=").Append(ID).Append("]").ToString());
    }

    /// <summary>
    /// Level is 1-based: level 1 gives child 0 and level 5 gives child 4. A level of 0 or below
    /// returns null before any lookup. A missing enchant node, or a level past the child count,
    /// also returns null.
    /// </summary>
    public static B1DataNode GetItemEnchantTableIndexNode(uint ID, int level)
    {
        int index = level - 1;
        if (index < 0)
        {
            return null;
        }

        B1DataNode enchantNode = GetItemEnchantTableEnchantNode(ID);
        if (enchantNode != null && index < enchantNode.GetChildNodeCount())
        {
            return enchantNode.GetNode(index);
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Same 1-based mapping applied to an enchant node already fetched, so reading several stats
    /// for one item resolves the path only once. A null node returns null.
    /// </summary>
    public static B1DataNode GetItemEnchantTableIndexNode(B1DataNode enchantNode, int level)
    {
        if (enchantNode != null)
        {
            int index = level - 1;
            if (index < 0)
            {
                return null;
            }

            if (index < enchantNode.GetChildNodeCount())
            {
                return enchantNode.GetNode(index);
            }
        }

        return null;
    }

    /// <summary>
    /// The ID-based stat readers share one pattern: resolve the level row, read the attribute, and
    /// return 0 when the row is missing or the level is out of range.
    /// </summary>
    public static int GetItemEnchantTableEnchantAtk(uint ID, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, level);
        if (enchantLevelIndexNode != null)
        {
            return GetIntAttribute(enchantLevelIndexNode, "EnchantAtk");
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Node-based overload: resolves the level row from a pre-fetched enchant node using the same
    /// 1-based level.
    /// </summary>
    public static int GetItemEnchantTableEnchantAtk(B1DataNode enchantNode, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, level);
        int enchantAtk =GetIntAttribute(enchantLevelIndexNode, "EnchantAtk");
        return enchantAtk;
    }

    public static int GetItemEnchantTableEnchantArmor(uint ID, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, level);
        if (enchantLevelIndexNode != null)
        {
            return GetIntAttribute(enchantLevelIndexNode, "EnchantArmor");
        }
        else
        {
            return 0;
        }
    }
    public static int GetItemEnchantTableEnchantArmor(B1DataNode enchantNode, int enchantLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, enchantLevel);
        int enchanArmor = GetIntAttribute(enchantLevelIndexNode, "EnchantArmor");
        return enchanArmor;
    }

    /// <summary>
    /// ItemAtk comes from the same per-level rows as EnchantAtk, so itemLevel indexes the same
    /// child list.
    /// </summary>
    public static int GetItemEnchantTableItemAtk(uint ID, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, itemLevel);
        if (enchantLevelIndexNode != null)
        {
            return GetIntAttribute(enchantLevelIndexNode, "ItemAtk");
        }
        else
        {
            return 0;
        }
    }
    public static int GetItemEnchantTableItemAtk(B1DataNode enchantNode, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, itemLevel);
        int itemAtk = GetIntAttribute(enchantLevelIndexNode, "ItemAtk");
        return itemAtk;
    }

    public static int GetItemEnchantTableItemArmor(uint ID, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, level);
        if (enchantLevelIndexNode != null)
        {
            return GetIntAttribute(enchantLevelIndexNode, "ItemArmor");
        }
        else
        {
            return 0;
        }
    }
    public static int GetItemEnchantTableItemArmor(B1DataNode enchantNode, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, itemLevel);
        int itemArmor = GetIntAttribute(enchantLevelIndexNode, "ItemArmor");
        return itemArmor;
    }

    /// <summary>
    /// gradePlusLevel is used as the 1-based index into the same enchant node children that the
    /// enchant and item levels use.
    /// </summary>
    public static int GetItemEnchantTableGradePlusAtk(B1DataNode enchantNode, int gradePlusLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, gradePlusLevel);
        int itemAtk = GetIntAttribute(enchantLevelIndexNode, "GradePlusAtk");
        return itemAtk;
    }

    public static int GetItemEnchantTableGradePlusArmor(B1DataNode enchantNode, int gradePlusLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, gradePlusLevel);
        int itemArmor = GetIntAttribute(enchantLevelIndexNode, "GradePlusArmor");
        return itemArmor;
    }

    /// <summary>
    /// Float read of AtkSpeed; a missing level row gives 0f.
    /// </summary>
    public static float GetItemEnchantTableAtkSpeed(uint ID, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, itemLevel);
        if (enchantLevelIndexNode != null)
        {
            return GetFloatAttribute(enchantLevelIndexNode, "AtkSpeed");
        }
        else
        {
            return 0f;
        }
    }
    /// <summary>
    /// This overload reads AtkSpeed through GetIntAttribute and returns an int, while the ID
    /// overload reads it as a float.
    /// </summary>
    public static int GetItemEnchantTableAtkSpeed(B1DataNode enchantNode, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, itemLevel);
        int atkSpeed = GetIntAttribute(enchantLevelIndexNode, "AtkSpeed");
        return atkSpeed;
    }

    /// <summary>
    /// Float read of AtkRange with a 0 fallback; the node overload below returns an int instead.
    /// </summary>
    public static float GetItemEnchantAtkRange(uint ID, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, itemLevel);
        if (enchantLevelIndexNode != null)
        {
            return GetFloatAttribute(enchantLevelIndexNode, "AtkRange");
        }
        else
        {
            return 0;
        }
    }
    public static int GetItemEnchantAtkRange(B1DataNode enchantNode, int itemLevel)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(enchantNode, itemLevel);
        int atkRange = GetIntAttribute(enchantLevelIndexNode, "AtkRange");
        return atkRange;
    }

    /// <summary>
    /// BulletSpeed, PlayBack and PushForce follow the ID pattern, returning a float with 0 when the
    /// level row is missing.
    /// </summary>
    public static float GetItemEnchantBulletSpeed(uint ID, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, level);
        if (enchantLevelIndexNode != null)
        {
            return GetFloatAttribute(enchantLevelIndexNode, "BulletSpeed");
        }
        else
        {
            return 0;
        }
    }

    public static float GetItemEnchantPlayBack(uint ID, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, level);
        if (enchantLevelIndexNode != null)
        {
            return GetFloatAttribute(enchantLevelIndexNode, "PlayBack");
        }
        else
        {
            return 0;
        }
    }

    public static float GetItemEnchantPushForce(uint ID, int level)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantTableIndexNode(ID, level);
        if (enchantLevelIndexNode != null)
        {
            return GetFloatAttribute(enchantLevelIndexNode, "PushForce");
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Takes a level row such as one returned by GetItemEnchantTableIndexNode, and gives 0 for a
    /// null row instead of reading.
    /// </summary>
    public static int GetItemEnchantTableLevelUpExp(B1DataNode enchantIndexNode)
    {
        if (enchantIndexNode != null)
        {
            return GetIntAttribute(enchantIndexNode, "LevelUpExp");
        }

        return 0;
    }

    /// <summary>
    /// Reads the running total stored in the row rather than summing LevelUpExp over earlier rows.
    /// </summary>
    public static int GetItemEnchantTableLevelUpExpAccum(B1DataNode enchantIndexNode)
    {
        if (enchantIndexNode != null)
        {
            return GetIntAttribute(enchantIndexNode, "LevelUpExpAccum");
        }

        return 0;
    }

    /// <summary>
    /// Each of these price readers has its own null guard, so it can be chained directly after a
    /// level lookup that may fail.
    /// </summary>
    public static int GetItemEnchantTableLevelSellPrice(B1DataNode enchantIndexNode)
    {
        if (enchantIndexNode != null)
        {
            return GetIntAttribute(enchantIndexNode, "LevelSellPrice");
        }

        return 0;
    }

    public static int GetItemEnchantTableEnchantSellPrice(B1DataNode enchantIndexNode)
    {
        if (enchantIndexNode != null)
        {
            return GetIntAttribute(enchantIndexNode, "EnchantSellPrice");
        }

        return 0;
    }

    public static int GetItemEnchantTableEnchantPrice(B1DataNode enchantIndexNode)
    {
        if (enchantIndexNode != null)
        {
            return GetIntAttribute(enchantIndexNode, "EnchantPrice");
        }

        return 0;
    }

    /// <summary>
    /// Maps a zero-based slot index to attribute names numbered from 1: index 0 reads
    /// ResourceItem1TableId and index 5 reads ResourceItem6TableId. Indices outside 0 to 5 return
    /// 0, and so does a null node.
    /// </summary>
    public static uint GetItemEnchantTableResourceItemTableId(B1DataNode enchantIndexNode, int index)
    {
        if (enchantIndexNode != null)
        {
            switch (index)
            {
                case 0:
                    {
                        return GetUIntAttribute(enchantIndexNode, "ResourceItem1TableId");
                    }
                case 1:
                    {
                        return GetUIntAttribute(enchantIndexNode, "ResourceItem2TableId");
                    }
                case 2:
                    {
                        return GetUIntAttribute(enchantIndexNode, "ResourceItem3TableId");
                    }
                case 3:
                    {
                        return GetUIntAttribute(enchantIndexNode, "ResourceItem4TableId");
                    }
                case 4:
                    {
                        return GetUIntAttribute(enchantIndexNode, "ResourceItem5TableId");
                    }
                case 5:
                    {
                        return GetUIntAttribute(enchantIndexNode, "ResourceItem6TableId");
                    }
                default:
                    {
                        return 0;
                    }
            }
        }

        return 0;
    }
    /// <summary>
    /// Uses the same 1-based numbering as the table ID reader, so the same index gives the matching
    /// ID and count pair.
    /// </summary>
    public static int GetItemEnchantTableResourceItemCount(B1DataNode enchantIndexNode, int index)
    {
        if (enchantIndexNode != null)
        {
            switch (index)
            {
                case 0:
                    {
                        return GetIntAttribute(enchantIndexNode, "ResourceItem1Count");
                    }
                case 1:
                    {
                        return GetIntAttribute(enchantIndexNode, "ResourceItem2Count");
                    }
                case 2:
                    {
                        return GetIntAttribute(enchantIndexNode, "ResourceItem3Count");
                    }
                case 3:
                    {
                        return GetIntAttribute(enchantIndexNode, "ResourceItem4Count");
                    }
                case 4:
                    {
                        return GetIntAttribute(enchantIndexNode, "ResourceItem5Count");
                    }
                case 5:
                    {
                        return GetIntAttribute(enchantIndexNode, "ResourceItem6Count");
                    }
                default:
                    {
                        return 0;
                    }
            }
        }

        return 0;
    }
    /// <summary>
    /// Matches the six cases in the two switches above; a loop from 0 to this value minus 1 visits
    /// every slot. Adding a slot means changing both switches and this value together.
    /// </summary>
    public static int GetItemEnchantTableResourceItemSlotCount()
    {
        return 6;
    }


    public static B1DataNode GetItemEvolveTableEvolveNode(uint ID)
    {
        // The EvolveNode is selected by its ID attribute through a filtered path; the node itself
        // holds the attributes read below.
        return GetNode(B1StringHelper.StrBuilder.Append("ItemEvolveTable.EvolveNode[@ID=").Append(ID).Append("]").ToString());
    }
    public static int GetItemEvolveTableGradeTo(B1DataNode evolveNode)
    {
        return GetIntAttribute(evolveNode, "GradeTo");
    }

    public static int GetItemEvolveTableGradePlusLevel(B1DataNode evolveNode)
    {
        return GetIntAttribute(evolveNode, "GradePlusLevel");
    }
    public static uint GetItemEvolveTableEvolveResultItemTableId(B1DataNode evolveNode)
    {
        return GetUIntAttribute(evolveNode, "EvolveResultItemTableID");
    }

    /// <summary>
    /// Unlike the enchant slots, evolve attribute names are numbered from 0, so index 2 reads
    /// ResourceItem2TableID. There are four slots, and any other index returns 0.
    /// </summary>
    public static uint GetItemEvolveTableResourceItemTableId(B1DataNode evolveNode, int index)
    {
        switch (index)
        {
            case 0:
                {
                    return GetUIntAttribute(evolveNode, "ResourceItem0TableID");
                }
            case 1:
                {
                    return GetUIntAttribute(evolveNode, "ResourceItem1TableID");
                }
            case 2:
                {
                    return GetUIntAttribute(evolveNode, "ResourceItem2TableID");
                }
            case 3:
                {
                    return GetUIntAttribute(evolveNode, "ResourceItem3TableID");
                }
            default:
                {
                    return 0;
                }
        }
    }

    /// <summary>
    /// Counts how many of the four slots hold a nonzero table ID, without requiring the filled
    /// slots to be contiguous. Example: slots 0 and 2 set with 1 and 3 at 0 gives 2, and a loop
    /// over indices 0 and 1 would then visit slot 1 and not slot 3.
    /// </summary>
    public static int GetItemEvolveTableResourceItemCount(B1DataNode evolveIndexNode)
    {
        int count = 0;

        uint itemTableId = GetUIntAttribute(evolveIndexNode, "ResourceItem0TableID");
        if (itemTableId > 0)
        {
            count += 1;
        }
        itemTableId = GetUIntAttribute(evolveIndexNode, "ResourceItem1TableID");
        if (itemTableId > 0)
        {
            count += 1;
        }
        itemTableId = GetUIntAttribute(evolveIndexNode, "ResourceItem2TableID");
        if (itemTableId > 0)
        {
            count += 1;
        }
        itemTableId = GetUIntAttribute(evolveIndexNode, "ResourceItem3TableID");
        if (itemTableId > 0)
        {
            count += 1;
        }

        return count;
    }

    /// <summary>
    /// Per-slot stack count, using the same 0-based names as the table ID reader.
    /// </summary>
    public static int GetItemEvolveTableResourceItemStackCount(B1DataNode evolveIndexNode, int index)
    {
        switch (index)
        {
            case 0:
                {
                    return GetIntAttribute(evolveIndexNode, "ResourceItem0StackCount");
                }
            case 1:
                {
                    return GetIntAttribute(evolveIndexNode, "ResourceItem1StackCount");
                }
            case 2:
                {
                    return GetIntAttribute(evolveIndexNode, "ResourceItem2StackCount");
                }
            case 3:
                {
                    return GetIntAttribute(evolveIndexNode, "ResourceItem3StackCount");
                }
            default:
                {
                    return 0;
                }
        }
    }

    /// <summary>
    /// Per-slot description link ID; convert it to text with GetSystemMessage.
    /// </summary>
    public static uint GetItemEvolveTableResourceItemDescLinkId(B1DataNode evolveIndexNode, int index)
    {
        switch (index)
        {
            case 0:
                {
                    return GetUIntAttribute(evolveIndexNode, "ResourceItem0DescLinkID");
                }
            case 1:
                {
                    return GetUIntAttribute(evolveIndexNode, "ResourceItem1DescLinkID");
                }
            case 2:
                {
                    return GetUIntAttribute(evolveIndexNode, "ResourceItem2DescLinkID");
                }
            case 3:
                {
                    return GetUIntAttribute(evolveIndexNode, "ResourceItem3DescLinkID");
                }
            default:
                {
                    return 0;
                }
        }
    }

    /// <summary>
    /// Null-guarded price read, returning 0 for a missing evolve node.
    /// </summary>
    public static int GetItemEvolveTablePrice(B1DataNode evolveIndexNode)
    {
        if (evolveIndexNode != null)
        {
            return GetIntAttribute(evolveIndexNode, "Price");
        }

        return 0;
    }




    public static B1DataNode GetItemComposeTable()
    {
        // Root of the compose table; its children are compose rows addressed by position.
        return GetNode("ItemComposeTable");
    }

    public static uint GetItemComposeTableID(B1DataNode composeDataNode)
    {
        return GetUIntAttribute(composeDataNode, "ID");
    }
    /// <summary>
    /// Positional access where an index at or past the child count returns null, so a caller can
    /// step up from 0 until it gets null.
    /// </summary>
    public static B1DataNode GetItemComposeTableComposeNode(int index)
    {
        B1DataNode composeTableNode = GetItemComposeTable();

        if (index < composeTableNode.GetChildNodeCount())
        {
            return composeTableNode.GetNode(index);
        }
        else
        {
            return null;
        }
    }

    public static int GetItemComposeTableResourceItemGrade(B1DataNode composeDataNode)
    {
        return GetIntAttribute(composeDataNode, "ResourceItemGrade");
    }
    /// <summary>
    /// Int array of the item types accepted as resources for this compose row.
    /// </summary>
    public static int[] GetItemComposeTableResourceItemTypeList(B1DataNode composeDataNode)
    {
        return GetIntArrayAttribute(composeDataNode, "ResourceItemTypeList");
    }
    public static int GetItemComposeTableResourceItemCount(B1DataNode composeDataNode)
    {
        return GetIntAttribute(composeDataNode, "ResourceItemCount");
    }
    public static int GetItemComposeTablePriceType(B1DataNode composeDataNode)
    {
        return GetIntAttribute(composeDataNode, "PriceType");
    }
    public static int GetItemComposeTablePrice(B1DataNode composeDataNode)
    {
        return GetIntAttribute(composeDataNode, "Price");
    }
    public static string GetItemComposeTablePriceIconName(B1DataNode composeDataNode)
    {
        return GetStringAttribute(composeDataNode, "PriceIconName");
    }
    /// <summary>
    /// These three description readers store link IDs and resolve them to text through
    /// GetSystemMessage before returning.
    /// </summary>
    public static string GetItemComposeTableExtractQuestionDesc(B1DataNode composeDataNode)
    {
        return GetSystemMessage(GetUIntAttribute(composeDataNode, "ExtractQuestionDescLinkID"));
    }
    public static string GetItemComposeTableComposeResultItemDesc(B1DataNode composeDataNode)
    {
        return GetSystemMessage(GetUIntAttribute(composeDataNode, "ComposeResultItemDescLinkID"));
    }
    public static string GetItemComposeTableComposeDesc(B1DataNode composeDataNode)
    {
        return GetSystemMessage(GetUIntAttribute(composeDataNode, "ComposeDescLinkID"));
    }
    /// <summary>
    /// Unsigned ID array read straight from the row.
    /// </summary>
    public static uint[] GetItemComposeTableFixedItemTableIdList(B1DataNode composeDataNode)
    {
        return GetUIntArrayAttribute(composeDataNode, "FixedItemTableIdList");
    }
    public static int[] GetItemComposeTableItemTypeRatioList(B1DataNode composeDataNode)
    {
        return GetIntArrayAttribute(composeDataNode, "ItemTypeRatioList");
    }

    /// <summary>
    /// Index 0, 1 or 2 maps to ItemTableIdList0, 1 or 2; any other index returns null without
    /// reading.
    /// </summary>
    public static uint[] GetItemComposeTableResourceItemTableIdList(B1DataNode composeDataNode, int index)
    {
        if (index == 0)
        {
            return GetUIntArrayAttribute(composeDataNode, "ItemTableIdList0");
        }
        else if (index == 1)
        {
            return GetUIntArrayAttribute(composeDataNode, "ItemTableIdList1");
        }
        else if (index == 2)
        {
            return GetUIntArrayAttribute(composeDataNode, "ItemTableIdList2");
        }
        else
        {
            return null;
        }
    }

    public static int GetItemComposeTableGradePlusLevel(B1DataNode composeDataNode)
    {
        return GetIntAttribute(composeDataNode, "GradePlusLevel");
    }

    /// <summary>
    /// Boolean flag read from the compose row.
    /// </summary>
    public static bool GetItemComposeTableMaxLevelEnable(B1DataNode composeDataNode)
    {
        return GetBoolAttribute(composeDataNode, "MaxLevelEnable");
    }

    public static B1DataNode GetItemExtractTable()
    {
        // Root of the extract table, scanned by GetItemExtractTableExtractNode.
        return GetNode("ItemExtractTable");
    }
    /// <summary>
    /// Linear scan that returns the first row whose grade and plus level both match, or null if
    /// none does. Example: grade 3 with plus 1 skips a (3,0) row and returns the (3,1) row.
    /// </summary>
    public static B1DataNode GetItemExtractTableExtractNode(int resourceItemGrade, int resourceItemGradePlusLevel)
    {
        B1DataNode extractTable = GetItemExtractTable();
        for (int i_index = 0; i_index < extractTable.GetChildNodeCount(); i_index++)
        {
            B1DataNode extractDataNode = extractTable.GetNode(i_index);
            // Both keys go through the row readers below, so a change to the attribute names only
            // needs updating there.
            int grade = GetItemExtractTableResourceItemGrade(extractDataNode);
            int plusLevel = GetItemExtractTableResourceItemGradePlusLevel(extractDataNode);
            if (grade == resourceItemGrade && plusLevel == resourceItemGradePlusLevel)
            {
                return extractDataNode;
            }
        }

        return null;
    }
    public static int GetItemExtractTableResourceItemGrade(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "ResourceItemGrade");
    }
    public static int GetItemExtractTableResourceItemGradePlusLevel(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "ResourceItemGradePlusLevel");
    }
    public static int GetItemExtractTableResourceItemMinLevel(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "ResourceItemMinLevel");
    }
    public static int[] GetItemExtractTableResourceItemTypeList(B1DataNode extractDataNode)
    {
        return GetIntArrayAttribute(extractDataNode, "ResourceItemTypeList");
    }
    /// <summary>
    /// Same shape as the compose lists: index 0 to 2 picks ExpItemTableIdList0 to 2, and anything
    /// else gives null.
    /// </summary>
    public static uint[] GetItemExtractTableExpItemTableIdList(B1DataNode extractDataNode, int index)
    {
        if (index == 0)
        {
            return GetUIntArrayAttribute(extractDataNode, "ExpItemTableIdList0");
        }
        else if (index == 1)
        {
            return GetUIntArrayAttribute(extractDataNode, "ExpItemTableIdList1");
        }
        else if (index == 2)
        {
            return GetUIntArrayAttribute(extractDataNode, "ExpItemTableIdList2");
        }
        else
        {
            return null;
        }
    }
    public static string GetItemExtractTableGoldIconName(B1DataNode extractDataNode)
    {
        return GetStringAttribute(extractDataNode, "GoldIconName");
    }
    public static string GetItemExtractTableCashIconName(B1DataNode extractDataNode)
    {
        return GetStringAttribute(extractDataNode, "CashIconName");
    }
    /// <summary>
    /// Gold and cash prices are separate values. The per-level and per-enchant-level gold
    /// increments are read as raw ints, and combining them is done by the caller.
    /// </summary>
    public static int GetItemExtractTableGoldPrice(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "GoldPrice");
    }
    public static int GetItemExtractTableCashPrice(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "CashPrice");
    }
    public static int GetItemExtractTableGoldPricePerLevel(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "GoldPricePerLevel");
    }
    public static int GetItemExtractTableGoldPricePerEnchantLevel(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "GoldPricePerEnchantLevel");
    }
    /// <summary>
    /// The gold and cash extract percents are plain int attributes on the same row.
    /// </summary>
    public static int GetItemExtractTableGoldExtractPercent(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "GoldExtractPercent");
    }
    public static int GetItemExtractTableCashExtractPercent(B1DataNode extractDataNode)
    {
        return GetIntAttribute(extractDataNode, "CashExtractPercent");
    }
    /// <summary>
    /// ExtractResultDesc holds a link ID and is converted to text through GetSystemMessage.
    /// </summary>
    public static string GetItemExtractTableExtractResultDesc(B1DataNode extractDataNode)
    {
        return GetSystemMessage(GetUIntAttribute(extractDataNode, "ExtractResultDesc"));
    }




    /// <summary>
    /// Two-level path: the Enchant row with the matching Grade, then its ResourceItemGrade child
    /// with the matching value. The ratio is stored as an unsigned short.
    /// </summary>
    public static ushort GetItemEnchantRatioTableEnchantRatio(uint grade, uint resourceItemGrade)
    {
        B1DataNode enchantRatioNode = GetNode(B1StringHelper.StrBuilder.Append("ItemEnchantRatioTable.Enchant[@Grade=").Append(grade).Append("].ResourceItemGrade[@ResourceItemGrade=").Append(resourceItemGrade).Append("]").ToString());
        return GetUShortAttribute(enchantRatioNode, "EnchantRatio");
    }
    /// <summary>
    /// The price column is chosen by enchantLevel, whose decimal string is the attribute name; for
    /// example, level 3 reads attribute "3" on the same grade and resource-grade row.
    /// </summary>
    public static uint GetItemEnchantRatioTableEnchantPriceGold(uint grade, uint resourceItemGrade, uint enchantLevel)
    {
        B1DataNode enchantRatioNode = GetNode(B1StringHelper.StrBuilder.Append("ItemEnchantRatioTable.Enchant[@Grade=").Append(grade).Append("].ResourceItemGrade[@ResourceItemGrade=").Append(resourceItemGrade).Append("]").ToString());
        return GetUIntAttribute(enchantRatioNode, enchantLevel.ToString());
    }
    /// <summary>
    /// FailedAccumRatio is read from the same grade and resource-grade row as EnchantRatio.
    /// </summary>
    public static ushort GetItemEnchantRatioTableEnchantFailedAccumRatio(uint grade, uint resourceItemGrade)
    {
        B1DataNode enchantRatioNode = GetNode(B1StringHelper.StrBuilder.Append("ItemEnchantRatioTable.Enchant[@Grade=").Append(grade).Append("].ResourceItemGrade[@ResourceItemGrade=").Append(resourceItemGrade).Append("]").ToString());
        return GetUShortAttribute(enchantRatioNode, "FailedAccumRatio");
    }



    /// <summary>
    /// The children of the Grade row form blocks of enchantLevelMax rows per rarity, with rarity 1
    /// first.
    /// </summary>
    public static B1DataNode GetItemEnchantExpTableEnchantLevelNode(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantExpTableNode = GetNode(B1StringHelper.StrBuilder.Append("ItemEnchantExpTable.Grade[@Grade=").Append(grade).Append("]").ToString());
        if (enchantExpTableNode != null)
        {
            // Example: rarity 3, level 4 and max 10 give (3-1)*10+4 = 24. enchantLevel is used as
            // is, so level 0 is the first row of a rarity block.
            int index = (rarity - 1) * enchantLevelMax + enchantLevel;
            // An index at or past the child count returns null, and so does a missing grade row.
            if (index < enchantExpTableNode.GetChildNodeCount())
            {
                return enchantExpTableNode.GetNode(index);
            }
        }
        return null;
    }

    /// <summary>
    /// The value is stored as unsigned and cast to int for callers.
    /// </summary>
    public static int GetItemEnchantExpTableEnchantPrice(B1DataNode enchantLevelIndexNode)
    {
        return (int)GetUIntAttribute(enchantLevelIndexNode, "EnchantPrice");
    }
    /// <summary>
    /// Convenience overload: resolves the row from grade, rarity and levels, then reads the price,
    /// returning 0 when the row is missing.
    /// </summary>
    public static int GetItemEnchantExpTableEnchantPrice(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantExpTableEnchantLevelNode(grade, rarity, enchantLevel, enchantLevelMax);
        if (enchantLevelIndexNode != null)
        {
            return (int)GetUIntAttribute(enchantLevelIndexNode, "EnchantPrice");
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Unsigned count array for the enchant resources in this level row.
    /// </summary>
    public static uint[] GetItemEnchantExpTableEnchantResourceItemCountList(B1DataNode enchantLevelIndexNode)
    {
        return GetUIntArrayAttribute(enchantLevelIndexNode, "EnchantResourceItemCountList");
    }

    /// <summary>
    /// The node overload casts the unsigned EvolveExp to int; the overload below adds the row
    /// lookup and the 0 fallback.
    /// </summary>
    public static int GetItemEnchantExpTableEvolveExp(B1DataNode enchantLevelNode)
    {
        return (int)GetUIntAttribute(enchantLevelNode, "EvolveExp");
    }
    public static int GetItemEnchantExpTableEvolveExp(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantExpTableEnchantLevelNode(grade, rarity, enchantLevel, enchantLevelMax);
        if (enchantLevelIndexNode != null)
        {
            return (int)GetUIntAttribute(enchantLevelIndexNode, "EvolveExp");
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Same pattern as EvolveExp, for EvolveResourceExp.
    /// </summary>
    public static int GetItemEnchantExpTableEvolveResourceExp(B1DataNode enchantLevelNode)
    {
        return (int)GetUIntAttribute(enchantLevelNode, "EvolveResourceExp");
    }
    public static int GetItemEnchantExpTableEvolveResourceExp(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantExpTableEnchantLevelNode(grade, rarity, enchantLevel, enchantLevelMax);
        if (enchantLevelIndexNode != null)
        {
            return (int)GetUIntAttribute(enchantLevelIndexNode, "EvolveResourceExp");
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The two overloads read OptionLevelRatio differently: this node overload reads it as an
    /// array, and the parameter overload below reads a single uint.
    /// </summary>
    public static uint[] GetItemEnchantExpTableOptionLevelRatio(B1DataNode enchantLevelNode)
    {
        return GetUIntArrayAttribute(enchantLevelNode, "OptionLevelRatio");
    }
    public static uint GetItemEnchantExpTableOptionLevelRatio(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantExpTableEnchantLevelNode(grade, rarity, enchantLevel, enchantLevelMax);
        if (enchantLevelIndexNode != null)
        {
            return GetUIntAttribute(enchantLevelIndexNode, "OptionLevelRatio");
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// EvolvePricePerExp is read as a signed int, with no cast, in both overloads.
    /// </summary>
    public static int GetItemEnchantExpTableEvolvePricePerExp(B1DataNode enchantLevelNode)
    {
        return GetIntAttribute(enchantLevelNode, "EvolvePricePerExp");
    }
    public static int GetItemEnchantExpTableEvolvePricePerExp(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantExpTableEnchantLevelNode(grade, rarity, enchantLevel, enchantLevelMax);
        if (enchantLevelIndexNode != null)
        {
            return GetIntAttribute(enchantLevelIndexNode, "EvolvePricePerExp");
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// ComposePrice is only available through the lookup overload and falls back to 0 when the row
    /// is missing.
    /// </summary>
    public static int GetItemEnchantExpTableComposePrice(int grade, int rarity, int enchantLevel, int enchantLevelMax)
    {
        B1DataNode enchantLevelIndexNode = GetItemEnchantExpTableEnchantLevelNode(grade, rarity, enchantLevel, enchantLevelMax);
        if (enchantLevelIndexNode != null)
        {
            return (int)GetUIntAttribute(enchantLevelIndexNode, "ComposePrice");
        }
        else
        {
            return 0;
        }
    }



    public static B1DataNode GetSpecialOptionNode(uint ID)
    {
        // Option lookup by ID. Each getter below repeats this path lookup, so reading several
        // fields costs one lookup each.
        return GetNode(B1StringHelper.StrBuilder.Append("SpecialOptionTable.Option[@ID=").Append(ID).Append("]").ToString());
    }

    public static string GetSpecialOptionType(uint ID)
    {
        return GetStringAttribute(GetSpecialOptionNode(ID), "Type");
    }

    public static string GetSpecialOptionKind(uint ID)
    {
        return GetStringAttribute(GetSpecialOptionNode(ID), "Kind");
    }
    public static string GetSpecialOptionKey(uint ID)
    {
        return GetStringAttribute(GetSpecialOptionNode(ID), "Key");
    }
    public static float GetSpecialOptionValue(uint ID)
    {
        return GetFloatAttribute(GetSpecialOptionNode(ID), "Value");
    }

    /// <summary>
    /// Returns the link ID, not text; GetSpecialOptionDescStr resolves it.
    /// </summary>
    public static uint GetSpecialOptionDesc(uint ID)
    {
        return GetUIntAttribute(GetSpecialOptionNode(ID), "Desc");
    }

    public static string GetSpecialOptionDescStr(uint ID)
    {
        // Formats the Desc message with Value as its only argument. float.ToString() with no
        // format uses the current culture's decimal style.
        return B1GlobalHelper.HandleFormat(GetSystemMessage(GetSpecialOptionDesc(ID)), new string[] { GetSpecialOptionValue(ID).ToString() });
    }



    public static B1DataNode GetItemOptionTableOptionNode(uint ID)
    {
        // The option row is selected by ID; its children are per-item-grade rows.
        return GetNode(B1StringHelper.StrBuilder.Append("ItemOptionTable.Option[@ID=").Append(ID).Append("]").ToString());
    }

    public static B1DataNode GetItemOptionTableItemGradeNode(B1DataNode optionNode, int grade)
    {
        // Grade is 1-based and clamped at 0, so grades 0 and 1 both give child 0, and grade 3
        // gives child 2.
        int itemGradeNodeIndex = Mathf.Max(grade - 1, 0);
        // A null option node, or a grade past the child count, returns null.
        if (optionNode != null && itemGradeNodeIndex < optionNode.GetChildNodeCount())
        {
            return optionNode.GetNode(itemGradeNodeIndex);
        }
        return null;
    }

    public static B1DataNode GetItemOptionTableItemGradeNode(uint ID, int grade)
    {
        // Convenience overload that resolves the option row by ID before the grade lookup.
        B1DataNode itemOptionNode = GetItemOptionTableOptionNode(ID);
        return GetItemOptionTableItemGradeNode(itemOptionNode, grade);
    }

    public static uint GetItemOptionTableSpecialOptionIDOffset(int optionLevelStep, int optionPercent)
    {
        // Splits 0 to 100 into bands of width 100/step using integer division. A step of 0, or any
        // step above 100, makes the width 0, and the method then returns 0.
        int bandWidth = optionLevelStep == 0 ? 0 : 100 / optionLevelStep;
        if (bandWidth == 0)
        {
            return 0;
        }
        // Returns the band the clamped percent falls in. Example: step 4 gives width 25, so
        // percent 60 gives 2 and percent 100 gives 4. The clamp turns -10 into 0 and 150 into 100.
        return (uint)(Mathf.Clamp(optionPercent, 0, 100) / bandWidth);
    }

    /// <summary>
    /// True when the clamped percent has reached the lower edge of the last band,
    /// (100/step)*(step-1) in integer math, and a step below 1 is always false.
    /// </summary>
    public static bool IsOptionLevelMax(int optionLevelStep, int optionPercent)
    {
        if (optionLevelStep < 1)
        {
            return false;
        }
        // Example: step 4 gives 25*3 = 75, so percent 75 is true and 74 is false. Step 3 gives
        // 33*2 = 66, and step 1 gives a threshold of 0, so any percent is true.
        if (Mathf.Clamp(optionPercent, 0, 100) >= 100 / optionLevelStep * (optionLevelStep - 1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads OptionLevelStep from the item grade row and returns 0 when that row is missing. A step
    /// of 0 makes GetItemOptionTableSpecialOptionIDOffset return 0 and IsOptionLevelMax return
    /// false.
    /// </summary>
    public static int GetItemOptionTableOptionLevelStep(uint ID, int itemGrade)
    {
        B1DataNode optionNode = GetItemOptionTableItemGradeNode(ID, itemGrade);
        if (optionNode != null)
        {
            return GetIntAttribute(optionNode, "OptionLevelStep");
        }
        else
        {
            return 0;
        }
    }
}
