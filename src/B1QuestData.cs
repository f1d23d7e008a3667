/*
 * Keeps the player's per-quest progress and the end times of time-limited activated quests, and
 * computes rewards and notice state from the quest data tables. The reader constructor and
 * SaveData share one binary layout. After loading, UpdateQuestResetState moves the next
 * local-midnight reset forward and clears daily quests. Gameplay events feed ProgressQuest,
 * CompleteQuest turns a reached goal into rewards and the next group, and ActivateActiveQuest
 * records purchase end times. Each method that changes progress or activation sets a dirty flag,
 * and HasQuestGoalReachedNotice uses that flag to recompute its cached answer only when something
 * changed.
 */
using System.IO;

using System.Collections.Generic;

using System;

public class B1QuestData
{
	#region class member variables

	// struct value variables
	public class QuestSection
	{
		public int groupIndex = 0;

		public int value = 0;

		

	

		public QuestSection() 
		{

		}

		/// <summary>
		/// Reads the two ints in the same order SaveData writes them, so the two methods must
		/// change together.
		/// </summary>
		public QuestSection(BinaryReader reader)
		{
			groupIndex = reader.ReadInt32();

			value = reader.ReadInt32();
		}

		public void SaveData(BinaryWriter writer)
		{
			writer.Write(groupIndex);

			writer.Write(value);
		}


	}

	// generation variables

	public const string Field_ClassName = "Quest";

	public const string Field_CurrentTimeUTC = "curTimeUtc";

	public const string Field_NextDailyResetTimeUTc = "nextDailyResetTimeUTc";

	public const string Field_QuestSections = "questSections";

	/// <summary>
	/// UTC ticks of the time most recently passed to UpdateQuestResetState.
	/// </summary>
	private long _currentTimeUtc = 0;

	/// <summary>
	/// UTC ticks of the next local midnight. Zero means it has not been computed yet, and
	/// UpdateQuestResetState fills it in on its first call.
	/// </summary>
	private long _nextDailyResetTimeUTC = 0;

	/// <summary>
	/// Keyed by quest table ID. Entries are created lazily by ProgressQuest and CompleteQuest, so a
	/// missing key means group 0 with value 0.
	/// </summary>
	private Dictionary<uint, QuestSection> _questSections;

	// 각 퀘스트별 활성화된 종료시간을 가지고 있는 Dictionary
	private Dictionary<uint, long> _activatedQuestEndTimeUTC;

	/// <summary>
	/// Cached result of HasQuestGoalReachedNotice. It is valid only while
	/// _needUpdateUIQuestCompleteNotice is false.
	/// </summary>
	private bool _hasQuestCompleteNotice = false;

	/// <summary>
	/// Dirty flag. Starts true so the first notice check always scans the table, and is set again
	/// by every method that changes progress, resets or activations.
	/// </summary>
	private bool _needUpdateUIQuestCompleteNotice = true;

	/// <summary>
	/// Only LoadFromTable reads this flag, and all it does is clear it.
	/// </summary>
	private bool _needUpdateFromTable = true;

	// temp objects for processing

	private List<B1DataNode> _questGroupDataNodes = new List<B1DataNode>();

	#endregion // class member variables

	#region constructors_destructor

	/// <summary>
	/// A new player starts with empty progress and zero times. The zero reset time makes the first
	/// UpdateQuestResetState call schedule the next midnight.
	/// </summary>
	public B1QuestData ()
	{
		_questSections = new Dictionary<uint, QuestSection>();

		_activatedQuestEndTimeUTC = new Dictionary<uint, long>();

		LoadFromTable();
	}

