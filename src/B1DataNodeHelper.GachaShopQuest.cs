/*
 * Read-only accessors over the game's data tables: item options, set options, gacha, shop,
 * consumable items, player levels, quests, tutorials, inventory extension and story, all held as
 * B1DataNode trees. Most helpers either build a path string with an attribute predicate such as
 * [@ID=n], resolve it through GetNode and read one column, or take a row node the caller has
 * already resolved and read one typed attribute through the class's Get*Attribute helpers. Columns
 * that hold numeric link IDs for text go through GetSystemMessage, which turns the number into a
 * localization term. A few methods scan a table's root children in order and either return the
 * first match with a sentinel on a miss, or fill a list the caller owns. Nothing is cached here,
 * so ID-based helpers resolve the row again on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public static partial class B1DataNodeHelper
{
	#region ItemOption
	/// <summary>
	/// Offsets the grade row's base SpecialOptionID by the step that optionPercent falls into, and
	/// returns 0 when no grade node is given. OptionLevelStep must be between 1 and 100. A value of
	/// 0, or any value above 100, makes the integer division 100 / optionLevelStep fail with a
	/// DivideByZeroException.
	/// </summary>
	public static uint GetItemOptionTableSpecialOpionID(B1DataNode itemGradeDataNode, int optionPercent)
	{
		if (itemGradeDataNode != null)
		{
			int optionLevelStep = GetIntAttribute(itemGradeDataNode, "OptionLevelStep");
			uint specialOptionId = GetUIntAttribute(itemGradeDataNode, "SpecialOptionID");
			// optionPercent is first clamped to 0..100 and then divided by the step width 100 /
			// optionLevelStep. With OptionLevelStep 4 the width is 25, so 60 gives offset 2 and
			// 100 gives offset 4. That is five possible IDs from base+0 to base+4. With
			// OptionLevelStep 3 the width is 33, so 99 and 100 both give 3.
			uint levelStepValue = (uint)(Mathf.Clamp(optionPercent, 0, 100) / (100 / optionLevelStep));
			specialOptionId += levelStepValue;

			return specialOptionId;
		}

		return 0;
	}

	/// <summary>
	/// Same step calculation as the node overload. The grade row is found through
	/// GetItemOptionTableItemGradeNode, and the method returns 0 when that yields null.
	/// </summary>
	public static uint GetItemOptionTableSpecialOpionID(uint ID, int itemGrade, int optionPercent)
	{
		B1DataNode itemGradeNode = GetItemOptionTableItemGradeNode(ID, itemGrade);

		if (itemGradeNode != null)
		{
			int optionLevelStep = GetIntAttribute(itemGradeNode, "OptionLevelStep");
			uint specialOptionId = GetUIntAttribute(itemGradeNode, "SpecialOptionID");
			uint levelStepValue = (uint)(Mathf.Clamp(optionPercent, 0, 100) / (100 / optionLevelStep));
			specialOptionId += levelStepValue;

			return specialOptionId;
		}

		return 0;
	}
	#endregion // ItemOption
	#region SetOption
	/// <summary>
	/// Returns the whole SetOptionTable node, so callers can walk every set option row themselves.
	/// </summary>
	public static B1DataNode GetSetOptionTable()
	{
		return GetNode("SetOptionTable");
	}
	
	public static B1DataNode GetSetOptionTableOptionNode(uint ID)
	{
		return GetNode("SetOptionTable.SetOption[@ID=" + ID + "]");
	}
	
	public static uint GetSetOptionTableSetOptionID(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "ID");
	}
	
	public static uint GetSetOptionTablePrefixNameLinkID(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "PrefixNameLinkID");
	}
	
	/// <summary>
	/// Returns the raw icon name string from the row. No localization is applied.
	/// </summary>
	public static string GetSetOptionTableOptionTypeIconName(B1DataNode optionNode)
	{
		return GetStringAttribute(optionNode, "SetOptionTypeIconName");
	}
	
	/// <summary>
	/// The Set2, Set3 and Set4 getters read title link ID and special option ID pairs from one row.
	/// They differ only in the digit in the attribute name, and the title IDs are returned raw
	/// without going through GetSystemMessage.
	/// </summary>
	public static uint GetSetOptionTableSet2OptionTitleLinkID(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "Set2OptionTitleLinkID");
	}
	
	public static uint GetSetOptionTableSet2SpecialOptionId(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "Set2SpecialOptionID");
	}
	
	public static uint GetSetOptionTableSet3OptionTitleLinkID(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "Set3OptionTitleLinkID");
	}
	
	public static uint GetSetOptionTableSet3SpecialOptionId(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "Set3SpecialOptionID");
	}
	
	public static uint GetSetOptionTableSet4OptionTitleLinkID(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "Set4OptionTitleLinkID");
	}
	
	public static uint GetSetOptionTableSet4SpecialOptionId(B1DataNode optionNode)
	{
		return GetUIntAttribute(optionNode, "Set4SpecialOptionID");
	}
	#endregion // SetOption
	#region Gacha
	/// <summary>
	/// Returns the GachaTable root. Individual rows come from GetGachaTableNode.
	/// </summary>
	public static B1DataNode GetGachaTable()
	{
		return GetNode("GachaTable");
	}

	/// <summary>
	/// Resolves one gacha row by its ID attribute. The node-taking getters below expect the node
	/// returned here.
	/// </summary>
	public static B1DataNode GetGachaTableNode(uint ID)
	{
		return GetNode("GachaTable.Gacha[@ID=" + ID + "]");
	}

	public static uint GetGachaTableID(B1DataNode gachaDataNode)
	{
		return GetUIntAttribute(gachaDataNode, "ID");
	}

	public static uint GetGachaTableFreeGachaItemTableId(B1DataNode gachaDataNode)
	{
		return GetUIntAttribute(gachaDataNode, "FreeGachaItemTableId");
	}

	/// <summary>
	/// GuaranteeGradeEnable and GuaranteeGrade are separate columns. This method reads only the
	/// flag, and the grade is read separately.
	/// </summary>
	public static bool GetGachaTableGuaranteeGradeEnable(B1DataNode gachaDataNode)
	{
		return GetBoolAttribute(gachaDataNode, "GuaranteeGradeEnable");
	}

	public static int GetGachaTableGuaranteeGrade(B1DataNode gachaDataNode)
	{
		return GetIntAttribute(gachaDataNode, "GuaranteeGrade");
	}

	public static int GetGachaTablePriceType(B1DataNode gachaDataNode)
	{
		return GetIntAttribute(gachaDataNode, "PriceType");
	}

	public static int GetGachaTablePrice(B1DataNode gachaDataNode)
	{
		return GetIntAttribute(gachaDataNode, "Price");
	}

	public static int GetGachaTableGachaCount(B1DataNode gachaDataNode)
	{
		return GetIntAttribute(gachaDataNode, "GachaCount");
	}
	
	public static string GetGachaTableIconName(B1DataNode gachaDataNode)
	{
		return GetStringAttribute(gachaDataNode, "IconName");
	}
	
	public static string GetGachaTableIconBGName(B1DataNode gachaDataNode)
	{
		return GetStringAttribute(gachaDataNode, "IconBGName");
	}
	
	public static string GetGachaTableAnimName(B1DataNode gachaDataNode)
	{
		return GetStringAttribute(gachaDataNode, "AnimName");
	}
	
	/// <summary>
	/// The row stores a numeric link ID for the title. GetSystemMessage turns it into a localized
	/// string, so the result depends on the localization source having a term with that number.
	/// </summary>
	public static string GetGachaTableTitle(B1DataNode gachaDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(gachaDataNode, "TitleNameLinkID"));
	}
	
	public static string GetGachaTableDesc(B1DataNode gachaDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(gachaDataNode, "DescNameLinkID"));
	}
	
	public static string GetGachaTableBuyDesc(B1DataNode gachaDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(gachaDataNode, "BuyDescLinkID"));
	}
	
	/// <summary>
	/// Returns the raw int array for the ItemIndexRatioList column. The values are not normalized
	/// or summed here.
	/// </summary>
	public static int[] GetGachaTableRewardItemIndexRatioList(B1DataNode gachaDataNode)
	{
		return GetIntArrayAttribute(gachaDataNode, "ItemIndexRatioList");
	}
	
	public static int[] GetGachaTableItemGradeRatioList(B1DataNode gachaDataNode)
	{
		return GetIntArrayAttribute(gachaDataNode, "ItemGradeRatioList");
	}
	
	/// <summary>
	/// Index selects one of four column sets: 0 reads Reward0ItemTableIdList and 3 reads
	/// Reward3ItemTableIdList. Any other index, including negative ones, returns null, so callers
	/// must handle null.
	/// </summary>
	public static uint[] GetGachaTableRewardItemTableIdList(B1DataNode gachaDataNode, int index)
	{
		switch (index)
		{
		case 0:
			return GetUIntArrayAttribute(gachaDataNode, "Reward0ItemTableIdList");
		case 1:
			return GetUIntArrayAttribute(gachaDataNode, "Reward1ItemTableIdList");
		case 2:
			return GetUIntArrayAttribute(gachaDataNode, "Reward2ItemTableIdList");
		case 3:
			return GetUIntArrayAttribute(gachaDataNode, "Reward3ItemTableIdList");
		}
		
		return null;
	}
	
	/// <summary>
	/// Uses the same 0..3 index mapping as GetGachaTableRewardItemTableIdList, reading the matching
	/// RewardNItemRatioList column. Indices outside 0..3 return null.
	/// </summary>
	public static int[] GetGachaTableRewardItemRatioList(B1DataNode gachaDataNode, int index)
	{
		switch (index)
		{
		case 0:
			return GetIntArrayAttribute(gachaDataNode, "Reward0ItemRatioList");
		case 1:
			return GetIntArrayAttribute(gachaDataNode, "Reward1ItemRatioList");
		case 2:
			return GetIntArrayAttribute(gachaDataNode, "Reward2ItemRatioList");
		case 3:
			return GetIntArrayAttribute(gachaDataNode, "Reward3ItemRatioList");
		}
		
		return null;
	}
	
	/// <summary>
	/// Uses the same 0..3 mapping again, reading RewardNItemCountList. Indices outside 0..3 return
	/// null.
	/// </summary>
	public static int[] GetGachaTableRewardItemCountList(B1DataNode gachaDataNode, int index)
	{
		switch (index)
		{
		case 0:
			return GetIntArrayAttribute(gachaDataNode, "Reward0ItemCountList");
		case 1:
			return GetIntArrayAttribute(gachaDataNode, "Reward1ItemCountList");
		case 2:
			return GetIntArrayAttribute(gachaDataNode, "Reward2ItemCountList");
		case 3:
			return GetIntArrayAttribute(gachaDataNode, "Reward3ItemCountList");
		}
		
		return null;
	}

	/// <summary>
	/// The ID-based getters from here on call GetGachaTableNode on every call. Reading several
	/// columns of one row through them repeats the path lookup each time, which the node overloads
	/// avoid.
	/// </summary>
	public static int GetGachaFreeRechargeTimeSec(uint ID)
	{
		return GetIntAttribute(GetGachaTableNode(ID), "FreeRechargeTimeSec");
	}

	public static int GetGachaFreeCount(B1DataNode gachaDataNode)
	{
		return GetIntAttribute(gachaDataNode, "FreeCount");
	}
    
    public static string GetGachaType(uint ID)
    {
        return GetStringAttribute(GetGachaTableNode(ID), "Type");
    }
    
    public static string GetGachaKind(uint ID)
    {
        return GetStringAttribute(GetGachaTableNode(ID), "Kind");
    }
    
    public static string GetGachaBackgroundImg(uint ID)
    {
        return GetStringAttribute(GetGachaTableNode(ID), "Background");
    }
    
    public static string GetGachaIconName(uint ID)
    {
        return GetStringAttribute(GetGachaTableNode(ID), "IconName");
    }
    
    /// <summary>
    /// Gold and Cash are read as separate int columns. This method does not use the PriceType/Price
    /// pair that GetGachaTablePriceType and GetGachaTablePrice read.
    /// </summary>
    public static int GetGachaGold(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "Gold");
    }
    
    public static int GetGachaCash(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "Cash");
    }

    public static int[] GetGachaItemTypeList(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "ItemTypeList");
    }
    
    public static int[] GetGachaItemTypeRatio(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "ItemTypeRatio");
    }
    
    public static int[] GetGachaItemKindCountList(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "ItemKindCountList");
    }
    
    public static int[] GetGachaTableEquipItemGradeRatio(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "EquipItemGradeRatio");
    }
    
    /// <summary>
    /// ID overload of GetGachaTableGachaCount. It reads the same GachaCount column after resolving
    /// the row by ID.
    /// </summary>
    public static int GetGachaTableGachaCount(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "GachaCount");
    }
    
    public static int[] GetGachaTableResourceItemGradeRatio(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "ResourceItemGradeRatio");
    }
    
    public static int[] GetGachaTableResourceItemStackCount(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "ResourceItemStackCount");
    }

    /// <summary>
    /// Returns the DesidedEquipItemTypeIndexList column as an int array. The Desided* getters read
    /// attribute names spelled exactly as written here, and the spelling must match the data.
    /// </summary>
    public static int[] GetGachaTableDesidedEquipItemTypeIndexList(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "DesidedEquipItemTypeIndexList");
    }

    public static int GetGachaTableDesidedEquipItemGrade(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "DesidedEquipItemGrade");
    }

    public static int GetGachaTableDesidedResourceItemTypeIndex(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "DesidedResourceItemTypeIndex");
    }

    public static int GetGachaTableDesidedResourceItemGrade(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "DesidedResourceItemGrade");
    }
    
    public static int[] GetGachaTableFixedItemCountList(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "FixedItemCountList");
    }

    /// <summary>
    /// Node overload of GetGachaTableFixedItemCountList. It reads the same FixedItemCountList
    /// column as the ID overload above.
    /// </summary>
    public static int[] GetGachaTableFixedItemCountList(B1DataNode gachaDataNode)
    {
        return GetIntArrayAttribute(gachaDataNode, "FixedItemCountList");
    }

    /// <summary>
    /// FixedItemEnable is a separate flag column. This getter does not inspect FixedItemTableIdList
    /// or FixedItemCountList.
    /// </summary>
    public static bool GetGachaTableFixedItemEnable(B1DataNode gachaDataNode)
    {
        return GetBoolAttribute(gachaDataNode, "FixedItemEnable");
    }
    
    /// <summary>
    /// ID overload of GetGachaTableFixedItemTableIdList. The returned array is read as uint values.
    /// </summary>
    public static uint[] GetGachaTableFixedItemTableIdList(uint ID)
    {
        return GetUIntArrayAttribute(GetGachaTableNode(ID), "FixedItemTableIdList");
    }

    public static uint[] GetGachaTableFixedItemTableIdList(B1DataNode gachaDataNode)
    {
        return GetUIntArrayAttribute(gachaDataNode, "FixedItemTableIdList");
    }
    
    public static int[] GetGachaTableItemTypeEffectGradeList(uint ID)
    {
        return GetIntArrayAttribute(GetGachaTableNode(ID), "ItemTypeEffectGradeList");
    }
    
    public static bool GetGachaEvent(uint ID)
    {
        return GetBoolAttribute(GetGachaTableNode(ID), "Event");
    }
    
    public static uint GetGachaEventDesc(uint ID)
    {
        return GetUIntAttribute(GetGachaTableNode(ID), "EventDesc");
    }
    
    /// <summary>
    /// Reads the NamelinkID attribute, spelled with a lowercase l. It returns the raw link ID
    /// rather than resolved text.
    /// </summary>
    public static uint GetGachaNameLinkID(uint ID)
    {
        return GetUIntAttribute(GetGachaTableNode(ID), "NamelinkID");
    }	

    public static int GetGachaFreeRechargeType(uint ID)
    {
        return GetIntAttribute(GetGachaTableNode(ID), "FreeRechargeType");
    }

    #region TryCountGuarantee

    /// <summary>
    /// The TryCountGuarantee getters read the try-count guarantee columns from a row node the
    /// caller has already resolved. The two Desc getters resolve link IDs into localized text.
    /// </summary>
    public static string GetGachaTableTryCountGuaranteeDesc(B1DataNode gachaDataNode)
    {
        return GetSystemMessage(GetUIntAttribute(gachaDataNode, "TryCountGuaranteeDesc"));
    }

    public static string GetGachaTableTryCountGuaranteeRemainDesc(B1DataNode gachaDataNode)
    {
        return GetSystemMessage(GetUIntAttribute(gachaDataNode, "TryCountGuaranteeRemainDesc"));
    }

    public static bool GetGachaTableTryCountGuaranteeEnable(B1DataNode gachaDataNode)
    {
        return GetBoolAttribute(gachaDataNode, "TryCountGuaranteeEnable");
    }

    public static int GetGachaTableTryCountGuaranteeCount(B1DataNode gachaDataNode)
    {
        return GetIntAttribute(gachaDataNode, "TryCountGuaranteeCount");
    }

    /// <summary>
    /// Returns the GuaranteeGradeRatioList column as an int array.
    /// </summary>
    public static int[] GetGachaTableGuaranteeGradeRatioList(B1DataNode gachaDataNode)
    {
        return GetIntArrayAttribute(gachaDataNode, "GuaranteeGradeRatioList");
    }

    #endregion // TryCountGuarantee

    public static bool GetGachaTableGachaShopVisible(B1DataNode gachaDataNode)
	{
		return GetBoolAttribute(gachaDataNode, "GachaShopVisible");
	}

	/// <summary>
	/// Returns the AdsCoolTimeSec column as an int, with the value read straight from the row.
	/// </summary>
	public static int GetGachaTableAdsCoolTimeSec(B1DataNode gachaDataNode)
	{
		return GetIntAttribute(gachaDataNode, "AdsCoolTimeSec");
	}
	
	/// <summary>
	/// Returns the link ID itself. Callers wanting text must pass it to GetSystemMessage, unlike
	/// the *Desc getters that do this internally.
	/// </summary>
	public static uint GetGachaTableAdsShowDescLinkID(B1DataNode gachaDataNode)
	{
		return GetUIntAttribute(gachaDataNode, "AdsShowDescLinkID");
	}
	#endregion // Gacha
	#region Shop
	/// <summary>
	/// Returns the ShopTable node through GetNode. The product-code scans below go to
	/// B1DataContainer.Instance.GetRootNode directly instead.
	/// </summary>
	public static B1DataNode GetShopTableNode()
	{
		return GetNode("ShopTable");
	}
    
    /// <summary>
    /// Resolves one shop row by ID. The ID-based shop getters below repeat this lookup on every
    /// call.
    /// </summary>
    public static B1DataNode GetShopNode(uint ID)
    {
        return GetNode("ShopTable.Shop[@ID=" + ID + "]");
    }

	/// <summary>
	/// Linear scan over every ShopTable row that returns the DefaultLocalizedPrice of the first row
	/// whose ProductCode matches. It returns string.Empty when none match, so callers cannot tell a
	/// missing row from a row with an empty price.
	/// </summary>
	public static string GetShopTableDefaultLocalizedPriceByProductCode(string productCode)
	{
		B1DataNode rootNode = B1DataContainer.Instance.GetRootNode("ShopTable");

		for (int i = 0; i < rootNode.GetChildNodeCount(); ++i)
		{
			B1DataNode shopNode = rootNode.GetNode(i);

			string productCodeInDatatable = GetStringAttribute(shopNode, "ProductCode");
			// Equals is called on the argument, so a null productCode throws
			// NullReferenceException on the first row. A row whose ProductCode attribute is null
			// compares unequal and is skipped.
			if (productCode.Equals(productCodeInDatatable))
			{
				string price = GetShopTableDefaultLocalizedPrice(shopNode);
				return price;
			}
		}

		return string.Empty;
	}

	public static string GetShopTableDefaultLocalizedPrice(B1DataNode shopDataNode)
	{
		return GetStringAttribute(shopDataNode, "DefaultLocalizedPrice");
	}

	/// <summary>
	/// Same scan as GetShopTableDefaultLocalizedPriceByProductCode, but returns the row's ID. On no
	/// match it returns System.UInt32.MaxValue, and callers must compare against that value to
	/// detect a miss.
	/// </summary>
	public static uint GetShopTableIdByProductCode(string productCode)
	{
		B1DataNode rootNode = B1DataContainer.Instance.GetRootNode("ShopTable");

		for (int i = 0; i < rootNode.GetChildNodeCount(); ++i)
		{
			B1DataNode shopNode = rootNode.GetNode(i);

			string productCodeInDatatable = GetStringAttribute(shopNode, "ProductCode");
			if (productCode.Equals(productCodeInDatatable))
			{
				uint rowId = GetUIntAttribute(shopNode, "ID");
				return rowId;
			}
		}

		return System.UInt32.MaxValue;
	}

	/// <summary>
	/// Returns the ID of the first row matching both Kind and TakeGoodsType, in table order. Rows
	/// with the same pair later in the table are never reached. UInt32.MaxValue means no row
	/// matched.
	/// </summary>
	public static uint GetShopTableIdKindAndTakeGoodsType(string kind, string takeGoodsType)
	{
		B1DataNode rootNode = B1DataContainer.Instance.GetRootNode("ShopTable");

		for (int i = 0; i < rootNode.GetChildNodeCount(); ++i)
		{
			B1DataNode shopNode = rootNode.GetNode(i);

			string kindInDataTable = GetStringAttribute(shopNode, "Kind");

			// Equals is called on the value read from the row here, the reverse of the
			// product-code scans. TakeGoodsType is read only for rows whose Kind already matched.
			if(kindInDataTable.Equals(kind))
			{
				string takeGoodsTypeInDataTable = GetStringAttribute(shopNode, "TakeGoodsType");

				if(takeGoodsTypeInDataTable.Equals(takeGoodsType))
				{
					uint rowId = GetUIntAttribute(shopNode, "ID");
					return rowId;
				}
			}

		}

		return System.UInt32.MaxValue;
	}

	/// <summary>
	/// The ID-based shop getters each resolve the row through GetShopNode and read one column.
	/// </summary>
	public static string GetShopKind(uint ID)
	{
		return GetStringAttribute(GetShopNode(ID), "Kind");
	}

	public static string GetShopIconName(uint ID)
	{
		return GetStringAttribute(GetShopNode(ID), "IconName");
	}
	
	/// <summary>
	/// Price is read as uint here, while GetShopPriceType returns the price type as a string
	/// column.
	/// </summary>
	public static uint GetShopPrice(uint ID)
	{
		return GetUIntAttribute(GetShopNode(ID), "Price");
	}

	public static string GetShopTakeGoodsType(uint ID)
	{
		return GetStringAttribute(GetShopNode(ID), "TakeGoodsType");
	}

	public static int GetShopTakeGoodsCount(uint ID)
	{
		// TakeCount is read as uint and cast to int. In the default unchecked context, a value
		// above int.MaxValue wraps to a negative number.
		return (int)GetUIntAttribute(GetShopNode(ID), "TakeCount");
	}

	public static string GetShopPriceType(uint ID)
	{
		return GetStringAttribute(GetShopNode(ID), "PriceType");
	}
	
	public static uint GetShopCount(uint ID)
	{
		return GetUIntAttribute(GetShopNode(ID), "Count");
	}
	
	public static string GetShopProductCode(uint ID)
	{
		return GetStringAttribute(GetShopNode(ID), "ProductCode");
	}

	public static bool GetShopEvent(uint ID)
	{
		return GetBoolAttribute(GetShopNode(ID), "Event");
	}
	
	public static uint GetShopEventDesc(uint ID)
	{
		return GetUIntAttribute(GetShopNode(ID), "EventDesc");
	}
	
	public static uint GetShopNameLinkID(uint ID)
	{
		return GetUIntAttribute(GetShopNode(ID), "NamelinkID");
	}
	
	public static uint GetShopPriceNameLinkID(uint ID)
	{
		return GetUIntAttribute(GetShopNode(ID), "PriceNameLinkID");
	}

	public static string GetShopBuyLimitType(uint ID)
	{
		return GetStringAttribute(GetShopNode(ID), "BuyLimitType");
	}

	public static int GetShopBuyLimitCount(uint ID)
	{
		return GetIntAttribute(GetShopNode(ID), "BuyLimitCount");
	}

	/// <summary>
	/// Node overload of GetShopBuyLimitCount. It reads the same BuyLimitCount column as the ID
	/// overload.
	/// </summary>
	public static int GetShopBuyLimitCount(B1DataNode shopDataNode)
	{
		return GetIntAttribute(shopDataNode, "BuyLimitCount");
	}

	/// <summary>
	/// Resolves BuyLimitExcessDescLinkID to localized text.
	/// </summary>
	public static string GetShopBuyLimitExcessDesc(B1DataNode shopDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(shopDataNode, "BuyLimitExcessDescLinkID"));
	}

	/// <summary>
	/// 매일 갱신 되는 상품의 갯수
	/// </summary>
	public static int GetShopTableDayRefreshCount(B1DataNode shopDataNode)
	{
		return GetIntAttribute(shopDataNode, "DayRefreshCount");
	}

	/// <summary>
	/// Reads the same BuyLimitExcessDescLinkID column as GetShopBuyLimitExcessDesc and returns
	/// identical text.
	/// </summary>
	public static string GetShopTableBuyLimitExcessDesc(B1DataNode shopDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(shopDataNode, "BuyLimitExcessDescLinkID"));
	}

	public static string GetShopTableBuyLimitExcessTitle(B1DataNode shopDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(shopDataNode, "BuyLimitExcessTitleLinkID"));
	}
	
	/// <summary>
	/// IsRewardFromItemList is a flag column read from the shop row.
	/// </summary>
	public static bool GetShopTableIsRewardFromItemList(B1DataNode shopDataNode)
	{
		return GetBoolAttribute(shopDataNode, "IsRewardFromItemList");
	}

	/// <summary>
	/// ItemIDList and ItemCountList are read as separate arrays, uint and int, with nothing here
	/// checking that their lengths agree.
	/// </summary>
	public static uint[] GetShopTableItemIDList(B1DataNode shopDataNode)
	{
		return GetUIntArrayAttribute(shopDataNode, "ItemIDList");
	}
	
	public static int[] GetShopTableItemCountList(B1DataNode shopDataNode)
	{
		return GetIntArrayAttribute(shopDataNode, "ItemCountList");
	}
	
	public static uint[] GetShopTableItemListSlotDescLinkIDList(B1DataNode shopDataNode)
	{
		return GetUIntArrayAttribute(shopDataNode, "ItemListSlotDescLinkIDList");
	}
	
	/// <summary>
	/// Returns the ActiveQuestTableId column as a uint. The time limit is read separately by
	/// GetShopTableActiveQuestTimeSec.
	/// </summary>
	public static uint GetShopTableActiveQuestTableId(B1DataNode shopDataNode)
	{
		return GetUIntAttribute(shopDataNode, "ActiveQuestTableId");
	}
	
	public static int GetShopTableActiveQuestTimeSec(B1DataNode shopDataNode)
	{
		return GetIntAttribute(shopDataNode, "ActiveQuestTimeSec");
	}
	
	public static bool GetShopTableIsDetailView(B1DataNode shopDataNode)
	{
		return GetBoolAttribute(shopDataNode, "IsDetailView");
	}
	
	public static bool GetShopTableDetailViewRewardListFromShop(B1DataNode shopDataNode)
	{
		return GetBoolAttribute(shopDataNode, "DetailViewRewardListFromShop");
	}
	
	/// <summary>
	/// The three DetailView text getters resolve their link ID columns through GetSystemMessage.
	/// </summary>
	public static string GetShopTableToDetailViewDesc(B1DataNode shopDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(shopDataNode, "ToDetailViewDescLinkID"));
	}
	
	public static string GetShopTableDetailViewTitleDesc(B1DataNode shopDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(shopDataNode, "DetailViewTitleDescLinkID"));
	}
	
	public static string GetShopTableDetailViewDesc(B1DataNode shopDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(shopDataNode, "DetailViewDescLinkID"));
	}
	
	/// <summary>
	/// Cash, gold and shield reward item table IDs are stored as three separate columns on the shop
	/// row.
	/// </summary>
	public static uint GetShopTableCashItemTableId(B1DataNode shopDataNode)
	{
		return GetUIntAttribute(shopDataNode, "CashItemTableId");
	}
	
	public static uint GetShopTableGoldItemTableId(B1DataNode shopDataNode)
	{
		return GetUIntAttribute(shopDataNode, "GoldItemTableId");
	}
	
	public static uint GetShopTableShieldItemTableId(B1DataNode shopDataNode)
	{
		return GetUIntAttribute(shopDataNode, "ShieldItemTableId");
	}
	
	/// <summary>
	/// BuffType is a string column, and BuffTimeSec is read separately as seconds.
	/// </summary>
	public static string GetShopTableBuffType(B1DataNode shopDataNode)
	{
		return GetStringAttribute(shopDataNode, "BuffType");
	}
	
	public static int GetShopTableBuffTimeSec(B1DataNode shopDataNode)
	{
		return GetIntAttribute(shopDataNode, "BuffTimeSec");
	}
    #endregion
    #region ConsumeItem
    /// <summary>
    /// Consumable items live under ConsumeItemTable with element name Item. The getters below
    /// resolve the row again for each column.
    /// </summary>
    public static B1DataNode GetConsumeItemNode(uint ID)
    {
        return GetNode("ConsumeItemTable.Item[@ID=" + ID + "]");
    }
    
    /// <summary>
    /// Returns the raw Name attribute. The localized name comes from the NamelinkID column read by
    /// GetConsumeItemNameLinkID.
    /// </summary>
    public static string GetConsumeItemName(uint ID)
    {
        return GetStringAttribute(GetConsumeItemNode(ID), "Name");
    }

    public static uint GetConsumeItemNameLinkID(uint ID)
    {
        return GetUIntAttribute(GetConsumeItemNode(ID), "NamelinkID");
    }
    
    public static string GetConsumeItemIconName(uint ID)
    {
        return GetStringAttribute(GetConsumeItemNode(ID), "IconName");
    }
    #endregion
    
    /// <summary>
    /// Formats the numeric link ID in decimal and uses it as the localization term key. ID 1050 is
    /// looked up as the term "1050". Every *Desc and *Title helper in the class passes through
    /// here.
    /// </summary>
    public static string GetSystemMessage(uint MessageID)
    {
        return ScriptLocalization.Get(MessageID.ToString());
    }

    #region PlayerLevel
    public static B1DataNode GetPlayerLevelTable()
    {
        return GetNode("PlayerLevelTable");
    }
    
    /// <summary>
    /// Player level rows are keyed by their Level attribute rather than by ID.
    /// </summary>
    public static B1DataNode GetPlayerLevelTableNode(int level)
    {
        return GetNode("PlayerLevelTable.LevelNode[@Level=" + level + "]");
    }
    
    /// <summary>
    /// Returns null when the level row is missing, so callers must check before using the array.
    /// </summary>
    public static uint[] GetPlayerLevelTableSpecialOption(int level)
    {
        B1DataNode node = GetPlayerLevelTableNode(level);
        
        if (node != null)
        {
            return GetUIntArrayAttribute(node, "SpecialOptionID");
        }
        
        return null;
    }
    
    /// <summary>
    /// Returns 0 for a missing level row. GetPlayerLevelTableNeedExpLevel relies on this, so gaps
    /// in the table add nothing.
    /// </summary>
    public static int GetPlayerLevelTableNeedExp(int level)
    {
        B1DataNode node = GetPlayerLevelTableNode(level);
        
        if (node != null)
        {
            return GetIntAttribute(node, "NeedExp");
        }
        
        return 0;
    }

    public static int GetPlayerLevelTableShieldCount(int level)
    {
        B1DataNode node = GetPlayerLevelTableNode(level);
        
        if (node != null)
        {
            return GetIntAttribute(node, "ShieldCount");
        }
        
        return 0;
    }

    /// <summary>
    /// Total experience needed to reach Level, summed from the NeedExp values of every level below
    /// it. Level 1 or lower returns 0. Level 4 returns NeedExp(1) + NeedExp(2) + NeedExp(3), with
    /// one row lookup per level.
    /// </summary>
    public static int GetPlayerLevelTableNeedExpLevel(int Level)
    {
        if (Level <= 1)
        {
            return 0;
        }
        int needExp = 0;
        for (int i = 1; i < Level; i++)
        {
            needExp += GetPlayerLevelTableNeedExp(i);
        }
        return needExp;
    }

    #endregion

    public static uint GetCharacterIDWeaponKind(uint weaponID)
    {
        return 0;
    }

    #region Quest
    public static B1DataNode GetQuestTableQuestNode(uint ID)
    {
        return GetNode("QuestTable.Quest[@ID=" + ID + "]");
    }

    /// <summary>
    /// Clears the caller's list and then adds, in table order, the child at groupIndex of every
    /// quest whose group has a QuestTargetID equal to questTargetId. The list is reused rather than
    /// allocated, so the caller keeps ownership.
    /// </summary>
    public static void GetQuestTableQuestGroupNodesByTargetID(List<B1DataNode> questGroupNodes, uint questTargetId, int groupIndex)
    {
        questGroupNodes.Clear();

        B1DataNode rootNode = B1DataContainer.Instance.GetRootNode("QuestTable");
        for (int i = 0; i < rootNode.GetChildNodeCount(); ++i)
        {
            B1DataNode questNode = rootNode.GetNode(i);

            // Quests with fewer groups than groupIndex + 1 are skipped, so a short quest row
            // cannot cause an out-of-range read.
            if (groupIndex < questNode.GetChildNodeCount())
            {
                B1DataNode questGroupNode = questNode.GetNode(groupIndex);
                uint questTargetIdInDatatable = GetUIntAttribute(questGroupNode, "QuestTargetID");
                if (questTargetIdInDatatable.Equals(questTargetId))
                {
                    B1DataNode node = questNode.GetNode(groupIndex);
                    questGroupNodes.Add(node);
                }
            }
        }
    }
    
    /// <summary>
    /// Reads the Type column of one quest group, and returns 0 when GetQuestTableQuestGroupNode
    /// yields null.
    /// </summary>
    public static int GetQuestTableType(uint ID, int groupIndex)
    {
        B1DataNode node = GetQuestTableQuestGroupNode(ID, groupIndex);
        
        if (node != null)
        {
            return GetIntAttribute(node, "Type");
        }
        
        return 0;
    }

    /// <summary>
    /// Clears idList and then appends every quest's ID in root child order. Any duplicate IDs in
    /// the data are added as they appear.
    /// </summary>
    public static void GetQuestTableIDList(List<uint> idList)
    {
        idList.Clear();

        B1DataNode rootNode = B1DataContainer.Instance.GetRootNode("QuestTable");
        for (int i = 0; i < rootNode.GetChildNodeCount(); ++i)
        {
            B1DataNode node = rootNode.GetNode(i);
            uint id = GetUIntAttribute(node, "ID");
            idList.Add(id);
        }
    }

    /// <summary>
    /// groupIndex is passed to GetNode without checking it against the quest's child count, so
    /// callers must keep it in range. Only a missing quest row returns null here.
    /// </summary>
    public static B1DataNode GetQuestTableQuestGroupNode(uint ID, int groupIndex)
    {
        B1DataNode node = GetQuestTableQuestNode(ID);
        if (node != null)
        {
            B1DataNode group = node.GetNode(groupIndex);
            return group;
        }
        
        return null;
    }
    #endregion // Quest
    
    /// <summary>
    /// Resolves a row under QuestTargetIDTable with element name Quest by its ID attribute.
    /// </summary>
    public static B1DataNode GetQuestTargetIDTableQuestTargetNode(uint ID)
    {
        return GetNode("QuestTargetIDTable.Quest[@ID=" + ID + "]");
    }

    /// <summary>
    /// Always reads from the QuestTarget row with ID 1. attributeName picks the column, and the
    /// method returns 0 if that row is missing.
    /// </summary>
    public static uint GetQuestTargetIDTableQuestTargetID(string attributeName)
    {
        B1DataNode node = (GetNode("QuestTargetIDTable.QuestTarget[@ID=" + 1 + "]"));

        if (node != null)
        {
            return GetUIntAttribute(node, attributeName);
        }

        return 0;
    }

    #region QuestGroupNodeAttribute
    /// <summary>
    /// The QuestGroupNodeAttribute getters take a group node from GetQuestTableQuestGroupNode or
    /// GetQuestTableQuestGroupNodesByTargetID, not a quest row.
    /// </summary>
    public static bool GetQuestTableVisible(B1DataNode questGroupNode)
    {
        return GetBoolAttribute(questGroupNode, "Visible");
    }

    public static uint GetQuestTableQuestTargetID(B1DataNode questGroupNode)
    {
        return GetUIntAttribute(questGroupNode, "QuestTargetID");
    }

    public static uint GetQuestTablePlayerExpItemTableID(B1DataNode questGroupNode)
    {
        return GetUIntAttribute(questGroupNode, "PlayerExpItemTableId");
    }

    public static uint GetQuestTableGoldItemTableId(B1DataNode questGroupNode)
    {
        return GetUIntAttribute(questGroupNode, "GoldItemTableId");
    }
    
    public static uint GetQuestTableCashItemTableId(B1DataNode questGroupNode)
    {
        return GetUIntAttribute(questGroupNode, "CashItemTableId");
    }
    
    public static int GetQuestTableCashReward(B1DataNode questGroupNode)
    {
        return GetIntAttribute(questGroupNode, "CashReward");
    }
    
    public static uint GetQuestTableShieldItemTableId(B1DataNode questGroupNode)
    {
        return GetUIntAttribute(questGroupNode, "ShieldItemTableId");
    }
    
    public static string GetQuestTableRewardTitle(B1DataNode questGroupNode)
    {
        return GetSystemMessage(GetUIntAttribute(questGroupNode, "RewardTitleLinkID"));
    }

    public static string GetQuestTableRewardDesc(B1DataNode questGroupNode)
    {
        return GetSystemMessage(GetUIntAttribute(questGroupNode, "RewardDescLinkID"));
    }

    /// <summary>
    /// IsLimitDayActive is a flag column read from the quest group node.
    /// </summary>
    public static bool GetQuestTableIsLimitDayActive(B1DataNode questGroupNode)
    {
        return GetBoolAttribute(questGroupNode, "IsLimitDayActive");
    }

    public static int GetQuestTableGoalValue(B1DataNode questGroupNode)
    {
        return GetIntAttribute(questGroupNode, "GoalValue");
    }

    public static string GetQuestTableRewardItemDesc(B1DataNode questGroupNode)
    {
        return GetSystemMessage(GetUIntAttribute(questGroupNode, "RewardItemDescLinkID"));
    }

    public static bool GetQuestTableIsNeedActiveQuest(B1DataNode questGroupNode)
    {
        return GetBoolAttribute(questGroupNode, "IsNeedActiveQuest");
    }

    public static string GetQuestTableActiveRewardDesc(B1DataNode questGroupNode)
    {
        return GetSystemMessage(GetUIntAttribute(questGroupNode, "ActiveRewardDescLinkID"));
    }

    #endregion // QuestGroupNodeAttribute

    /// <summary>
    /// Reads the SubValue column from a quest group node, read separately from GoalValue.
    /// </summary>
    public static int GetQuestTableSubValue(B1DataNode questGroupNode)
    {
        return GetIntAttribute(questGroupNode, "SubValue");
    }
    
    #region Tutorial
    /// <summary>
    /// Resolves one tutorial by its ID. Its child nodes are the individual steps.
    /// </summary>
    public static B1DataNode GetTutorialTableTutorialNode(uint tableId)
    {
        return GetNode("TutorialTable.Tutorial[@ID=" + tableId + "]");
    }
    
    /// <summary>
    /// Returns null when the tutorial is missing or stepIndex is at or past the step count. Only
    /// the upper bound is checked.
    /// </summary>
    public static B1DataNode GetTutorialTableTutorialNode(uint tableId, int tutorialStepIndex)
    {
        B1DataNode tableNode = GetTutorialTableTutorialNode(tableId);
        
        if (tableNode != null && tutorialStepIndex < tableNode.GetChildNodeCount())
        {
            B1DataNode node = tableNode.GetNode(tutorialStepIndex);
            return node;
        }
        
        return null;
    }
    
    /// <summary>
    /// The step count is the number of child nodes, and 0 when the tutorial is missing. Valid step
    /// indices are 0 to count - 1.
    /// </summary>
    public static int GetTutorialTableStepCount(uint tableId)
    {
        B1DataNode tableNode = GetTutorialTableTutorialNode(tableId);
        
        if (tableNode != null)
        {
            return tableNode.GetChildNodeCount();
        }
        
        return 0;
    }
    
    /// <summary>
    /// Returns 0 when the step cannot be resolved, so a DescLinkID of 0 also stands for a missing
    /// step.
    /// </summary>
    public static uint GetTutorialTableDescLinkID(uint tableId, int stepIndex)
    {
        B1DataNode node = GetTutorialTableTutorialNode(tableId, stepIndex);
        
        if (node != null)
        {
            return GetUIntAttribute(node, "DescLinkID");
        }
        
        return 0;
    }
    #endregion // Tutorial

    #region ItemInvenExtendTable
    /// <summary>
    /// Inventory extension rows are keyed by their ExtendLevel attribute.
    /// </summary>
    public static B1DataNode GetItemInvenExtendTableInvenNode(int extendLevel)
    {
        return GetNode("ItemInvenExtendTable.ItemInvenExtend[@ExtendLevel=" + extendLevel + "]");
    }
    
    /// <summary>
    /// InvenCount for the given extend level, or 0 when that level has no row.
    /// </summary>
    public static int GetItemInvenExtendTableInvenCount(int extendLevel)
    {
        B1DataNode node = GetItemInvenExtendTableInvenNode(extendLevel);
        
        if (node != null)
        {
            return GetIntAttribute(node, "InvenCount");
        }
        
        return 0;
    }
    
    public static int GetItemInvenExtendTableExtendPrice(int extendLevel)
    {
        B1DataNode node = GetItemInvenExtendTableInvenNode(extendLevel);
        
        if (node != null)
        {
            return GetIntAttribute(node, "ExtendPrice");
        }
        
        return 0;
    }

    /// <summary>
    /// Unlike the other getters here, a missing row returns 1 rather than 0.
    /// </summary>
    public static int GetItemInvenExtendTableExtendLevelMax(int extendLevel)
    {
        B1DataNode node = GetItemInvenExtendTableInvenNode(extendLevel);
        
        if (node != null)
        {
            return GetIntAttribute(node, "ExtendLevelMax");
        }
        
        return 1;
    }
    #endregion // ItemInvenExtendTable

    #region StoryTable
    /// <summary>
    /// Returns the StoryTable root directly from the data container rather than through a GetNode
    /// path.
    /// </summary>
    public static B1DataNode GetStoryTableNode()
    {
        return B1DataContainer.Instance.GetRootNode("StoryTable");
    }
    
    public static B1DataNode GetStoryTableStoryNode(uint tableId)
    {
        return GetNode("StoryTable.Story[@ID=" + tableId + "]");
    }
    
    /// <summary>
    /// Same bounds rule as the tutorial step lookup. It returns null for a missing story or a
    /// stepIndex at or past the child count.
    /// </summary>
    public static B1DataNode GetStoryTableStoryStepNode(uint tableId, int stepIndex)
    {
        B1DataNode tableNode = GetStoryTableStoryNode(tableId);
        
        if (tableNode != null && stepIndex < tableNode.GetChildNodeCount())
        {
            B1DataNode node = tableNode.GetNode(stepIndex);
            return node;
        }
        
        return null;
    }

    /// <summary>
    /// The step count is the story's child node count, and 0 when the story is missing.
    /// </summary>
    public static int GetStoryTableStepCount(uint tableId)
    {
        B1DataNode tableNode = GetStoryTableStoryNode(tableId);
        
        if (tableNode != null)
        {
            return tableNode.GetChildNodeCount();
        }
        
        return 0;
    }
    
    /// <summary>
    /// Returns 0 for an unresolvable step. Otherwise it returns the step's raw DescLinkID, which
    /// callers can pass to GetSystemMessage.
    /// </summary>
    public static uint GetStoryTableDescLinkID(uint tableId, int stepIndex)
    {
        B1DataNode node = GetStoryTableStoryStepNode(tableId, stepIndex);
        
        if (node != null)
        {
            return GetUIntAttribute(node, "DescLinkID");
        }
        
        return 0;
    }
    #endregion // StoryTable
}
