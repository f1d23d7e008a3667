/*
 * Reads adventure-mode and conquest-mode settings from the B1DataNode data tree. It builds path
 * strings to locate area, difficulty and stage nodes, then turns their named attributes into
 * numbers, arrays, strings, or system messages looked up by link ID. Adventure stages sit three
 * levels deep (area, then difficulty, then stage), and most stage getters rebuild the full path
 * from three indices through the shared B1StringHelper.StrBuilder before reading one attribute.
 * Conquest stages are children of the ConquestModeTable node, addressed by position. Two search
 * methods walk the whole adventure tree to list the stages whose reward box holds a given item,
 * reusing a caller-supplied result list and the shared scratch lists in B1GlobalStaticValue.
 */
using System.Collections.Generic;

public static partial class B1DataNodeHelper
{
	/// <summary>
	/// Picks one of three parallel attribute lists by rewardIndex: 0, 1 and 2 map to
	/// RewardItemCountList0, RewardItemCountList1 and RewardItemCountList2. Any other index,
	/// including 3 or a negative one, returns null, so callers must handle a missing list.
	/// </summary>
	public static int[] GetAdventureModeRankRewardTableRewardItemCountList(B1DataNode rankRewardNode, int rewardIndex)
	{
		if (rewardIndex == 0)
		{
			return GetIntArrayAttribute(rankRewardNode, "RewardItemCountList0");
		}
		else if (rewardIndex == 1)
		{
			return GetIntArrayAttribute(rankRewardNode, "RewardItemCountList1");
		}
		else if (rewardIndex == 2)
		{
			return GetIntArrayAttribute(rankRewardNode, "RewardItemCountList2");
		}

		return null;
	}

	public static uint GetAdventureModeRankRewardTableGoldItemTableId(B1DataNode rankRewardNode)
	{
		return GetUIntAttribute(rankRewardNode, "GoldItemTableId");
	}

	public static uint GetAdventureModeRankRewardTableCashItemTableId(B1DataNode rankRewardNode)
	{
		return GetUIntAttribute(rankRewardNode, "CashItemTableId");
	}

	/// <summary>
	/// The title is stored as a message link ID, and GetSystemMessage turns that number into
	/// display text. The Desc and Acquire getters below use the same two-step lookup, each with its
	/// own link attribute.
	/// </summary>
	public static string GetAdventureModeRankRewardTableRewardListTitle(B1DataNode rankRewardNode)
	{
		return GetSystemMessage(GetUIntAttribute(rankRewardNode, "RewardListTitleLinkID"));
	}

	public static string GetAdventureModeRankRewardTableRewardListDesc(B1DataNode rankRewardNode)
	{
		return GetSystemMessage(GetUIntAttribute(rankRewardNode, "RewardListDescLinkID"));
	}

	public static string GetAdventureModeRankRewardTableRewardAcquireTitle(B1DataNode rankRewardNode)
	{
		return GetSystemMessage(GetUIntAttribute(rankRewardNode, "RewardAcquireTitleLinkID"));
	}

	public static string GetAdventureModeRankRewardTableRewardAcquireDesc(B1DataNode rankRewardNode)
	{
		return GetSystemMessage(GetUIntAttribute(rankRewardNode, "RewardAcquireDescLinkID"));
	}

	/// <summary>
	/// Builds the lookup path from the AdventureModeAreaNode prefix, the area index and a closing
	/// bracket, using the shared B1StringHelper.StrBuilder.
	/// </summary>
	public static B1DataNode GetAdventureModeAreaNode(uint areaIndex)
	{
		return GetNode(B1StringHelper.StrBuilder.Append(B1DataNodeHelper.AdventureModeAreaNode).Append(areaIndex).Append("]").ToString());
	}

	/// <summary>
	/// Extends the area path with the AdventureModeDifficultyNode segment and the difficulty index,
	/// so both indices take part in the match. GetAdventureModeStageCount relies on this node to
	/// count stages.
	/// </summary>
	public static B1DataNode GetAdventureModeDifficultyNode(uint stageAreaIndex, uint stageDifficultyIndex)
	{
		return GetNode(B1StringHelper.StrBuilder.Append(B1DataNodeHelper.AdventureModeAreaNode).Append(stageAreaIndex).Append(B1DataNodeHelper.AdventureModeDifficultyNode).Append(stageDifficultyIndex).Append("]").ToString());
	}

	/// <summary>
	/// The ushort area index widens to uint for GetAdventureModeAreaNode. The area's
	/// AreaNameMsgLinkID is then resolved to text.
	/// </summary>
	public static string GetAdventureModeAreaName(ushort areaIndex)
	{
		B1DataNode advAreaNode = GetAdventureModeAreaNode(areaIndex);
		uint linkId = GetUIntAttribute(advAreaNode, "AreaNameMsgLinkID");
		return GetSystemMessage(linkId);
	}

	/// <summary>
	/// The area count is the number of children under the AdventureModeTable node, returned as
	/// uint.
	/// </summary>
	public static uint GetAdventureModeAreaCount()
	{
		B1DataNode advNode = GetNode(B1DataNodeHelper.AdventureModeTable);
		int advNodeCount = advNode.GetChildNodeCount();
		return (uint)advNodeCount;
	}