	/// <summary>
	/// Reads the layout written by SaveData: two tick values, the counted quest sections, and then,
	/// from data version 4 on, the activation end times.
	/// </summary>
	public B1QuestData (BinaryReader reader)
	{
		_currentTimeUtc = reader.ReadInt64();

		_nextDailyResetTimeUTC = reader.ReadInt64();



		int quest_section_count = reader.ReadInt32();

		_questSections = new Dictionary<uint, QuestSection>();

		for(int i=0; i<quest_section_count; ++i)
		{
			uint quest_table_id = reader.ReadUInt32();

			QuestSection quest_section = new QuestSection(reader);

			_questSections.Add(quest_table_id, quest_section);
		}



		_activatedQuestEndTimeUTC = new Dictionary<uint, long>();
		// For versions 4 to 6, every stored pair is read to keep the stream aligned. Only the two
		// listed IDs are kept, and their end time is set to 0, so all other stored entries are
		// dropped.
		if (B1GameData.CurrentGameDataVersion >= 4
			&& B1GameData.CurrentGameDataVersion <= 6)
		{
			uint constWeeklyQuest_1 = 3002;
			uint constWeeklyQuest_2 = 3001;
			// The count is stored as a char, matching the (char) cast in SaveData, so the read and
			// write must stay paired.
			int array_count = reader.ReadChar();
			for (int i = 0; i < array_count; ++i)
			{
				uint quest_table_id = reader.ReadUInt32();
				long data = reader.ReadInt64();
				if (quest_table_id == constWeeklyQuest_1)
					_activatedQuestEndTimeUTC.Add(quest_table_id, 0);
				else if(quest_table_id == constWeeklyQuest_2)
					_activatedQuestEndTimeUTC.Add(quest_table_id, 0);
			}
		}
		else if (B1GameData.CurrentGameDataVersion >= 7)
		{
			int array_count = reader.ReadChar();
			for (int i = 0; i < array_count; ++i)
			{
				uint quest_table_id = reader.ReadUInt32();
				long data = reader.ReadInt64();
				_activatedQuestEndTimeUTC.Add(quest_table_id, data);
			}
		}

		LoadFromTable();
	}

	public bool GetNeedUpdateUIQuetCompleteNotice() 	{ return _needUpdateUIQuestCompleteNotice; }

	public void SetNeedUpdateUIQuetCompleteNotice( bool needUpdate ) { _needUpdateUIQuestCompleteNotice = needUpdate; }

	public bool GetNeedUpdateFromTable() 				{ return _needUpdateFromTable; }

	public void SetNeedUpdateFromTable( bool needUpdate ) 	{ _needUpdateFromTable = needUpdate; }

	#endregion // constructors_destructor

	#region member_functions

	// save

	public void SaveData(BinaryWriter writer)
	{
		// Field order here must match the reader constructor exactly. The activation block is
		// always written, so the saved data only loads correctly under a current data version of 7
		// or higher.
		writer.Write(_currentTimeUtc);

		writer.Write(_nextDailyResetTimeUTC);



		writer.Write(_questSections.Count);

		foreach( KeyValuePair<uint, QuestSection> kv in _questSections )
		{
			uint quest_table_id = kv.Key;

			QuestSection quest_section = kv.Value;

			writer.Write(quest_table_id);

			quest_section.SaveData(writer);
		}


		int array_count = _activatedQuestEndTimeUTC.Count;
		// The count is narrowed to a char, and the reader reads it back with ReadChar.
		writer.Write((char)array_count);
		foreach (KeyValuePair<uint, long> kv in _activatedQuestEndTimeUTC)
		{
			uint quest_table_id = kv.Key;
			long data = kv.Value;
			writer.Write(quest_table_id);
			writer.Write(data);
		}
	}

	// load

	public void LoadFromTable()
	{
		// Only clears the update flag; it reads nothing from the table.
		if (GetNeedUpdateFromTable())
		{
			SetNeedUpdateFromTable(false);
		}
	}

	/// <summary>
	/// Outputs 0 and 0 for a quest with no stored section, and returns true whether or not the
	/// quest was found.
	/// </summary>
	public bool GetQuestInfo(uint questTableId, out int groupIndex, out int value)
	{
		groupIndex = 0;
		value = 0;

		QuestSection questSection = null;
		if( _questSections.TryGetValue(questTableId, out questSection) )
		{
			groupIndex = questSection.groupIndex;
			value = questSection.value;
		}
		return true;
	}

