/*
 * Static read-only accessors over B1DataNode data tables for the conquest, daily, adventure,
 * infinity, NPC and obstacle data. Table-level methods fetch a root node by name or by a built
 * path through GetNode, then pick a row by child index or by scanning rows for an attribute value.
 * Row-level getters take that row node and read one named attribute through GetIntAttribute,
 * GetUIntAttribute, GetStringAttribute, GetBoolAttribute or the array variants; attributes ending
 * in LinkID are often passed through GetSystemMessage to get display text. The methods keep no
 * state of their own; the one shared object they touch is B1StringHelper.StrBuilder, used to build
 * lookup paths. Callers are expected to fetch a row node first and hand it to the field getters,
 * which do not check it for null.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class B1DataNodeHelper
{
	/// <summary>
	/// Dispatches on difficulty: 0, 1 and 2 each go to their own attribute getter, and any other
	/// value, including a negative one, returns 0 rather than failing. For example diffIndex 1
	/// reads Diff1RandomStageStartIndex from stageNode. A new difficulty needs both a new getter
	/// and a new branch here and in the end-index method below, or it will silently get 0.
	/// </summary>
	public static int GetConquestModeTableDiffRandomStageStartIndex(B1DataNode stageNode, int diffIndex)
	{
		if (diffIndex == 0)
		{
			return GetConquestModeTableDiff0RandomStageStartIndex(stageNode);
		}
		if (diffIndex == 1)
		{
			return GetConquestModeTableDiff1RandomStageStartIndex(stageNode);
		}
		if (diffIndex == 2)
		{
			return GetConquestModeTableDiff2RandomStageStartIndex(stageNode);
		}
		return 0;
	}

	/// <summary>
	/// Mirrors the start-index dispatcher: the same three difficulties map to their EndIndex
	/// attributes, and every other diffIndex returns 0. Keep the two dispatchers in step so that a
	/// start and end pair always comes from the same difficulty.
	/// </summary>
	public static int GetConquestModeTableDiffRandomStageEndIndex(B1DataNode stageNode, int diffIndex)
	{
		if (diffIndex == 0)
		{
			return GetConquestModeTableDiff0RandomStageEndIndex(stageNode);
		}
		if (diffIndex == 1)
		{
			return GetConquestModeTableDiff1RandomStageEndIndex(stageNode);
		}
		if (diffIndex == 2)
		{
			return GetConquestModeTableDiff2RandomStageEndIndex(stageNode);
		}
		return 0;
	}

	/// <summary>
	/// The per-difficulty getters read the stored start or end index unchanged; no clamping or
	/// ordering check between start and end is done here.
	/// </summary>
	public static int GetConquestModeTableDiff1RandomStageStartIndex(B1DataNode stageNode)
	{
		int startIndex = GetIntAttribute(stageNode, "Diff1RandomStageStartIndex");
		return startIndex;
	}

	public static int GetConquestModeTableDiff1RandomStageEndIndex(B1DataNode stageNode)
	{
		int endIndex = GetIntAttribute(stageNode, "Diff1RandomStageEndIndex");
		return endIndex;
	}

	public static int GetConquestModeTableDiff2RandomStageStartIndex(B1DataNode stageNode)
	{
		int startIndex = GetIntAttribute(stageNode, "Diff2RandomStageStartIndex");
		return startIndex;
	}

	public static int GetConquestModeTableDiff2RandomStageEndIndex(B1DataNode stageNode)
	{
		int endIndex = GetIntAttribute(stageNode, "Diff2RandomStageEndIndex");
		return endIndex;
	}

	/// <summary>
	/// The revival popup texts are stored as message link IDs; each getter reads the unsigned ID
	/// and resolves it through GetSystemMessage, so callers receive display text rather than the
	/// ID.
	/// </summary>
	public static string GetConquestModeTableRevivalPopupTitle(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalPopupTitleLinkID"));
	}

	public static string GetConquestModeTableRevivalPopupDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalPopupDescLinkID"));
	}

	public static string GetConquestModeTableRevivalResultDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalResultDescLinkID"));
	}

	/// <summary>
	/// Icon names are returned as raw attribute strings, with no message lookup, unlike the title
	/// and description getters around them.
	/// </summary>
	public static string GetConquestModeTableRevivalAdsIconName(B1DataNode stageNode)
	{
		return GetStringAttribute(stageNode, "RevivalAdsIconName");
	}

	public static string GetConquestModeTableRevivalAdsTitle(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalAdsTitleLinkID"));
	}

	public static string GetConquestModeTableRevivalAdsDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalAdsDescLinkID"));
	}

	public static string GetConquestModeTableRevivalCashIconName(B1DataNode stageNode)
	{
		return GetStringAttribute(stageNode, "RevivalCashIconName");
	}

	public static string GetConquestModeTableRevivalCashTitle(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalCashTitleLinkID"));
	}

	public static string GetConquestModeTableRevivalCashDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "RevivalCashDescLinkID"));
	}

	/// <summary>
	/// Revival time and cash count are plain integer attributes read from the same stage node as
	/// the revival texts.
	/// </summary>
	public static int GetConquestModeTableRevivalTimeSec(B1DataNode stageNode)
	{
		int revivalTimeSec = GetIntAttribute(stageNode, "RevivalTimeSec");
		return revivalTimeSec;
	}

	public static int GetConquestModeTableRevivalCashCount(B1DataNode stageNode)
	{
		int revivalCashCount = GetIntAttribute(stageNode, "RevivalCashCount");
		return revivalCashCount;
	}

	/// <summary>
	/// Root of the daily mode data; every daily lookup below starts by fetching this node by name.
	/// </summary>
	public static B1DataNode GetDailyModeTable()
	{
		return GetNode("DailyModeTable");
	}

	/// <summary>
	/// Picks a day row by its position in the table, not by its DayOfWeek value; the index is
	/// passed to GetNode without a bounds check here. Returns null only when the table itself is
	/// missing.
	/// </summary>
	public static B1DataNode GetDailyModeTableDayNode(int dayIndex)
	{
		B1DataNode table = GetDailyModeTable();
		if (table != null)
		{
			B1DataNode itemNode = table.GetNode(dayIndex);
			return itemNode;
		}
		return null;
	}

	/// <summary>
	/// Linear scan over all day rows comparing each row's DayOfWeek attribute with the argument.
	/// The first matching row wins, so if two rows share a DayOfWeek the later one is never
	/// returned. No match, or no table, gives null.
	/// </summary>
	public static B1DataNode GetDailyModeTableDayNodeByDayOfWeek(int dayOfWeek)
	{
		B1DataNode table = GetDailyModeTable();
		if (table != null)
		{
			for (int i = 0; i < table.GetChildNodeCount(); ++i)
			{
				B1DataNode itemNode = table.GetNode(i);
				int currDayOfWeek = GetDailyModeTableDayOfWeek(itemNode);
				if (currDayOfWeek == dayOfWeek)
				{
					return itemNode;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Selects a difficulty row of a day by child index; the index is passed straight to GetNode
	/// and dayDataNode must not be null.
	/// </summary>
	public static B1DataNode GetDailyModeTableDayDifficultyNode(B1DataNode dayDataNode, int difficultyIndex)
	{
		B1DataNode difficultyNode = dayDataNode.GetNode(difficultyIndex);
		return difficultyNode;
	}

	/// <summary>
	/// Walks the difficulty rows from the last one down and returns the first whose
	/// StageOpenPlayerLevel is at or below playerLevel, so the result is the highest-positioned row
	/// the player has unlocked. Example with open levels 1, 10, 20 and player level 15: row 2 fails
	/// (15 &lt; 20), row 1 passes (15 &gt;= 10) and is returned. If no row passes, for example
	/// player level 0, the loop ends and row 0 is returned instead of null.
	/// </summary>
	public static B1DataNode GetDailyModeTableDayDifficultyNodeByPlayerLevel(B1DataNode dayDataNode, int playerLevel)
	{
		B1DataNode resultDifficultyDataNode = null;
		for (int i = dayDataNode.GetChildNodeCount() - 1; i >= 0; --i)
		{
			resultDifficultyDataNode = dayDataNode.GetNode(i);
			int stageOpenPlayerLevel = GetDailyModeTableStageOpenPlayerLevel(resultDifficultyDataNode);
			if (playerLevel >= stageOpenPlayerLevel)
			{
				return resultDifficultyDataNode;
			}
		}
		// Fallback when the player is below every open level: the first difficulty row is returned
		// so callers always get a row while the day has children.
		resultDifficultyDataNode = dayDataNode.GetNode(0);
		return resultDifficultyDataNode;
	}

	/// <summary>
	/// Same downward scan as the node version, but returns the child index; the fallback is index
	/// 0, so both methods agree on which row they pick for the same inputs. With open levels 1, 10,
	/// 20 and player level 25, the first check at index 2 passes and 2 is returned.
	/// </summary>
	public static int GetDailyModeTableDayDifficultyIndexByPlayerLevel(B1DataNode dayDataNode, int playerLevel)
	{
		B1DataNode resultDifficultyDataNode = null;
		for (int i = dayDataNode.GetChildNodeCount() - 1; i >= 0; --i)
		{
			resultDifficultyDataNode = dayDataNode.GetNode(i);
			int stageOpenPlayerLevel = GetDailyModeTableStageOpenPlayerLevel(resultDifficultyDataNode);
			if (playerLevel >= stageOpenPlayerLevel)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Number of day rows, or 0 when the daily table is missing, so a loop bounded by this count
	/// does nothing in that case.
	/// </summary>
	public static int GetDailyModeTableDayCount()
	{
		B1DataNode dailyModeTable = GetDailyModeTable();
		if (dailyModeTable != null)
		{
			return dailyModeTable.GetChildNodeCount();
		}
		return 0;
	}

	/// <summary>
	/// DayOfWeek is read as a plain integer; the scan in GetDailyModeTableDayNodeByDayOfWeek
	/// compares against this value directly.
	/// </summary>
	public static int GetDailyModeTableDayOfWeek(B1DataNode dayOfWeekNode)
	{
		int dayOfWeek = GetIntAttribute(dayOfWeekNode, "DayOfWeek");
		return dayOfWeek;
	}

	/// <summary>
	/// Returns the raw day-name link ID; unlike the stage-name getter below, the caller must
	/// resolve it to text itself.
	/// </summary>
	public static uint GetDailyModeTableDayNameLinkID(B1DataNode stageNode)
	{
		uint stageNameLinkID = GetUIntAttribute(stageNode, "DayNameLinkID");
		return stageNameLinkID;
	}

	/// <summary>
	/// Reads StageNameLinkID and resolves it through GetSystemMessage, so the result is display
	/// text.
	/// </summary>
	public static string GetDailyModeTableStageName(B1DataNode stageNode)
	{
		uint stageNameLinkID = GetUIntAttribute(stageNode, "StageNameLinkID");
		string stageName = GetSystemMessage(stageNameLinkID);
		return stageName;
	}

	/// <summary>
	/// Difficulty name, lock description and play-limit description are returned as unresolved link
	/// IDs, while icon and background image names are returned as stored strings.
	/// </summary>
	public static uint GetDailyModeTableDifficultyNameLinkID(B1DataNode stageNode)
	{
		uint difficultyNameLinkID = GetUIntAttribute(stageNode, "DifficultyNameLinkID");
		return difficultyNameLinkID;
	}

	public static string GetDailyModeTableDifficultyIconName(B1DataNode stageNode)
	{
		string difficultyIconName = GetStringAttribute(stageNode, "DifficultyIconName");
		return difficultyIconName;
	}

	/// <summary>
	/// Reads the background image name from DifficultyBGImageName.
	/// </summary>
	public static string GetDailyModeTableDifficultyBGImageName(B1DataNode stageNode)
	{
		var difficultyIconName = GetStringAttribute(stageNode, "DifficultyBGImageName");
		return difficultyIconName;
	}

	/// <summary>
	/// StartLinkID is returned as a raw unsigned value with no message lookup.
	/// </summary>
	public static uint GetDailyModeTableStartLinkID(B1DataNode stageNode)
	{
		uint eventLineID = GetUIntAttribute(stageNode, "StartLinkID");
		return eventLineID;
	}

	/// <summary>
	/// Experience and shield values are plain integer reads from the difficulty row.
	/// </summary>
	public static int GetDailyModeTablePlayerEXP(B1DataNode stageNode)
	{
		int playerEXP = GetIntAttribute(stageNode, "PlayerEXP");
		return playerEXP;
	}

	public static int GetDailyModeTableCharEXP(B1DataNode stageNode)
	{
		int charEXP = GetIntAttribute(stageNode, "CharEXP");
		return charEXP;
	}

	public static int GetDailyModeTableShieldCount(B1DataNode stageNode)
	{
		int shieldCount = GetIntAttribute(stageNode, "ShieldCount");
		return shieldCount;
	}

	public static uint GetDailyModeTableLockDescLinkId(B1DataNode stageNode)
	{
		uint lockDescLinkId = GetUIntAttribute(stageNode, "LockDescLinkID");
		return lockDescLinkId;
	}

	/// <summary>
	/// This is the level that the player-level scans above compare against; a row whose attribute
	/// is absent or unreadable affects which difficulty those scans choose.
	/// </summary>
	public static int GetDailyModeTableStageOpenPlayerLevel(B1DataNode stageNode)
	{
		int stageOpenPlayerLevel = GetIntAttribute(stageNode, "StageOpenPlayerLevel");
		return stageOpenPlayerLevel;
	}

	public static uint GetDailyModeTablePlayLimitDescLinkId(B1DataNode stageNode)
	{
		uint playLimitDescLinkId = GetUIntAttribute(stageNode, "PlayLimitDescLinkID");
		return playLimitDescLinkId;
	}

	/// <summary>
	/// The attribute read here is named PlayTicketBuy, without a LinkID suffix, yet its value is
	/// treated as a message link ID and resolved to text.
	/// </summary>
	public static string GetDailyModeTablePlayTicketBuyDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "PlayTicketBuy"));
	}

	/// <summary>
	/// Prefab name is returned as the stored string.
	/// </summary>
	public static string GetDailyModeTableStagePrefabName(B1DataNode stageNode)
	{
		string stagePrefabName = GetStringAttribute(stageNode, "StagePrefabName");
		return stagePrefabName;
	}

	/// <summary>
	/// The minimum and maximum monster levels are separate integer attributes; nothing here checks
	/// that min is at most max.
	/// </summary>
	public static int GetDailyModeTableMonsterLevelMin(B1DataNode stageNode)
	{
		int monsterLevelMin = GetIntAttribute(stageNode, "MonsterLevelMin");
		return monsterLevelMin;
	}

	public static int GetDailyModeTableMonsterLevelMax(B1DataNode stageNode)
	{
		int monsterLevelMax = GetIntAttribute(stageNode, "MonsterLevelMax");
		return monsterLevelMax;
	}

	/// <summary>
	/// Reads MonsterLevelDescLinkID and resolves it to display text.
	/// </summary>
	public static string GetDailyModeTableMonsterLevelDesc(B1DataNode stageNode)
	{
		string monsterLevelDesc = GetSystemMessage(GetUIntAttribute(stageNode, "MonsterLevelDescLinkID"));
		return monsterLevelDesc;
	}

	/// <summary>
	/// DailyFreePlayCount is a plain integer read.
	/// </summary>
	public static int GetDailyModeTableDailyFreePlayCount(B1DataNode stageNode)
	{
		int dailyFreePlayCount = GetIntAttribute(stageNode, "DailyFreePlayCount");
		return dailyFreePlayCount;
	}

	/// <summary>
	/// PlayCashCountList is read as an integer array; its length and indexing meaning are defined
	/// by the data, not by this method.
	/// </summary>
	public static int[] GetDailyModeTablePlayCashCountList(B1DataNode stageNode)
	{
		int[] playCashCountList = GetIntArrayAttribute(stageNode, "PlayCashCountList");
		return playCashCountList;
	}

	/// <summary>
	/// Reward icon names are returned as stored strings; the reward counts and item table IDs below
	/// are plain numeric reads.
	/// </summary>
	public static string GetDailyModeTableRewardItemIconName(B1DataNode stageNode)
	{
		string rewardItemIconName = GetStringAttribute(stageNode, "RewardItemIconName");
		return rewardItemIconName;
	}

	public static string GetDailyModeTableFirstRewardItemIconName(B1DataNode stageNode)
	{
		string firstRewardItemIconName = GetStringAttribute(stageNode, "FirstRewardItemIconName");
		return firstRewardItemIconName;
	}

	public static int GetDailyModeTableRewardItemTotalCount(B1DataNode stageNode)
	{
		int rewardItemTotalCount = GetIntAttribute(stageNode, "RewardItemTotalCount");
		return rewardItemTotalCount;
	}

	public static int GetDailyModeTableStageDropRewardBoxCount(B1DataNode stageNode)
	{
		int stageDropRewardBoxCount = GetIntAttribute(stageNode, "StageDropRewardBoxCount");
		return stageDropRewardBoxCount;
	}

	public static uint GetDailyModeTableFirstRewardItemTableId(B1DataNode stageNode)
	{
		uint firstRewardItemTableId = GetUIntAttribute(stageNode, "FirstRewardItemTableId");
		return firstRewardItemTableId;
	}

	public static int GetDailyModeTableFirstRewardItemCount(B1DataNode stageNode)
	{
		int firstRewardItemCount = GetIntAttribute(stageNode, "FirstRewardItemCount");
		return firstRewardItemCount;
	}

	/// <summary>
	/// The continue reward IDs come back as an unsigned array, paired with the single count read by
	/// GetDailyModeTableContinueRewardItemCount.
	/// </summary>
	public static uint[] GetDailyModeTableContinueRewardItemTableIdList(B1DataNode stageNode)
	{
		uint[] continueRewardItemTableIdList = GetUIntArrayAttribute(stageNode, "ContinueRewardItemTableIdList");
		return continueRewardItemTableIdList;
	}

	public static int GetDailyModeTableContinueRewardItemCount(B1DataNode stageNode)
	{
		int continueRewardItemCount = GetIntAttribute(stageNode, "ContinueRewardItemCount");
		return continueRewardItemCount;
	}

	/// <summary>
	/// Stage totals for gold and experience are plain integer reads.
	/// </summary>
	public static int GetDailyModeTableStageTotalDropGold(B1DataNode stageNode)
	{
		int stageTotalDropGold = GetIntAttribute(stageNode, "StageTotalDropGold");
		return stageTotalDropGold;
	}

	public static int GetDailyModeTableStageTotalPlayerEXP(B1DataNode stageNode)
	{
		int stageTotalPlayerEXP = GetIntAttribute(stageNode, "StageTotalPlayerEXP");
		return stageTotalPlayerEXP;
	}

	public static int GetDailyModeTableStageTotalCharEXP(B1DataNode stageNode)
	{
		int stageTotalCharEXP = GetIntAttribute(stageNode, "StageTotalCharEXP");
		return stageTotalCharEXP;
	}

	/// <summary>
	/// The three Arcstone getters differ only in the attribute suffix 1, 2 or 3.
	/// </summary>
	public static uint GetDailyModeTableArcstone1ItemTableId(B1DataNode stageNode)
	{
		uint arcstone1ItemTableId = GetUIntAttribute(stageNode, "Arcstone1ItemTableId");
		return arcstone1ItemTableId;
	}

	public static uint GetDailyModeTableArcstone2ItemTableId(B1DataNode stageNode)
	{
		uint arcstone2ItemTableId = GetUIntAttribute(stageNode, "Arcstone2ItemTableId");
		return arcstone2ItemTableId;
	}

	public static uint GetDailyModeTableArcstone3ItemTableId(B1DataNode stageNode)
	{
		uint arcstone3ItemTableId = GetUIntAttribute(stageNode, "Arcstone3ItemTableId");
		return arcstone3ItemTableId;
	}

	/// <summary>
	/// Guards the upper bound against the child count, so an index at or past the end returns null;
	/// a negative index is not rejected here and goes to GetNode as is. A missing table also
	/// returns null.
	/// </summary>
	public static B1DataNode GetAdventureModePlayCountResetTableNode(int index)
	{
		B1DataNode table = GetAdventureModePlayCountResetTable();
		if (table != null && index < table.GetChildNodeCount())
		{
			B1DataNode node = table.GetNode(index);
			return node;
		}
		return null;
	}

	/// <summary>
	/// The maximum reset count equals the number of rows, so valid row indexes for the price lookup
	/// run from 0 to this value minus one; with no table it is 0.
	/// </summary>
	public static int GetAdventureModePlayCountResetTableResetCountMax()
	{
		B1DataNode table = GetAdventureModePlayCountResetTable();
		if (table != null)
		{
			return table.GetChildNodeCount();
		}
		return 0;
	}

	/// <summary>
	/// Looks up the reset row, then reads the price column for the difficulty: 0 reads PriceDiff0,
	/// 1 reads PriceDiff1, 2 reads PriceDiff2. A missing row, an out-of-range index or any other
	/// diffIndex returns 0, which callers cannot tell apart from a stored price of 0.
	/// </summary>
	public static int GetAdventureModePlayCountResetTablePrice(int index, int diffIndex)
	{
		B1DataNode node = GetAdventureModePlayCountResetTableNode(index);
		if (node != null)
		{
			if (diffIndex == 0)
			{
				int price0 = GetIntAttribute(node, "PriceDiff0");
				return price0;
			}
			else if (diffIndex == 1)
			{
				int price1 = GetIntAttribute(node, "PriceDiff1");
				return price1;
			}
			else if (diffIndex == 2)
			{
				int price2 = GetIntAttribute(node, "PriceDiff2");
				return price2;
			}
		}
		return 0;
	}

	/// <summary>
	/// Root of the adventure reset table, fetched by name; the node and count methods above go
	/// through it.
	/// </summary>
	public static B1DataNode GetAdventureModePlayCountResetTable()
	{
		return GetNode("AdventureModePlayCountResetTable");
	}

	public static B1DataNode GetAdventureModeRankTypeTableRankTypeNode(uint ID)
	{
		string path = B1StringHelper.StrBuilder.Append("AdventureModeRankTypeTable.RankType[@ID=").Append(ID).Append("]").ToString();
		return GetNode(path);
	}

	/// <summary>
	/// Same path as the node lookup, then reads the named attribute as unsigned. A missing node
	/// returns 0, so a stored 0 and a missing row look the same to the caller.
	/// </summary>
	public static uint GetAdventureModeRankTypeTableRankType(uint ID, string attributeName)
	{
		string path = B1StringHelper.StrBuilder.Append("AdventureModeRankTypeTable.RankType[@ID=").Append(ID).Append("]").ToString();
		B1DataNode node = GetNode(path);
		if (node != null)
		{
			return GetUIntAttribute(node, attributeName);
		}

		return 0;
	}

	/// <summary>
	/// Two-step lookup: the group path selects the member whose MemberID matches inside the group
	/// whose ID matches, its MemberTemplateID is read, and that ID selects the NpcTable row whose
	/// Name is returned. Neither lookup result is checked for null before being read.
	/// </summary>
	public static string GetNpcName(uint GroupID, uint MemberID)
	{
		// NpcGroup
		string path = B1StringHelper.StrBuilder.Append("NpcGroup.Group[@ID=").Append(GroupID).Append("].Member[@MemberID=").Append(MemberID).Append("]").ToString();
		B1DataNode node = GetNode(path);
		uint templateID = GetUIntAttribute(node, "MemberTemplateID");

		B1DataNode node2 = GetNode(B1StringHelper.StrBuilder.Append("NpcTable.Npc[@ID=").Append(templateID).Append("]").ToString());

		return GetStringAttribute(node2, "Name");
	}

	/// <summary>
	/// Levels are 1-based: a level from 1 to the child count maps to child level minus one, so with
	/// three level rows level 3 gives child 2. Level 0, negative levels, levels past the count, or
	/// a missing NPC node give null.
	/// </summary>
	public static B1DataNode GetNPCTableLevelNode(string npcName, int level)
	{
		B1DataNode tableNode = GetNode(B1StringHelper.StrBuilder.Append(NpcTableNPCName).Append(npcName).Append("]").ToString());

		if (tableNode != null && level >= 1 && level <= tableNode.GetChildNodeCount())
		{
			// NPC 테이블이 1부터 시작하므로
			B1DataNode levelNode = tableNode.GetNode(level - 1);
			return levelNode;
		}
		return null;
	}

	/// <summary>
	/// Same 1-based level mapping as the name overload, but the NPC row is found through the
	/// NpcTableNPCId path prefix with the numeric ID.
	/// </summary>
	public static B1DataNode GetNPCTableLevelNode(uint ID, int level)
	{
		B1DataNode tableNode = GetNode(B1StringHelper.StrBuilder.Append(NpcTableNPCId).Append(ID).Append(']').ToString());

		if (tableNode != null && level >= 1 && level <= tableNode.GetChildNodeCount())
		{
			// NPC 테이블이 1부터 시작
			B1DataNode levelNode = tableNode.GetNode(level - 1);
			return levelNode;
		}
		return null;
	}

	/// <summary>
	/// Finds the node for the name and reads the ID attribute from its parent, not from the node
	/// itself. When the node or its parent is missing, uint.MaxValue is returned as the not-found
	/// value, so callers should test for it rather than for 0.
	/// </summary>
	public static uint GetNPCTableID(string npcName)
	{
		B1DataNode tableNode = GetNode(B1StringHelper.StrBuilder.Append(NpcTableNPCName).Append(npcName).Append(']').ToString());

		if (tableNode != null && tableNode._ParentNode != null)
		{
			uint ID = GetUIntAttribute(tableNode._ParentNode, "ID");
			return ID;
		}

		return uint.MaxValue;
	}

	/// <summary>
	/// Root of the infinity mode stage table, fetched by name.
	/// </summary>
	public static B1DataNode GetInfinityModeTable()
	{
		return GetNode("InfinityModeTable");
	}

	/// <summary>
	/// Null-safe child count: a null table node gives 0.
	/// </summary>
	public static int GetInfinityModeTableStageNodeCount(B1DataNode infinityModeTableNode)
	{
		if (infinityModeTableNode != null)
		{
			return infinityModeTableNode.GetChildNodeCount();
		}
		return 0;
	}

	/// <summary>
	/// Returns the stage row at the given position; the index is not range-checked here and only a
	/// missing table yields null.
	/// </summary>
	public static B1DataNode GetInfinityModeTableStageNode(int index)
	{
		B1DataNode infinityModeTable = GetInfinityModeTable();
		if (infinityModeTable != null)
		{
			B1DataNode stageNode = infinityModeTable.GetNode(index);
			return stageNode;
		}
		return null;
	}

	/// <summary>
	/// The stage getters that follow each read one attribute from a stage row; the text getter
	/// resolves StageNameLinkID through GetSystemMessage.
	/// </summary>
	public static string GetInfinityModeTableStagePrefabName(B1DataNode stageDataNode)
	{
		return GetStringAttribute(stageDataNode, "StagePrefabName");
	}

	public static string GetInfinityModeTableStageName(B1DataNode stageDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageDataNode, "StageNameLinkID"));
	}

	public static int GetInfinityModeTableStageTotalGold(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "StageTotalGold");
	}

	public static int GetInfinityModeTableAutoSkillGold(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "AutoSkillGold");
	}

	public static int GetInfinityModeTablePlayerEXP(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "PlayerEXP");
	}

	public static int GetInfinityModeTableShieldCount(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "ShieldCount");
	}

	/// <summary>
	/// The method name says reward box drop count, but the attribute read is
	/// StageDropRewardBoxCount.
	/// </summary>
	public static int GetInfinityModeTableRewardBoxDropCount(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "StageDropRewardBoxCount");
	}

	/// <summary>
	/// The star point maximum is read from the RankPointMax attribute, so this method and the data
	/// must keep that pairing if either is renamed.
	/// </summary>
	public static int GetInfinityModeTableStarPointMax(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "RankPointMax");
	}

	public static uint GetInfinityModeTableStarPointItemTableId(B1DataNode stageDataNode)
	{
		return GetUIntAttribute(stageDataNode, "StarPointItemTableId");
	}

	public static uint[] GetInfinityModeTableStarPointRewardBoxTableIdList(B1DataNode stageDataNode)
	{
		return GetUIntArrayAttribute(stageDataNode, "StarPointRewardBoxTableIdList");
	}

	public static string GetInfinityModeTableStarPointContinueGoldRewardIconName(B1DataNode stageDataNode)
	{
		return GetStringAttribute(stageDataNode, "StarPointContinueGoldRewardIconName");
	}

	public static uint GetInfinityModeTableStarPointContinueGoldRewardItemTableId(B1DataNode stageDataNode)
	{
		return GetUIntAttribute(stageDataNode, "StarPointContinueGoldRewardItemTableId");
	}

	public static uint GetInfinityModeTableCharExpItemTableId(B1DataNode stageDataNode)
	{
		return GetUIntAttribute(stageDataNode, "CharExpItemTableId");
	}

	public static int GetInfinityModeTableInfinityPointMax(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "InfinityPointMax");
	}

	public static uint GetInfinityModeTableInfinityPointItemTableId(B1DataNode stageDataNode)
	{
		return GetUIntAttribute(stageDataNode, "InfinityPointItemTableId");
	}

	/// <summary>
	/// The reward box ratio list and table ID list are read separately; any pairing of their
	/// elements by position is left to the caller.
	/// </summary>
	public static int[] GetInfinityModeTableRewardBoxRatioList(B1DataNode stageDataNode)
	{
		return GetIntArrayAttribute(stageDataNode, "RewardBoxRatioList");
	}

	public static uint[] GetInfinityModeTableRewardBoxTableIdList(B1DataNode stageDataNode)
	{
		return GetUIntArrayAttribute(stageDataNode, "RewardBoxTableIdList");
	}

	public static uint[] GetInfinityModeTableFixedRewardBoxTableIdList(B1DataNode stageDataNode)
	{
		return GetUIntArrayAttribute(stageDataNode, "FixedRewardBoxTableIdList");
	}

	/// <summary>
	/// GoalScoreList and GoalScoreRewardCashList are likewise two separate arrays read
	/// independently.
	/// </summary>
	public static int[] GetInfinityModeTableGoalScoreList(B1DataNode stageDataNode)
	{
		return GetIntArrayAttribute(stageDataNode, "GoalScoreList");
	}

	public static int[] GetInfinityModeTableGoalScoreRewardCashList(B1DataNode stageDataNode)
	{
		return GetIntArrayAttribute(stageDataNode, "GoalScoreRewardCashList");
	}

	/// <summary>
	/// Root of the infinity reward box table; the two RewardBoxNode overloads below take this node
	/// as their first argument.
	/// </summary>
	public static B1DataNode GetInfinityModeRewardBoxTable()
	{
		return GetNode("InfinityModeRewardBoxTable");
	}

	/// <summary>
	/// Treats id as 1-based: id 3 selects child 2. id 0 would give -1 and is clamped to child 0, so
	/// ids 0 and 1 both select the first box. Overload choice matters: an int argument goes to the
	/// index overload below, where 1 selects the second box.
	/// </summary>
	public static B1DataNode GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNode infinityModeRewardBoxTableNode, uint id)
	{
		B1DataNode rewardBoxDataNode = infinityModeRewardBoxTableNode.GetNode(Mathf.Max(0, (int)id - 1));
		return rewardBoxDataNode;
	}

	/// <summary>
	/// Treats index as 0-based and clamps negatives to 0, so -2 selects the first box; indexes past
	/// the end are passed to GetNode unchanged.
	/// </summary>
	public static B1DataNode GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNode infinityModeRewardBoxTableNode, int index)
	{
		B1DataNode rewardBoxDataNode = infinityModeRewardBoxTableNode.GetNode(Mathf.Max(0, index));
		return rewardBoxDataNode;
	}

	/// <summary>
	/// Selects a reward type row inside a box by child index, with no clamping or null check on
	/// RewardBoxNode.
	/// </summary>
	public static B1DataNode GetInfinityModeRewardBoxTableRewardBoxTypeNode(B1DataNode RewardBoxNode, int TypeIndex)
	{
		B1DataNode rewardBoxTypeDataNode = RewardBoxNode.GetNode(TypeIndex);
		return rewardBoxTypeDataNode;
	}

	/// <summary>
	/// Box slot name is resolved to text; several name getters below have both a raw link ID form
	/// and a resolved text form reading the same attribute.
	/// </summary>
	public static string GetInfinityModeRewardBoxTableBoxSlotNameLink(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "BoxSlotNameLinkID"));
	}

	public static uint GetInfinityModeRewardBoxTableNameLinkID(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "NameLinkID");
	}

	public static uint GetInfinityModeRewardBoxTableTitleNameLinkID(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "TitleNameLinkID");
	}

	public static uint GetInfinityModeRewardBoxTableUnlockStartNameLinkID(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "UnlockStartNameLinkID");
	}

	public static uint GetInfinityModeRewardBoxTableUnlockNameLinkID(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "UnlockNameLinkID");
	}

	/// <summary>
	/// Returns the raw OpenNowNameLinkID; the next method reads the same attribute and resolves it
	/// to text.
	/// </summary>
	public static uint GetInfinityModeRewardBoxTableOpenNowNameLinkID(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "OpenNowNameLinkID");
	}

	public static string GetInfinityModeRewardBoxTableOpenNowName(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "OpenNowNameLinkID"));
	}

	/// <summary>
	/// Raw and resolved forms of OpenNameLinkID, as with the open-now pair above.
	/// </summary>
	public static uint GetInfinityModeRewardBoxTableOpenNameLinkID(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "OpenNameLinkID");
	}

	public static string GetInfinityModeRewardBoxTableOpenName(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "OpenNameLinkID"));
	}

	/// <summary>
	/// The unlocking and ads descriptions are all resolved through GetSystemMessage from their link
	/// ID attributes.
	/// </summary>
	public static string GetInfinityModeRewardBoxTableAnotherBoxUnlockingDesc(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "AnotherBoxUnlockingDescNameLinkID"));
	}

	public static string GetInfinityModeRewardBoxTableUnlockingTimeDesc(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "UnlockingTimeDescNameLinkID"));
	}

	public static string GetInfinityModeRewardBoxTableOpenNowByAdsDesc(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "OpenNowByAdsDescLinkID"));
	}

	public static string GetInfinityModeRewardBoxTableUnlockTimeReduceByAdsDesc(B1DataNode rewardBoxDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxDataNode, "UnlockTimeReduceByAdsDescLinkID"));
	}

	/// <summary>
	/// Icon name is the stored string, with no message lookup.
	/// </summary>
	public static string GetInfinityModeRewardBoxTableIconName(B1DataNode rewardBoxDataNode)
	{
		return GetStringAttribute(rewardBoxDataNode, "IconName");
	}

	/// <summary>
	/// Timing values are plain integers: base unlock seconds, seconds bought per unit of cash, and
	/// seconds removed by an ad.
	/// </summary>
	public static int GetInfinityModeRewardBoxTableUnlockTimeSec(B1DataNode rewardBoxDataNode)
	{
		return GetIntAttribute(rewardBoxDataNode, "UnlockTimeSec");
	}

	public static int GetInfinityModeRewardBoxTableOpenNowSecPerCash(B1DataNode rewardBoxDataNode)
	{
		return GetIntAttribute(rewardBoxDataNode, "OpenNowSecPerCash");
	}

	public static int GetInfinityModeRewardBoxTableAdsReduceTimeSec(B1DataNode rewardBoxDataNode)
	{
		return GetIntAttribute(rewardBoxDataNode, "AdsReduceTimeSec");
	}

	/// <summary>
	/// Gold and cash item table IDs are unsigned reads from the box row.
	/// </summary>
	public static uint GetInfinityModeRewardBoxTableGoldItemTableId(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "GoldItemTableId");
	}

	public static uint GetInfinityModeRewardBoxTableCashItemTableId(B1DataNode rewardBoxDataNode)
	{
		return GetUIntAttribute(rewardBoxDataNode, "CashItemTableId");
	}

	/// <summary>
	/// These index lists refer to reward type rows inside the box, the children reached through
	/// GetInfinityModeRewardBoxTableRewardBoxTypeNode.
	/// </summary>
	public static int[] GetInfinityModeRewardBoxTableFirstFixedItemTypeIndexList(B1DataNode rewardBoxDataNode)
	{
		return GetIntArrayAttribute(rewardBoxDataNode, "FirstFixedItemTypeIndexList");
	}

	public static int[] GetInfinityModeRewardBoxTableAlmostRewardTypeIndexList(B1DataNode rewardBoxDataNode)
	{
		return GetIntArrayAttribute(rewardBoxDataNode, "AlmostRewardTypeIndexList");
	}

	public static int[] GetInfinityModeRewardBoxTableSelectRewardTypeIndexList(B1DataNode rewardBoxDataNode)
	{
		return GetIntArrayAttribute(rewardBoxDataNode, "SelectRewardTypeIndexList");
	}

	/// <summary>
	/// SelectRewardTypeRatioList is read apart from SelectRewardTypeIndexList; keeping the two
	/// lists aligned by position is up to the data.
	/// </summary>
	public static int[] GetInfinityModeRewardBoxTableSelectRewardTypeRatioList(B1DataNode rewardBoxDataNode)
	{
		return GetIntArrayAttribute(rewardBoxDataNode, "SelectRewardTypeRatioList");
	}

	/// <summary>
	/// From here the getters take a reward type row rather than a box row.
	/// </summary>
	public static string GetInfinityModeRewardBoxTableRewardItemIconName(B1DataNode rewardBoxTypeDataNode)
	{
		return GetStringAttribute(rewardBoxTypeDataNode, "RewardItemIconName");
	}

	public static string GetInfinityModeRewardBoxTableRewardItemName(B1DataNode rewardBoxTypeDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxTypeDataNode, "RewardItemNameLinkID"));
	}

	/// <summary>
	/// Boolean flag read from IsRankPointBaseReward; the rank point getters below read their own
	/// attributes whatever this flag holds.
	/// </summary>
	public static bool GetInfinityModeRewardBoxTableIsRankPointBaseReward(B1DataNode rewardBoxTypeDataNode)
	{
		return GetBoolAttribute(rewardBoxTypeDataNode, "IsRankPointBaseReward");
	}

	public static uint GetInfinityModeRewardBoxTableRankPointRewardItemTableId(B1DataNode rewardBoxTypeDataNode)
	{
		return GetUIntAttribute(rewardBoxTypeDataNode, "RankPointRewardItemTableId");
	}

	/// <summary>
	/// The section ratio, start count, end count and rank point lists are separate integer arrays;
	/// this code does not check that their lengths match.
	/// </summary>
	public static int[] GetInfinityModeRewardBoxTableRankPointRewardItemCountSectionRatioList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntArrayAttribute(rewardBoxTypeDataNode, "RankPointRewardItemCountSectionRatioList");
	}

	public static int[] GetInfinityModeRewardBoxTableRankPointRewardItemStartCountList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntArrayAttribute(rewardBoxTypeDataNode, "RankPointRewardItemStartCountList");
	}

	public static int[] GetInfinityModeRewardBoxTableRankPointRewardItemEndCountList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntArrayAttribute(rewardBoxTypeDataNode, "RankPointRewardItemEndCountList");
	}

	public static int[] GetInfinityModeRewardBoxTableRankPointRewardRankPointList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntArrayAttribute(rewardBoxTypeDataNode, "RankPointRewardRankPointList");
	}

	/// <summary>
	/// Rank point reward description is resolved from its link ID to text.
	/// </summary>
	public static string GetInfinityModeRewardBoxTableRankPointRewardDesc(B1DataNode rewardBoxTypeDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(rewardBoxTypeDataNode, "RankPointRewardDescLinkID"));
	}

	/// <summary>
	/// Grade and count ranges are read as separate start and end integers, with no check that start
	/// is at most end.
	/// </summary>
	public static int GetInfinityModeRewardBoxTableSelectRewardItemStartGrade(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntAttribute(rewardBoxTypeDataNode, "SelectRewardItemStartGrade");
	}

	public static int GetInfinityModeRewardBoxTableSelectRewardItemEndGrade(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntAttribute(rewardBoxTypeDataNode, "SelectRewardItemEndGrade");
	}

	public static int GetInfinityModeRewardBoxTableSelectRewardItemStartCount(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntAttribute(rewardBoxTypeDataNode, "SelectRewardItemStartCount");
	}

	public static int GetInfinityModeRewardBoxTableSelectRewardItemEndCount(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntAttribute(rewardBoxTypeDataNode, "SelectRewardItemEndCount");
	}

	/// <summary>
	/// The selectable item IDs are an unsigned array; the ratio and count lists for them are
	/// separate reads.
	/// </summary>
	public static uint[] GetInfinityModeRewardBoxTableSelectRewardItemTableIdList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetUIntArrayAttribute(rewardBoxTypeDataNode, "SelectRewardItemTableIdList");
	}

	/// <summary>
	/// The method name drops the Is prefix, but it reads the boolean IsSelectRewardItemRandomRatio.
	/// </summary>
	public static bool GetInfinityModeRewardBoxTableSelectRewardItemRandomRatio(B1DataNode rewardBoxTypeDataNode)
	{
		return GetBoolAttribute(rewardBoxTypeDataNode, "IsSelectRewardItemRandomRatio");
	}

	public static int[] GetInfinityModeRewardBoxTableSelectRewardItemRatioList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntArrayAttribute(rewardBoxTypeDataNode, "SelectRewardItemRatioList");
	}

	public static int[] GetInfinityModeRewardBoxTableSelectRewardItemCountList(B1DataNode rewardBoxTypeDataNode)
	{
		return GetIntArrayAttribute(rewardBoxTypeDataNode, "SelectRewardItemCountList");
	}

	public static B1DataNode GetNpcGroupNode(uint ID)
	{
		string path = B1StringHelper.StrBuilder.Append("NpcGroup.Group[@ID=").Append(ID).Append("]").ToString();
		return GetNode(path);
	}

	/// <summary>
	/// Collects MemberTemplateID from every Member child of the group in document order, keeping
	/// only the first occurrence of each ID; a repeated ID is logged as an error and skipped. For
	/// members with template IDs 7, 9, 7 the result is {7, 9} with one error logged. A missing
	/// group or a group with no members returns null, never an empty array.
	/// </summary>
	public static uint[] GetNpcGroupTemplateMemberIDs(uint ID)
	{
		B1DataNode node = GetNpcGroupNode(ID);
		if(node != null)
		{
			List<B1DataNode> nodes = GetNodes(node, "Member");
			if(nodes != null && nodes.Count > 0)
			{
				List<uint> templateIDs = new List<uint>();

				for(int i = 0; i < nodes.Count; ++i)
				{
					uint templateID = GetUIntAttribute(nodes[i], "MemberTemplateID");
					// List.Contains is a linear search, so the duplicate check costs quadratic
					// time in the member count; this is fine only because groups stay small.
					if(templateIDs.Contains(templateID))
					{
						B1DebugHelper.LogError("npcGroup MemberTemplateID Duplicate");
					}
					else
					{
						templateIDs.Add(templateID);
					}
				}

				// A new array is built from the list, so the caller gets an array separate from
				// the list used here.
				return templateIDs.ToArray();
			}
		}

		return null;
	}

	/// <summary>
	/// Same two-step lookup as GetNpcName, but through ObstacleGroup and ObstacleTable: the
	/// member's MemberTemplateID selects the obstacle row whose Name is returned, and neither
	/// lookup result is checked for null.
	/// </summary>
	public static string GetObstacleName(uint GroupID, uint MemberID)
	{
		// ObstacleGroup
		string path = B1StringHelper.StrBuilder.Append("ObstacleGroup.Group[@ID=").Append(GroupID).Append("].Member[@MemberID=").Append(MemberID).Append("]").ToString();
		B1DataNode node = GetNode(path);
		uint templateID = GetUIntAttribute(node, "MemberTemplateID");

		B1DataNode node2 = GetNode(B1StringHelper.StrBuilder.Append("ObstacleTable.Obstacle[@ID=").Append(templateID).Append("]").ToString());

		return GetStringAttribute(node2, "Name");
	}
}