	/// <summary>
	/// Lists the adventure stages whose RewardBoxItemIdList contains resourceItemTableId exactly,
	/// writing area, difficulty and stage positions into resourceItemGetStageInfoList. The list
	/// works as a pool: entries are reset, then overwritten from index 0, and new entries are
	/// appended only when matches outgrow it. Callers must read isValid rather than Count to tell
	/// results from leftover entries.
	/// </summary>
	public static void GetAdventureModeResourceItemGetStageInfoList(uint resourceItemTableId, List<B1PopupItemEarningList.ItemEarningStageInfo> resourceItemGetStageInfoList)
	{
		// Every pooled entry is marked invalid first, so entries past this call's matches stay
		// invalid. For example, 5 pooled entries and 2 matches leave entries 2 to 4 invalid.
		for (int i = 0; i < resourceItemGetStageInfoList.Count; i++)
		{
			B1PopupItemEarningList.ItemEarningStageInfo itemEarningStageInfo = resourceItemGetStageInfoList[i];
			itemEarningStageInfo.isValid = false;
		}

		int validStageInfoCount = 0;
		// The difficulty count is fixed at three rather than read from the data. Difficulty
		// children past position 2 are never visited.
		int areaNodeChildNodeCount = 3;
		B1DataNode advNode = GetNode(B1StringHelper.StrBuilder.Append("AdventureModeTable").ToString());
		// Difficulty is the outer loop and area the inner one, so results come out grouped by
		// difficulty first. Every area's difficulty 0 stages come first, then every area's
		// difficulty 1 stages, and so on, with stages in child order inside each.
		for (int i = 0; i < areaNodeChildNodeCount; i++)
		{
			for (int j = 0; j < advNode.GetChildNodeCount(); j++)
			{
				// Area and difficulty are taken here by child position, and the recorded j, i and
				// k values are those positions.
				B1DataNode advAreaNode = advNode.GetNode(j);
				B1DataNode advStageDiffNode = advAreaNode.GetNode(i);
				// A null difficulty node is skipped, which leaves that area out for this
				// difficulty.
				if (advStageDiffNode != null)
				{
					for (int k = 0; k < advStageDiffNode.GetChildNodeCount(); k++)
					{
						B1DataNode advStageNode = advStageDiffNode.GetNode(k);

						// Reads the stage's reward item IDs into the shared scratch list
						// B1GlobalStaticValue.TempUIntList, so that list's earlier contents are
						// not kept across this call.
						GetUIntArrayAttribute(advStageNode, "RewardBoxItemIdList", B1GlobalStaticValue.TempUIntList);
						for (int l = 0; l < B1GlobalStaticValue.TempUIntList.Count; l++)
						{
							if (resourceItemTableId == B1GlobalStaticValue.TempUIntList[l])
							{
								// The pool grows by one entry only when every existing entry
								// already holds a match from this call.
								if (validStageInfoCount >= resourceItemGetStageInfoList.Count)
								{
									resourceItemGetStageInfoList.Add(new B1PopupItemEarningList.ItemEarningStageInfo());
								}
								B1PopupItemEarningList.ItemEarningStageInfo resourceStageInfo = resourceItemGetStageInfoList[validStageInfoCount];
								resourceStageInfo.isValid = true;
								resourceStageInfo.areaIndex = j;
								resourceStageInfo.difficultyIndex = i;
								resourceStageInfo.stageIndex = k;
								validStageInfoCount++;
								// Stops at the first match, so a stage that lists the item twice
								// is recorded once.
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Works like the method above, but matches any reward item with the same item type and kind as
	/// resourceItemTableId, not only that exact ID. Output order, pool reuse and the isValid rule
	/// are the same.
	/// </summary>
	public static void GetAdventureModeResourceItemEqaulTypeAllEarningStageInfoList(uint resourceItemTableId,
			List<B1PopupItemEarningList.ItemEarningStageInfo> resourceItemGetStageInfoList)
	{
		ushort itemType = B1DataNodeHelper.GetItemType(resourceItemTableId);
		ushort itemKind = B1DataNodeHelper.GetItemKind(resourceItemTableId);
		// TempUIntList holds the candidate IDs for the whole search, filled from the item's type
		// and kind. That is why stage rewards below are read into TempUIntList2; reading them into
		// TempUIntList would overwrite the candidates mid-search.
		List<uint> itemTableIdList = B1GlobalStaticValue.TempUIntList;
		B1DataNodeHelper.GetItemTableIdList(itemTableIdList, itemType, itemKind);

		for (int i = 0; i < resourceItemGetStageInfoList.Count; i++)
		{
			B1PopupItemEarningList.ItemEarningStageInfo itemEarningStageInfo = resourceItemGetStageInfoList[i];
			itemEarningStageInfo.isValid = false;
		}

		int validStageInfoCount = 0;
		int areaNodeChildNodeCount = 3;
		B1DataNode advNode = GetNode(B1StringHelper.StrBuilder.Append("AdventureModeTable").ToString());
		// Same traversal as above: difficulty outermost and capped at three, then area, then
		// stage.
		for (int i = 0; i < areaNodeChildNodeCount; i++)
		{
			for (int j = 0; j < advNode.GetChildNodeCount(); j++)
			{
				B1DataNode advAreaNode = advNode.GetNode(j);
				B1DataNode advStageDiffNode = advAreaNode.GetNode(i);
				if (advStageDiffNode != null)
				{
					for (int k = 0; k < advStageDiffNode.GetChildNodeCount(); k++)
					{
						B1DataNode advStageNode = advStageDiffNode.GetNode(k);

						List<uint> getItemList = B1GlobalStaticValue.TempUIntList2;
						GetUIntArrayAttribute(advStageNode, "RewardBoxItemIdList", getItemList);
						for (int l = 0; l < getItemList.Count; l++)
						{
							bool isFound = false;
							// Each reward ID is compared against every candidate, so the work per
							// stage is the reward count times the candidate count.
							for (int m = 0; m < itemTableIdList.Count; m++)
							{
								if (itemTableIdList[m] == getItemList[l])
								{
									if (validStageInfoCount >= resourceItemGetStageInfoList.Count)
									{
										resourceItemGetStageInfoList.Add(new B1PopupItemEarningList.ItemEarningStageInfo());
									}
									B1PopupItemEarningList.ItemEarningStageInfo resourceStageInfo = resourceItemGetStageInfoList[validStageInfoCount];
									resourceStageInfo.isValid = true;
									resourceStageInfo.areaIndex = j;
									resourceStageInfo.difficultyIndex = i;
									resourceStageInfo.stageIndex = k;
									validStageInfoCount++;
									isFound = true;
									break;
								}
							}
							// The isFound flag carries the inner break out to the reward loop.
							// Each stage is therefore recorded at most once, even when several of
							// its rewards qualify.
							if (isFound)
							{
								break;
							}
						}
					}
				}
			}
		}
	}

	public static B1DataNode GetAdventureModeStageNode(uint areaIndex, uint difficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetNode(B1StringHelper.StrBuilder.Append("AdventureModeTable.AreaNode[@AreaIndex=")
			.Append(areaIndex).Append("].StageDifficultyNode[@DifficultyIndex=")
			.Append(difficultyIndex).Append("].StageNode[@StageIndex=").Append(stageIndex).Append("]")
			.ToString());

		return advStageNode;
	}

	/// <summary>
	/// This signed overload builds the same path text, so for non-negative indices it finds the
	/// same node as the uint version.
	/// </summary>
	public static B1DataNode GetAdventureModeStageNode(int areaIndex, int difficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetNode(B1StringHelper.StrBuilder.Append("AdventureModeTable.AreaNode[@AreaIndex=")
			.Append(areaIndex).Append("].StageDifficultyNode[@DifficultyIndex=")
			.Append(difficultyIndex).Append("].StageNode[@StageIndex=").Append(stageIndex).Append("]")
			.ToString());

		return advStageNode;
	}

	/// <summary>
	/// Returns the number of stage children under one area's difficulty node, or 0 when that
	/// difficulty node is missing.
	/// </summary>
	public static int GetAdventureModeStageCount(uint areaIndex, uint stageDifficultyIndex)
	{
		B1DataNode advDifficultyNode = GetAdventureModeDifficultyNode(areaIndex, stageDifficultyIndex);
		if (advDifficultyNode != null)
		{
			return advDifficultyNode.GetChildNodeCount();
		}
		return 0;
	}

	public static string GetAdventureModeStageName(uint areaIndex, uint stageDifficulty, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDifficulty, stageIndex);
		uint linkId = GetUIntAttribute(advStageNode, "StageNameMsgLinkID");
		return GetSystemMessage(linkId);
	}

	/// <summary>
	/// Falls back to 1 when the stage node is missing, unlike most getters here, which fall back to
	/// 0.
	/// </summary>
	public static uint GetAdventureModeShield(uint areaIndex, uint difficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, difficultyIndex, stageIndex);
		if (advStageNode == null)
		{
			return 1;
		}
		uint shield = GetUIntAttribute(advStageNode, "Shield");
		return shield;
	}

	/// <summary>
	/// This node-based variant casts the stored uint to int, so a stored value above int.MaxValue
	/// comes out negative in the default unchecked context.
	/// </summary>
	public static int GetAdventureModeTableShield(B1DataNode stageNode)
	{
		uint shield = GetUIntAttribute(stageNode, "Shield");
		return (int)shield;
	}

	public static uint GetAdventureModeTableLastClearFixedDropItemTableId(B1DataNode stageNode)
	{
		uint lastClearFixedDropItemTableId = GetUIntAttribute(stageNode, "LastClearFixedDropItemTableId");
		return lastClearFixedDropItemTableId;
	}

	public static int GetAdventureModeTableLastClearFixedDropItemCount(B1DataNode stageNode)
	{
		int lastClearFixedDropItemCount = GetIntAttribute(stageNode, "LastClearFixedDropItemCount");
		return lastClearFixedDropItemCount;
	}

	/// <summary>
	/// The int indices are cast to uint for the path lookup, and the stored uint is cast back to
	/// int. A missing stage gives 0.
	/// </summary>
	public static int GetAdventureModePlayCountMax(int areaIndex, int difficultyIndex, int stageIndex)
	{
		B1DataNode adventureModeStageNode = B1DataNodeHelper.GetAdventureModeStageNode((uint)areaIndex, (uint)difficultyIndex, (uint)stageIndex);
		if (adventureModeStageNode == null)
		{
			return 0;
		}

		int playCountMax = (int)GetUIntAttribute(adventureModeStageNode, "PlayCountMax");
		return playCountMax;
	}

	/// <summary>
	/// As in GetAdventureModeShield, a missing stage yields level 1 rather than 0.
	/// </summary>
	public static uint GetAdventureModeStageMonsterLevel(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode == null)
		{
			return 1;
		}
		uint monsterLevel = GetUIntAttribute(advStageNode, "MonsterLevel");
		return monsterLevel;
	}

	public static uint GetAdventureModeStageIndex(uint areaIndex, uint difficultyIndex, uint stageIndexInAreaNode)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, difficultyIndex, stageIndexInAreaNode);
		return GetUIntAttribute(advStageNode, "StageIndex");
	}

	/// <summary>
	/// Starts at 0 and overwrites it only when the stage exists, so a missing stage reports 0
	/// experience.
	/// </summary>
	public static uint GetAdventureModePlayerExp(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		uint playerExp = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			playerExp = GetUIntAttribute(advStageNode, "PlayerExp");
		}
		return playerExp;
	}

	public static int GetAdventureModeTableAutoSkillGold(B1DataNode stageNode)
	{
		int autoSkillGold = GetIntAttribute(stageNode, "AutoSkillGold");
		return autoSkillGold;
	}

	/// <summary>
	/// A missing stage reports false.
	/// </summary>
	public static bool GetAdventureModeStageBossBattle(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		bool isBossBattle = false;
		if (advStageNode != null)
		{
			isBossBattle = GetBoolAttribute(advStageNode, "BossBattle");
		}
		return isBossBattle;
	}

	public static uint GetAdventureModeStageOpenPlayerLevel(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		uint openPlayerLevel = 0;
		if (advStageNode != null)
		{
			openPlayerLevel = GetUIntAttribute(advStageNode, "OpenPlayerLevel");
		}
		return openPlayerLevel;
	}

	/// <summary>
	/// Takes the stage position before the difficulty, the reverse of the neighbouring getters, and
	/// swaps them back when building the stage path. Callers must pass arguments in this order.
	/// </summary>
	public static uint GetAdventureModeStageOpenTotalRankCount(uint areaIndex, uint stageIndexInAreaNode, uint stageDfficultyIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndexInAreaNode);
		uint totalRankCount = 0;
		if (advStageNode != null)
		{
			totalRankCount = GetUIntAttribute(advStageNode, "OpenTotalRankCount");
		}
		return totalRankCount;
	}