	public bool HasQuestGoalReachedNotice()
	{
		// The full table scan runs only when a change has set the dirty flag. Otherwise the last
		// result is returned, and the flag is cleared before scanning.
		if ( GetNeedUpdateUIQuetCompleteNotice() )
		{
			SetNeedUpdateUIQuetCompleteNotice(false);
			_hasQuestCompleteNotice = false;

			// Fills a shared temporary list, so the list contents are only valid until another
			// user of the same list refills it.
			List<uint> questTableIDList = B1GlobalStaticValue.TempUIntList;

			B1DataNodeHelper.GetQuestTableIDList(questTableIDList);

			for (int i = 0; i < questTableIDList.Count; ++i)
			{
				uint questTableId = questTableIDList[i];

				int groupIndex = 0;
				int value = 0;

				QuestSection questSection = null;
				if (_questSections.TryGetValue(questTableId, out questSection))
				{
					groupIndex = questSection.groupIndex;
					value = questSection.value;
				}

				B1DataNode questGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(questTableId, groupIndex);
				if (questGroupNode != null)
				{
					// Hidden groups never raise the notice, even when their goal is met.
					bool visible = B1DataNodeHelper.GetBoolAttribute(questGroupNode, "Visible");
					if (!visible)
						continue;

					int goalValue = B1DataNodeHelper.GetIntAttribute(questGroupNode, "GoalValue");
					if (value >= goalValue)
					{
						bool bOpenTimeEnable = B1DataNodeHelper.GetBoolAttribute(questGroupNode, "OpenTimeEnable");
						if (bOpenTimeEnable == true)
						{
							int iSubValue = B1DataNodeHelper.GetIntAttribute(questGroupNode, "SubValue");
							int iSubValue2 = B1DataNodeHelper.GetIntAttribute(questGroupNode, "SubValue2");

                            DateTime dateTime = UnbiasedTime.Instance.Now();
                            int hour = dateTime.Hour;
                            int minute = dateTime.Minute;

							// The window runs from hour SubValue through SubValue2 inclusive, but
							// the last hour counts only at minute 0. With SubValue 12 and
							// SubValue2 13, 12:40 and 13:00 qualify, but 13:05 does not.
							if (hour >= iSubValue && hour <= iSubValue2)
							{
								if (hour == iSubValue2 && minute > 0)
								{

								}
								else
								{
									_hasQuestCompleteNotice = true;
									break;
								}
							}
						}
						else
						{
							// Quests that need activation raise the notice only while activated.
							// Limit-day quests compare the stored end time with the current time
							// through the game client's quest object, and the other quests only
							// need an entry in the activation map.
							bool bIsNeedActiveQuest = B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(questGroupNode);
							if (bIsNeedActiveQuest)
							{
								bool bIsActivatedNeedActiveQuest = false;

								bool bIsLimitDayActive = false;
								bIsLimitDayActive = B1DataNodeHelper.GetQuestTableIsLimitDayActive(questGroupNode);

								if (bIsLimitDayActive)
								{
									bIsActivatedNeedActiveQuest = MonoSingleton<B1GameClient>.Instance.Quest.IsActivatedLimitDayActiveQuest(questTableId);
								}
								else
								{
									bIsActivatedNeedActiveQuest = IsActivatedNeedActiveQuest(questTableId);
								}

								// A false result here is overwritten by later quests, so the scan
								// keeps going until some quest sets it to true.
								_hasQuestCompleteNotice = bIsActivatedNeedActiveQuest;
								
								if (_hasQuestCompleteNotice)
								{
									break;
								}
							}
							else
							{
								_hasQuestCompleteNotice = true;
								break;
							}
						}	
					}
				}
			}
		}
		return _hasQuestCompleteNotice;
	}

	// quest logic
	public bool NeedUpdateDailyReset(long timeNowUtc)
	{
		// Due once the remaining time is zero or negative, that is, at or after the stored reset
		// time.
		return (GetResetRemainTimeSec(timeNowUtc) <= 0);
	}

	public long GetResetRemainTimeSec(long timeNowUtc)
	{
		long remainTimeSec = B1GlobalHelper.GetRemainTimeSec(timeNowUtc, _nextDailyResetTimeUTC);
		return remainTimeSec;
	}

	public bool UpdateQuestResetState(long timeNowUtc)
	{
		bool bNeedListReset = false;

		int questTypeDaily = 1;

		int constLocalHour = 0; // 일일 퀘스트 시작시간 분단위까지만 맞추어짐 퀘스트 수정시 확인하여야함
		int constLocalMin = 0;
		int constLocalSec = 0;

		_currentTimeUtc = timeNowUtc;
		// First call after creation or after loading a zero value: only schedules the next reset
		// and does not trigger it.
		if(_nextDailyResetTimeUTC == 0)
		{
			DateTime dtUtcNow = new DateTime(_currentTimeUtc, DateTimeKind.Utc);
			DateTime dtLocalNow = dtUtcNow.ToLocalTime();
			//  다음날 초기화 시간 
			dtLocalNow = dtLocalNow.AddDays(1);
			// Builds midnight of the next local day and stores it as UTC ticks. At a local time of
			// 14:30, the reset lands at the next day's 00:00 local time.
			DateTime dtLocalResetTime = new DateTime( dtLocalNow.Year, dtLocalNow.Month, dtLocalNow.Day, constLocalHour, constLocalMin, constLocalSec, DateTimeKind.Local );
			_nextDailyResetTimeUTC = (dtLocalResetTime.ToUniversalTime()).Ticks;
		}

		// Rolls the reset forward by one day from now, not from the old reset time. A long absence
		// therefore produces one reset, not one reset per day missed.
		if( _currentTimeUtc >= _nextDailyResetTimeUTC )
		{
			DateTime dtUtcNow = new DateTime(_currentTimeUtc, DateTimeKind.Utc);
			DateTime dtLocalNow = dtUtcNow.ToLocalTime();
			//  다음날 초기화 시간 
			dtLocalNow = dtLocalNow.AddDays(1);
			DateTime dtLocalResetTime = new DateTime( dtLocalNow.Year, dtLocalNow.Month, dtLocalNow.Day, constLocalHour, constLocalMin, constLocalSec, DateTimeKind.Local );
			_nextDailyResetTimeUTC = (dtLocalResetTime.ToUniversalTime()).Ticks;

			// 퀘스트 데일리 리셋 기록
			foreach( KeyValuePair<uint, QuestSection> kv in _questSections )
			{
				uint questTableId = kv.Key;
				QuestSection questSection = kv.Value;

				// Only the quest's first group is consulted for type and limit-day settings,
				// whatever group the player is in now.
				B1DataNode questGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(kv.Key, 0);
				int questType = B1DataNodeHelper.GetQuestTableType(kv.Key, 0 );

				// Daily quests restart from group 0 with a zero counter.
				if( questType == questTypeDaily )
				{
					questSection.value = 0;

					questSection.groupIndex = 0;


					
				}

				// Drops activation entries for limit-day quests whose end time has already passed,
				// using the current wall clock rather than timeNowUtc.
				bool isLimitDayActive = B1DataNodeHelper.GetQuestTableIsLimitDayActive(questGroupNode);
				if (isLimitDayActive
					&& false == IsActivatedLimitDayActiveQuest(questTableId))
				{
					_activatedQuestEndTimeUTC.Remove(questTableId);
				}
			}


			bNeedListReset = true;

			SetNeedUpdateUIQuetCompleteNotice(true);
		}
		return bNeedListReset;
	}