	/// <summary>
	/// Counts the difficulty children under an area, or returns 0 when the area is missing. The two
	/// resource-item searches above do not use this count and always try three difficulties.
	/// </summary>
	public static int GetAdventureModeStageLevelDifficultyCount(uint areaIndex)
	{
		B1DataNode advAreaNode = GetAdventureModeAreaNode(areaIndex);
		if (advAreaNode == null)
		{
			return 0;
		}

		return advAreaNode.GetChildNodeCount();
	}

	/// <summary>
	/// A missing stage gives 0.
	/// </summary>
	public static uint GetAdventureModeStageLevelIndex(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetUIntAttribute(advStageNode, "StageLevelIndex");
		}
		return 0;
	}

	/// <summary>
	/// Returns string.Empty when the stage is missing, not null.
	/// </summary>
	public static string GetAdventureModeStageLevelPrefabName(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetStringAttribute(advStageNode, "StagePrefabName");
		}
		return string.Empty;
	}

	/// <summary>
	/// Reads StageTotalGold as uint and casts it to int. A missing stage gives 0. The overload
	/// below does the same from a node the caller already holds.
	/// </summary>
	public static int GetAdventureModeStageTotalGold(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		uint stageTotalGold = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			stageTotalGold = GetUIntAttribute(advStageNode, "StageTotalGold");
		}
		return (int)stageTotalGold;
	}

	public static int GetAdventureModeStageTotalGold(B1DataNode advStageNode)
	{
		if (advStageNode != null)
		{
			return (int)GetUIntAttribute(advStageNode, "StageTotalGold");
		}
		return 0;
	}

	/// <summary>
	/// Same pattern as StageTotalGold: a uint read cast to int, with 0 for a missing stage.
	/// </summary>
	public static int GetAdventureModeStageTotalExp(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		uint stageTotalExp = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			stageTotalExp = GetUIntAttribute(advStageNode, "StageTotalExp");
		}
		return (int)stageTotalExp;
	}

	/// <summary>
	/// The three OpenClear getters read an area, difficulty and stage index stored on a stage. Each
	/// returns 0 when the stage is missing, and 0 is also a real index, so a caller cannot tell the
	/// two cases apart from the result alone.
	/// </summary>
	public static int GetAdventureModeStageOpenClearAreaIndex(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		uint stageOpenClearAreaIndex = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			stageOpenClearAreaIndex = GetUIntAttribute(advStageNode, "OpenClearAreaIndex");
		}
		return (int)stageOpenClearAreaIndex;
	}

	public static int GetAdventureModeStageOpenClearDifficultyIndex(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		uint stageOpenClearDifficultyIndex = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			stageOpenClearDifficultyIndex = GetUIntAttribute(advStageNode, "OpenClearDifficultyIndex");
		}
		return (int)stageOpenClearDifficultyIndex;
	}

	public static int GetAdventureModeStageOpenClearStageIndex(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		uint stageOpenClearStageIndex = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			stageOpenClearStageIndex = GetUIntAttribute(advStageNode, "OpenClearStageIndex");
		}
		return (int)stageOpenClearStageIndex;
	}

	/// <summary>
	/// Returns 0 through the initial local when the stage is missing.
	/// </summary>
	public static uint GetAdventureModeGoldBundleMaxGoldCount(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		uint stageOpenClearStageIndex = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetUIntAttribute(advStageNode, "GoldBundleMaxGoldCount");
		}
		return stageOpenClearStageIndex;
	}

	/// <summary>
	/// A missing stage gives a ratio of 0.
	/// </summary>
	public static uint GetAdventureModeGroupKillNormalBoxDropRatio(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		uint stageNormalBoxDropRatio = 0;
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetUIntAttribute(advStageNode, "NormalBoxDropRatio");
		}
		return stageNormalBoxDropRatio;
	}

	/// <summary>
	/// Reads NormalBoxDropCountMax as uint and casts it to int, with 0 for a missing stage.
	/// </summary>
	public static int GetAdventureModeNormalBoxItemDropMaxCount(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return (int)GetUIntAttribute(advStageNode, "NormalBoxDropCountMax");
		}
		return 0;
	}

	/// <summary>
	/// The tickets one auto clear of the stage spends (AutoClearTicketCount).
	/// </summary>
	public static int GetAdventureModeAutoClearTicketCount(B1DataNode stageDataNode)
	{
		return GetIntAttribute(stageDataNode, "AutoClearTicketCount");
	}

	/// <summary>
	/// The auto-clear title and description are message link IDs resolved through GetSystemMessage.
	/// The two getters below return raw item table IDs instead.
	/// </summary>
	public static string GetAdventureModeTableAutoClearResultTitle(B1DataNode stageDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageDataNode, "AutoClearResultTitleLinkID"));
	}

	public static string GetAdventureModeTableAutoClearResultDesc(B1DataNode stageDataNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageDataNode, "AutoClearResultDescLinkID"));
	}

	public static uint GetAdventureModeTableAutoClearTicketItemTableId(B1DataNode stageDataNode)
	{
		return GetUIntAttribute(stageDataNode, "AutoClearTicketItemTableId");
	}

	public static uint GetAdventureModeTableAutoClearFixedRewardItemTableId(B1DataNode stageDataNode)
	{
		return GetUIntAttribute(stageDataNode, "AutoClearFixedRewardItemTableId");
	}

	/// <summary>
	/// Clears dropRatioList before the lookup, so a missing stage leaves it empty rather than
	/// holding values from an earlier call. The array from GetUIntArrayAttribute is then copied
	/// into the list element by element.
	/// </summary>
	public static void GetAdventureModeRewardBoxDropRatio(int areaIndex, int stageDfficultyIndex, int stageIndex, List<uint> dropRatioList)
	{
		dropRatioList.Clear();
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			uint[] uintArray = GetUIntArrayAttribute(advStageNode, "RewardBoxDropRatio");
			for (int i = 0; i < uintArray.Length; i++)
			{
				dropRatioList.Add(uintArray[i]);
			}
		}
	}

	/// <summary>
	/// This array version returns null for a missing stage, whereas the list version leaves an
	/// empty list.
	/// </summary>
	public static uint[] GetAdventureModeRewardBoxDropRatio(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			uint[] uintArray = GetUIntArrayAttribute(advStageNode, "RewardBoxDropRatio");

			return uintArray;
		}
		return null;
	}

	/// <summary>
	/// Same clear-then-copy pattern as the drop ratio list, so a missing stage leaves itemIdList
	/// empty.
	/// </summary>
	public static void GetAdventureModeRewardBoxItemIdList(int areaIndex, int stageDfficultyIndex, int stageIndex, List<uint> itemIdList)
	{
		itemIdList.Clear();
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			uint[] itemIdArray = GetUIntArrayAttribute(advStageNode, "RewardBoxItemIdList");
			for (int i = 0; i < itemIdArray.Length; i++)
			{
				itemIdList.Add(itemIdArray[i]);
			}
		}
	}

	/// <summary>
	/// Returns null for a missing stage.
	/// </summary>
	public static uint[] GetAdventureModeRewardBoxItemIdList(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			uint[] itemIdArray = GetUIntArrayAttribute(advStageNode, "RewardBoxItemIdList");

			return itemIdArray;
		}
		return null;
	}

	/// <summary>
	/// Same clear-then-copy pattern, so a missing stage leaves itemCountList empty.
	/// </summary>
	public static void GetAdventureModeRewardBoxItemCountList(int areaIndex, int stageDfficultyIndex, int stageIndex, List<uint> itemCountList)
	{
		itemCountList.Clear();
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			uint[] itemCountArray = GetUIntArrayAttribute(advStageNode, "RewardBoxItemCountList");
			for (int i = 0; i < itemCountArray.Length; i++)
			{
				itemCountList.Add(itemCountArray[i]);
			}
		}
	}

	/// <summary>
	/// Unlike the other array overloads, this one takes uint indices. It returns null for a missing
	/// stage.
	/// </summary>
	public static uint[] GetAdventureModeRewardBoxItemCountList(uint areaIndex, uint stageDfficultyIndex, uint stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);

		if (advStageNode != null)
		{
			uint[] itemCountArray = GetUIntArrayAttribute(advStageNode, "RewardBoxItemCountList");

			return itemCountArray;
		}

		return null;
	}

	/// <summary>
	/// The three Ads getters read one signed count each and return 0 for a missing stage.
	/// </summary>
	public static int GetAdventureModeAdsGoldCount(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetIntAttribute(advStageNode, "Ads_GoldCount");
		}
		return 0;
	}

	public static int GetAdventureModeAdsShieldCount(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetIntAttribute(advStageNode, "Ads_ShieldCount");
		}
		return 0;
	}

	public static int GetAdventureModeAdsCashCount(int areaIndex, int stageDfficultyIndex, int stageIndex)
	{
		B1DataNode advStageNode = GetAdventureModeStageNode(areaIndex, stageDfficultyIndex, stageIndex);
		if (advStageNode != null)
		{
			return GetIntAttribute(advStageNode, "Ads_CashCount");
		}
		return 0;
	}

	/// <summary>
	/// Fetches the conquest table root by name on every call, and each conquest getter below that
	/// needs it calls this again.
	/// </summary>
	public static B1DataNode GetConquestModeTable()
	{
		B1DataNode conquestModeTable = GetNode("ConquestModeTable");
		return conquestModeTable;
	}

	/// <summary>
	/// Conquest stages are addressed by child position under ConquestModeTable. A missing table
	/// gives null.
	/// </summary>
	public static B1DataNode GetConquestModeTableStageNode(int stageNodeIndex)
	{
		B1DataNode conquestModeTable = GetConquestModeTable();
		if (conquestModeTable != null)
		{
			B1DataNode childNode = conquestModeTable.GetNode(stageNodeIndex);
			return childNode;
		}
		return null;
	}

	public static int GetConquestModeTableStageCount()
	{
		B1DataNode conquestModeTable = GetConquestModeTable();
		if (conquestModeTable != null)
		{
			return conquestModeTable.GetChildNodeCount();
		}
		return 0;
	}

	/// <summary>
	/// Returns uint.MaxValue as a marker for a null node, which GetConquestModeTableStageName turns
	/// into an empty string.
	/// </summary>
	public static uint GetConquestModeTableStageNameLinkId(B1DataNode stageNode)
	{
		if (stageNode == null)
		{
			return uint.MaxValue;
		}
		uint stageNameLinkId = GetUIntAttribute(stageNode, "StageNameLinkID");
		return stageNameLinkId;
	}

	public static string GetConquestModeTableStageName(B1DataNode stageNode)
	{
		uint stageNameLinkId = GetConquestModeTableStageNameLinkId(stageNode);
		// A stored link ID equal to uint.MaxValue cannot be told apart from the null-node marker,
		// so it also yields string.Empty.
		if (stageNameLinkId == uint.MaxValue)
		{
			return string.Empty;
		}
		string stageName = GetSystemMessage(stageNameLinkId);
		return stageName;
	}

	/// <summary>
	/// The HP potion popup, result and title texts are message link IDs. The two icon-name getters
	/// read plain strings instead.
	/// </summary>
	public static string GetConquestModeTableHPPotionRechargePopupTitle(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "HPPotionRechargePopupTitleLinkID"));
	}

	public static string GetConquestModeTableHPPotionRechargePopupDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "HPPotionRechargePopupDescLinkID"));
	}

	public static string GetConquestModeTableHPPotionRechargeResultDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "HPPotionRechargeResultDescLinkID"));
	}

	public static string GetConquestModeTableHPPotionCashRechargeIconName(B1DataNode stageNode)
	{
		return GetStringAttribute(stageNode, "HPPotionCashRechargeIconName");
	}

	public static string GetConquestModeTableHPPotionAdsRechargeIconName(B1DataNode stageNode)
	{
		return GetStringAttribute(stageNode, "HPPotionAdsRechargeIconName");
	}

	public static string GetConquestModeTableHPPotionRechargeTitle(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "HPPotionRechargeTitleLinkID"));
	}

	public static string GetConquestModeTableHPPotionAdsRechargeDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "HPPotionAdsRechargeDescLinkID"));
	}

	public static int GetConquestModeTableHPPotionCashCount(B1DataNode stageNode)
	{
		int hpPotionCashCount = GetIntAttribute(stageNode, "HPPotionCashCount");
		return hpPotionCashCount;
	}

	public static uint GetConquestModeTableHPPotionItemTableId(B1DataNode stageNode)
	{
		uint itemId = GetUIntAttribute(stageNode, "HPPotionItemTableId");
		return itemId;
	}

	public static int GetConquestModeTableRestRecoveryHPPercent(B1DataNode stageNode)
	{
		int recoveryHpPercent = GetIntAttribute(stageNode, "RestRecoveryHPPercent");
		return recoveryHpPercent;
	}

	/// <summary>
	/// A null node gives 0 shields instead of an attribute read.
	/// </summary>
	public static int GetConquestModeTableShieldCount(B1DataNode stageNode)
	{
		if (stageNode == null)
		{
			return 0;
		}
		int shieldCount = GetIntAttribute(stageNode, "ShieldCount");
		return shieldCount;
	}

	/// <summary>
	/// MonsterLevelStart/End, MonsterLevelMin/Max and MonsterLevelPercent are five separate
	/// attributes read independently; nothing here relates them.
	/// </summary>
	public static int GetConquestModeTableMonsterLevelStart(B1DataNode stageNode)
	{
		int monsterLevelMin = GetIntAttribute(stageNode, "MonsterLevelStart");
		return monsterLevelMin;
	}

	public static int GetConquestModeTableMonsterLevelEnd(B1DataNode stageNode)
	{
		int monsterLevelMax = GetIntAttribute(stageNode, "MonsterLevelEnd");
		return monsterLevelMax;
	}

	public static int GetConquestModeTableMonsterLevelMin(B1DataNode stageNode)
	{
		int monsterLevelMin = GetIntAttribute(stageNode, "MonsterLevelMin");
		return monsterLevelMin;
	}

	public static int GetConquestModeTableMonsterLevelMax(B1DataNode stageNode)
	{
		int monsterLevelMax = GetIntAttribute(stageNode, "MonsterLevelMax");
		return monsterLevelMax;
	}

	public static int GetConquestModeTableMonsterLevelPercent(B1DataNode stageNode)
	{
		int monsterLevelPercent = GetIntAttribute(stageNode, "MonsterLevelPercent");
		return monsterLevelPercent;
	}

	public static int GetConquestModeTablePlayerEXP(B1DataNode stageNode)
	{
		int playerExp = GetIntAttribute(stageNode, "PlayerEXP");
		return playerExp;
	}


	public static int GetConquestModeTableCharEXP(B1DataNode stageNode)
	{
		int charExp = GetIntAttribute(stageNode, "CharEXP");
		return charExp;
	}

	/// <summary>
	/// A null node gives string.Empty.
	/// </summary>
	public static string GetConquestModeTableRewardIconName(B1DataNode stageNode)
	{
		if (stageNode == null)
		{
			return string.Empty;
		}
		string rewardIconName = GetStringAttribute(stageNode, "RewardIconName");
		return rewardIconName;
	}

	/// <summary>
	/// A null node gives 0.
	/// </summary>
	public static int GetConquestModeTableRewardBoxDropCount(B1DataNode stageNode)
	{
		if (stageNode == null)
		{
			return 0;
		}
		int rewardBoxDropCount = GetIntAttribute(stageNode, "RewardBoxDropCount");
		return rewardBoxDropCount;
	}

	public static bool GetConquestModeTableIsEquipmentItemDropStage(B1DataNode stageNode)
	{
		bool isEquipMentItemDropStage = GetBoolAttribute(stageNode, "IsEquipmentItemDropStage");
		return isEquipMentItemDropStage;
	}

	/// <summary>
	/// These three read adventure-mode area, difficulty and stage indices stored on a conquest
	/// stage, one attribute each.
	/// </summary>
	public static int GetConquestModeTableOpenConditionAdvModeClearAreaIndex(B1DataNode stageNode)
	{
		int openConditionAdvModeClearAreaIndex = GetIntAttribute(stageNode, "OpenConditionAdvModeClearAreaIndex");
		return openConditionAdvModeClearAreaIndex;
	}

	public static int GetConquestModeTableOpenConditionAdvModeClearDiffIndex(B1DataNode stageNode)
	{
		int openConditionAdvModeClearDifficultyIndex = GetIntAttribute(stageNode, "OpenConditionAdvModeClearDiffIndex");
		return openConditionAdvModeClearDifficultyIndex;
	}

	public static int GetConquestModeTableOpenConditionAdvModeClearStageIndex(B1DataNode stageNode)
	{
		int openConditionAdvModeClearStageIndex = GetIntAttribute(stageNode, "OpenConditionAdvModeClearStageIndex");
		return openConditionAdvModeClearStageIndex;
	}

	public static int GetConquestModeTableDailyFreePlayCount(B1DataNode stageNode)
	{
		int freePlayCount = GetIntAttribute(stageNode, "DailyFreePlayCount");
		return freePlayCount;
	}

	public static int[] GetConquestModeTablePlayCashCountList(B1DataNode stageNode)
	{
		int[] cashCountList = GetIntArrayAttribute(stageNode, "PlayCashCountList");
		return cashCountList;
	}

	/// <summary>
	/// Returns the entry at index, or 0 when the list is missing or index is past its end. For
	/// example, a list {10, 20, 30} gives 30 for index 2 and 0 for index 3. Only the upper bound is
	/// checked, and the list is read again on each call.
	/// </summary>
	public static int GetConquestModeTablePlayCashCount(B1DataNode stageNode, int index)
	{
		int[] cashCountList = GetConquestModeTablePlayCashCountList(stageNode);
		if (cashCountList != null && index < cashCountList.Length)
		{
			return cashCountList[index];
		}
		return 0;
	}

	public static string GetConquestModeTablePlayTicketBuyDesc(B1DataNode stageNode)
	{
		return GetSystemMessage(GetUIntAttribute(stageNode, "PlayTicketBuyDescLinkID"));
	}

	public static uint[] GetConquestModeTableMainRewardItemTableIdList(B1DataNode stageNode)
	{
		uint[] mainRewardItemTableIdList = GetUIntArrayAttribute(stageNode, "MainRewardItemTableIdList");
		return mainRewardItemTableIdList;
	}

	public static int[] GetConquestModeTableMainRewardItemTypeList(B1DataNode stageNode)
	{
		int[] mainRewardItemTypeList = GetIntArrayAttribute(stageNode, "MainRewardItemTypeList");
		return mainRewardItemTypeList;
	}

	public static int[] GetConquestModeTableMainRewardItemTypeRatioList(B1DataNode stageNode)
	{
		int[] mainRewardItemTypeRatioList = GetIntArrayAttribute(stageNode, "MainRewardItemTypeRatioList");
		return mainRewardItemTypeRatioList;
	}

	/// <summary>
	/// Indices 0 to 3 map to the one-based suffixes _1 to _4, so index 0 reads
	/// MainRewardItemGradeRatioList_1. Any other index gives null. The four numbered getters below
	/// read the same attributes directly.
	/// </summary>
	public static int[] GetConquestModeTableMainRewardItemGradeRatioList(B1DataNode stageNode, int index)
	{
		if (index == 0)
		{
			return GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_1");
		}
		else if (index == 1)
		{
			return GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_2");
		}
		else if (index == 2)
		{
			return GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_3");
		}
		else if (index == 3)
		{
			return GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_4");
		}

		return null;
	}

	public static int[] GetConquestModeTableMainRewardItemGradeRatioList1(B1DataNode stageNode)
	{
		int[] mainRewardItemGradeRatioList = GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_1");
		return mainRewardItemGradeRatioList;
	}

	public static int[] GetConquestModeTableMainRewardItemGradeRatioList2(B1DataNode stageNode)
	{
		int[] mainRewardItemGradeRatioList = GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_2");
		return mainRewardItemGradeRatioList;
	}

	public static int[] GetConquestModeTableMainRewardItemGradeRatioList3(B1DataNode stageNode)
	{
		int[] mainRewardItemGradeRatioList = GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_3");
		return mainRewardItemGradeRatioList;
	}

	public static int[] GetConquestModeTableMainRewardItemGradeRatioList4(B1DataNode stageNode)
	{
		int[] mainRewardItemGradeRatioList = GetIntArrayAttribute(stageNode, "MainRewardItemGradeRatioList_4");
		return mainRewardItemGradeRatioList;
	}

	public static uint[] GetConquestModeTableSubRewardItemTableIdList(B1DataNode stageNode)
	{
		uint[] subRewardItemTableIdList = GetUIntArrayAttribute(stageNode, "SubRewardItemTableIdList");
		return subRewardItemTableIdList;
	}

	/// <summary>
	/// Resolves the stage by child position and delegates to the node overload, with no null check
	/// in between.
	/// </summary>
	public static int GetConquestModeTableStageTotalDropGold(int conquestModeStageIndex)
	{
		B1DataNode stageNode = GetConquestModeTableStageNode(conquestModeStageIndex);
		return GetConquestModeTableStageTotalDropGold(stageNode);
	}

	public static int GetConquestModeTableStageTotalDropGold(B1DataNode stageNode)
	{
		int stageTotalDropGold = GetIntAttribute(stageNode, "StageTotalDropGold");
		return stageTotalDropGold;
	}

	public static uint GetConquestModeTableHPPotionRewardItemTableId(B1DataNode stageNode)
	{
		uint hpPotionRewardItemTableId = GetUIntAttribute(stageNode, "HPPotionRewardItemTableId");
		return hpPotionRewardItemTableId;
	}

	public static uint GetConquestModeTableGoldRewardItemTableId(B1DataNode stageNode)
	{
		uint goldRewardItemTableId = GetUIntAttribute(stageNode, "GoldRewardItemTableId");
		return goldRewardItemTableId;
	}

	public static int GetConquestModeTableGoldRewardItemCount(B1DataNode stageNode)
	{
		int goldRewardItemCount = GetIntAttribute(stageNode, "GoldRewardItemCount");
		return goldRewardItemCount;
	}

	public static int GetConquestModeTableDropBoxGoldBase(B1DataNode stageNode)
	{
		int dropBoxGoldBase = GetIntAttribute(stageNode, "DropBoxGoldBase");
		return dropBoxGoldBase;
	}


	public static int GetConquestModeTableDropBoxGoldPerMonsterLevel(B1DataNode stageNode)
	{
		int dropBoxGoldPerMonsterLevel = GetIntAttribute(stageNode, "DropBoxGoldPerMonsterLevel");
		return dropBoxGoldPerMonsterLevel;
	}

	/// <summary>
	/// The start and end indices are read as two separate attributes; this code does not decide
	/// whether the range includes its ends.
	/// </summary>
	public static int GetConquestModeTableDiff0RandomStageStartIndex(B1DataNode stageNode)
	{
		int diff0RandomStageStartIndex = GetIntAttribute(stageNode, "Diff0RandomStageStartIndex");
		return diff0RandomStageStartIndex;
	}

	public static int GetConquestModeTableDiff0RandomStageEndIndex(B1DataNode stageNode)
	{
		int diff0RandomStageEndIndex = GetIntAttribute(stageNode, "Diff0RandomStageEndIndex");
		return diff0RandomStageEndIndex;
	}
}