	public bool ProgressQuest(uint questTargetID, int valueAdd, int valueSubs, int subValue = -1, int subValue2 = -1, int subValue3 = -1)
	{
		bool newQuestSection = false;
		bool changed = false;

		// A reused buffer that is cleared on each call. It holds every group node in the table
		// whose target matches questTargetID.
		_questGroupDataNodes.Clear();
		B1DataNodeHelper.GetQuestTableQuestGroupNodesByTargetID(_questGroupDataNodes, questTargetID, 0);

		uint lastParentId = 0;

		for (int i = 0; i < _questGroupDataNodes.Count; ++i)
		{
			uint parentId = B1DataNodeHelper.GetUIntAttribute(_questGroupDataNodes[i]._ParentNode, "ID");
			// Matching groups of the same quest are handled once per run of consecutive nodes.
			// Progress is applied only to the quest's current group, not to every match.
			if (lastParentId != parentId)
			{
				lastParentId = parentId;
				QuestSection questSection = null;
				if ( ! _questSections.TryGetValue(parentId, out questSection) )
				{
					questSection = new QuestSection();

					questSection.value = 0;

					questSection.groupIndex = 0;

					_questSections.Add(parentId, questSection);

					newQuestSection = true;
				}

				B1DataNode parentDataNode = B1DataNodeHelper.GetQuestTableQuestNode(parentId);

				// A groupIndex at or past the child count means every group of the quest is
				// finished, so nothing is progressed.
				if (questSection.groupIndex < parentDataNode.GetChildNodeCount())
				{
					B1DataNode questGroupDataNode = parentDataNode.GetNode(questSection.groupIndex);
					uint dataQuestTargetId = B1DataNodeHelper.GetUIntAttribute(questGroupDataNode, "QuestTargetID");

					if (dataQuestTargetId == questTargetID)
					{
						bool sameSub = true;

						// A sub filter of -1 means "any". Any other value must equal the group's
						// matching SubValue attribute, or no progress is made.
						if (subValue != -1)
						{
							int sub = B1DataNodeHelper.GetIntAttribute(questGroupDataNode, "SubValue");
							if(sub != subValue)
								sameSub = false;
						}

						if (subValue2 != -1)
						{
							int sub2 = B1DataNodeHelper.GetIntAttribute(questGroupDataNode, "SubValue2");
							if(sub2 != subValue2)
								sameSub = false;
						}

						if (subValue3 != -1)
						{
							int sub3 = B1DataNodeHelper.GetIntAttribute(questGroupDataNode, "SubValue3");
							if(sub3 != subValue3)
								sameSub = false;
						}


						if(sameSub)
						{
							int goalValue = B1DataNodeHelper.GetIntAttribute(questGroupDataNode, "GoalValue");
							bool bIsContinueValue = B1DataNodeHelper.GetBoolAttribute(questGroupDataNode, "IsContinueValue");
							bool bIsStackableValue = B1DataNodeHelper.GetBoolAttribute(questGroupDataNode, "IsStackableValue");
							// Once the goal is reached, the value still changes only when the
							// group is marked continue or stackable.
							if (questSection.value < goalValue || bIsContinueValue || bIsStackableValue)
							{
								if (valueAdd > 0)
								{
									// Adds the increment and caps it at GoalValue unless the group
									// is continue. With value 3, goal 5 and valueAdd 4, the value
									// ends at 5; a continue group would keep 7.
									questSection.value += valueAdd;

									if (bIsContinueValue == false)
									{
										if (questSection.value > goalValue)
										{
											questSection.value = goalValue;
										}
									}
									changed = true;
								}
								else if (questSection.value < valueSubs)
								{
									// With no positive increment, valueSubs acts as an absolute
									// level that only raises the counter. For example, the player
									// level passed from CompleteQuest can lift 2 to 4, but never
									// lower it.
									questSection.value = valueSubs;
									changed = true;
								}
							}
						}
					}
				}
			}
		}

		// Creating a section counts as a change even if no progress was applied, so the caller and
		// the notice both refresh.
		if (changed || newQuestSection)
		{
			SetNeedUpdateUIQuetCompleteNotice(true);
		}

		return (changed || newQuestSection);
	}

	public bool CompleteQuest(uint questTableId, long timeNowUtc)
	{
		// Runs any due daily reset first, so a daily quest from the previous day is completed
		// against freshly cleared progress. The returned flag is not used afterwards.
		bool bStateSeries = UpdateQuestResetState(timeNowUtc);

		QuestSection questSection = null;
		if (! _questSections.TryGetValue(questTableId, out questSection))
		{
			questSection = new QuestSection();

			questSection.value = 0;

			questSection.groupIndex = 0;

			_questSections.Add(questTableId, questSection);
		}

		B1DataNode nodeQuest = B1DataNodeHelper.GetQuestTableQuestNode(questTableId);

		if( questSection.groupIndex < nodeQuest.GetChildNodeCount() )
		{
			
			// 현재 퀘스트 값 검증
			B1DataNode nodeGroup = nodeQuest.GetNode(questSection.groupIndex);
			int goalValue = B1DataNodeHelper.GetIntAttribute(nodeGroup, "GoalValue");
			// Below the goal, nothing happens and the method still returns true.
			if (questSection.value >= goalValue)
			{
				bool bOpenTimeEnable = B1DataNodeHelper.GetBoolAttribute(nodeGroup, "OpenTimeEnable");
				if (bOpenTimeEnable == true)
				{
					int iSubValue = B1DataNodeHelper.GetIntAttribute(nodeGroup, "SubValue");
					int iSubValue2 = B1DataNodeHelper.GetIntAttribute(nodeGroup, "SubValue2");
					DateTime dateTime = new DateTime(timeNowUtc, DateTimeKind.Utc);
					int hour = dateTime.ToLocalTime().Hour;
					int minute =  dateTime.Minute;

					// Uses the same window as HasQuestGoalReachedNotice. Completion outside the
					// hours is refused with false, which is the only false result here.
					if (hour < iSubValue || hour > iSubValue2)
					{
						// 활성화 시각이 아닙니다.
						return false;
					}
					else
					{
						if (hour == iSubValue2 && minute > 0)
						{
							// 활성화 시각이 아닙니다.
							return false;
						}
					}
				}

				// value 변경

				bool bIsContinueValue = B1DataNodeHelper.GetBoolAttribute(nodeGroup, "IsContinueValue");
				bool bIsStackableValue = B1DataNodeHelper.GetBoolAttribute(nodeGroup, "IsStackableValue");

				// Continue groups carry the surplus forward; with a value of 7 and a goal of 5,
				// the next group starts at 2. Stackable groups keep the value, and all others
				// start from 0.
				if (bIsContinueValue)
				{
					questSection.value = questSection.value - goalValue;
				}
				else
				{
					if (!bIsStackableValue)
						questSection.value = 0;
				}
				
				
				// groupIndex 증가
				questSection.groupIndex++;

				// 현재 그룹에 해당하는 선행 퀘스트 진행 및 개방 확인
				int groupIndex = questSection.groupIndex;
				// If the next group tracks a first clear of a stage, a clear that already happened
				// is credited at once, since no new clear event will arrive for it.
				if (groupIndex < nodeQuest.GetChildNodeCount())
				{
					B1DataNode nextNodeGroup = nodeQuest.GetNode(groupIndex);
					uint dataQuestTargetId = B1DataNodeHelper.GetUIntAttribute(nextNodeGroup, "QuestTargetID");
					uint constFirstClearTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("AdvModeFirstClear");
					if (dataQuestTargetId == constFirstClearTargetId)
					{
						int mapId = B1DataNodeHelper.GetIntAttribute(nextNodeGroup, "SubValue");
						int dayIndex = B1DataNodeHelper.GetIntAttribute(nextNodeGroup, "SubValue2");
						int stageIndex = B1DataNodeHelper.GetIntAttribute(nextNodeGroup, "SubValue3");
						bool clearState = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(dayIndex, mapId, stageIndex);
						if (clearState)
						{
							ProgressQuest(constFirstClearTargetId, 1, 0, mapId, dayIndex, stageIndex);
						}
					}
				}

				// reward 지급(전달)
				int playerLevelReward = B1DataNodeHelper.GetIntAttribute(nodeGroup, "PlayerExpReward");
				// A successful level-up feeds the new level into ProgressQuest as an absolute
				// value for level-up quests.
				if (playerLevelReward > 0)
				{
					bool levelupResult = MonoSingleton<B1GameClient>.Instance.Player.LevelUp(playerLevelReward);
					if (levelupResult)
					{
						// 레벨업에 의한 퀘스트 진행
						uint playerLevelUpTargetId = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
						bool progressResult = ProgressQuest(playerLevelUpTargetId, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
					}
				}

				int goldReward = B1DataNodeHelper.GetIntAttribute(nodeGroup, "GoldReward");
				if (goldReward > 0)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(goldReward);
				}

				int cashReward = B1DataNodeHelper.GetIntAttribute(nodeGroup, "CashReward");
				if (cashReward > 0)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(cashReward);
				}

				int shieldReward = B1DataNodeHelper.GetIntAttribute(nodeGroup, "ShieldReward");
				if (shieldReward > 0)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(shieldReward);
				}

				int autoClearTicketReward = B1DataNodeHelper.GetIntAttribute(nodeGroup, "AutoClearTicketReward");
				if (autoClearTicketReward > 0)
				{
					uint itemTableId = B1DataNodeHelper.GetUIntAttribute(nodeGroup, "AutoClearTicketItemTableId");
					
					bool isStackableItem = B1DataNodeHelper.GetItemStackEnable(itemTableId);

					B1ItemData itemData = null;
					// Stackable tickets are added to an existing stack when there is one.
					// Otherwise a new item is created and added to the inventory.
					if (isStackableItem)
					{
						itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
					}

					if (itemData == null)
					{
						itemData = new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
					}
					
					// The count is added only if the item can stack, so a non-stackable ticket
					// reward grants one item regardless of the amount.
					if (itemData.GetStackEnable())
					{
						itemData.IncreaseStackCount(autoClearTicketReward);
					}
				}

				SetNeedUpdateUIQuetCompleteNotice(true);
			}
		}
		// True also when the quest has no groups left to complete.
		return true;
	}

	public bool ActivateActiveQuest(uint questTableId, int activeTimeSec)
	{
		B1DataNode nodeGroup = B1DataNodeHelper.GetQuestTableQuestGroupNode(questTableId, 0);
		// Quests that are neither limit-day nor need-active cannot be activated.
		bool isLimitDayActive = B1DataNodeHelper.GetQuestTableIsLimitDayActive(nodeGroup) || B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(nodeGroup);
		if (! isLimitDayActive)
		{
			return false;
		}

		// Zero sets the stored end time to 0. The code below then turns that 0 into today's
		// midnight end time, because the added duration is zero.
		if (activeTimeSec == 0)
		{
			// 충전소 활성화상태 해제
			if (_activatedQuestEndTimeUTC.ContainsKey(questTableId))
			{
				_activatedQuestEndTimeUTC[questTableId] = activeTimeSec;
			}
			else
			{
				_activatedQuestEndTimeUTC.Add(questTableId, activeTimeSec);
			}
		}

		// Converts seconds to 100-ns ticks: 86400 seconds (one day) gives 864,000,000,000 ticks.
		long activeTimeTick = (long)activeTimeSec * 1000 * 10000; // 초단위 ->tick 단위
		long oldTime = 0;
		if (_activatedQuestEndTimeUTC.TryGetValue(questTableId, out oldTime))
		{
			//연장구매일 경우 처리
            DateTime now = UnbiasedTime.Instance.Now();
            DateTime todayStart = new DateTime(now.Year, now.Month, now.Day);

			// Local midnight of today, built without a DateTimeKind, in raw ticks.
			long todayTick = todayStart.Ticks; //10000 == millisecond == 1/1000 second
			if (0 == oldTime)
			{
				// 아직 구매를 하지않았을경우
				long baseTimeTick = (todayStart.ToUniversalTime()).Ticks;
				// No end time stored yet: the end is local midnight today converted to UTC, plus
				// the duration.
				_activatedQuestEndTimeUTC[questTableId] = baseTimeTick + activeTimeTick;
			}
			else if (todayTick < oldTime)
			{
				// 일일리셋 이전에 구매했을경우, 하루더늘림
				_activatedQuestEndTimeUTC[questTableId] = oldTime + activeTimeTick;
			}
			else
			{
				// 일일 리셋 이후에 구매했을경우 오늘에서 하루 더늘림
				_activatedQuestEndTimeUTC[questTableId] = todayTick + activeTimeTick;
			}
		}
		else
		{
			// 초기 구매처리
            DateTime now = UnbiasedTime.Instance.Now();
            DateTime todayStart = new DateTime(now.Year, now.Month, now.Day);

			// First purchase: the end time is today's local midnight plus the duration, stored as
			// UTC ticks. One day of seconds gives the start of tomorrow.
			todayStart = todayStart.AddTicks(activeTimeTick);
			long remainTimeTick = (todayStart.ToUniversalTime()).Ticks;

			_activatedQuestEndTimeUTC.Add(questTableId, remainTimeTick);
		}

		SetNeedUpdateUIQuetCompleteNotice(true);

		return true;
	}

	public bool IsActivatedLimitDayActiveQuest(uint questTableId, long timeNowUtc = 0)
	{
		bool bIsActivatedLimitDayActiveQuest = false;
		
		// Zero stands for "use the current unbiased UTC time".
		if (timeNowUtc == 0)
		{
			timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		}

		long tempActivatedQuestEndTimeUTC = 0;
		if (null != _activatedQuestEndTimeUTC)
		{
			if (_activatedQuestEndTimeUTC.TryGetValue(questTableId, out tempActivatedQuestEndTimeUTC))
			{

				// Active up to and including the stored end tick. A quest with no entry is never
				// active.
				bIsActivatedLimitDayActiveQuest = (timeNowUtc <= tempActivatedQuestEndTimeUTC) ;
			}
		}

		return bIsActivatedLimitDayActiveQuest;
	}

	// for info table에서 현재 몇일차인지 표시  1 ~ 
	public int GetLimitDayQuestCurrentDay(uint questTableId)
	{
		B1DataNode nodeGroup = B1DataNodeHelper.GetQuestTableQuestGroupNode(questTableId, 0);
		bool isLimitDayActive = B1DataNodeHelper.GetQuestTableIsLimitDayActive(nodeGroup);
		if (! isLimitDayActive)
		{
			return 0;
		}

		long EndTimeTick = 0;

        if (_activatedQuestEndTimeUTC.TryGetValue(questTableId, out EndTimeTick))
        {
            long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
            // Counts days left, including today. 1.5 days remaining gives TotalDays 1.5, plus 1
            // gives 2.5, which truncates to 2; anything under one day shows 1.
            long userRemainTime = EndTimeTick - timeNowUtc;

            if (userRemainTime <= 0)
            {
                return 0;
            }
            else
            {
                TimeSpan userRemainTimeSpan = TimeSpan.FromTicks(userRemainTime);
                int curNumOfDay = (int)(userRemainTimeSpan.TotalDays + 1);

                return curNumOfDay;
            }
        }

        return 0;
	}

	public bool IsActivatedNeedActiveQuest(uint questTableId)
	{
		B1DataNode nodeGroup = B1DataNodeHelper.GetQuestTableQuestGroupNode(questTableId, 0);
		bool isNeedActiveQuest = B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(nodeGroup);
		if (!isNeedActiveQuest)
		{
			return false;
		}

		long EndTimeTick = 0;
		
		// Only the presence of an entry is checked, not its end time, so an expired or zero entry
		// still counts as activated.
		if(_activatedQuestEndTimeUTC.TryGetValue(questTableId, out EndTimeTick))
		{
			return true;
		}

		return false;
	}

	#endregion // class member functions
}
