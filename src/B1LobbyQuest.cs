/*
 * Drives the lobby quest screen. It rebuilds the visible quest list for the selected tab (daily,
 * main or achievement), keeps the three tab notice badges in step, and sends quest completion
 * requests. RefreshUI is the single rebuild path, reached from Enter, the tab handlers, the
 * once-per-second reset check in Update and a successful completion. It only does work while
 * _needUpdateUI is set, so callers that must force a rebuild set that flag first. The panel
 * identity is looked up lazily and cached. _lastQuestTableId carries the quest picked by
 * OnClickQuestComplete into RequestQuestComplete and its network retry.
 */
using UnityEngine;
using System.Collections.Generic;

public class B1LobbyQuest : B1LobbyBase
{
	/// <summary>
	/// Seconds since the last reset check in Update. It is set back to zero once it reaches one
	/// second, so the check runs about once per second.
	/// </summary>
	float _timeAccumSec;
	/// <summary>
	/// Gate for RefreshUI: set when the list must be rebuilt and cleared as the rebuild starts, so
	/// repeated calls without a change do nothing.
	/// </summary>
	bool _needUpdateUI = true;

	internal dfPanel _QuestPanel;
	internal B1UILobbyQuestIdentity _questIdentity;

	List<GameObject> _dailyQeustSlots = new List<GameObject>();
	List<GameObject> _consecutiveQeustSlots = new List<GameObject>();

	/// <summary>
	/// Quest table ID chosen by the last completion click. uint.MaxValue means none, and
	/// RequestQuestComplete does nothing in that state.
	/// </summary>
	internal uint _lastQuestTableId = uint.MaxValue;

	QuestCategory _curQuestCategory = QuestCategory.QC_Daily;

	public enum QuestCategory
	{
		QC_Daily,
		QC_Main,
		QC_Achievement,
	}

	public B1LobbyQuest(string name) : base(name)
	{
	}

	public override void Enter()
	{
		// Panel and identity are fetched only once and kept; RefreshUI repeats this lookup because
		// it can be reached without Enter.
		if (_QuestPanel == null)
		{
			_QuestPanel = B1LobbyManager.Instance.GetPanel(LobbyName);
			_questIdentity = _QuestPanel.GetSafeComponent<B1UILobbyQuestIdentity>();
		}
		_questIdentity.Panel.Reset();

        // Forcing the flag makes every entry rebuild the list, even when nothing was marked dirty
        // while the screen was away.
        _needUpdateUI = true;
		UpdateUI();
	}

	public override void Leave()
	{
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	public override void UpdateUI()
	{
		RefreshUI();
	}

	public override void Update()
	{
		_timeAccumSec += Time.deltaTime;
		// Checking the reset time only once per second keeps the reset-time query out of every
		// frame. Any time past one second is dropped when the counter is zeroed.
		if (_timeAccumSec >= 1.0f)
		{
			_timeAccumSec = 0.0f;

			long remainTimeSec = MonoSingleton<B1GameClient>.Instance.Quest.GetResetRemainTimeSec(UnbiasedTime.Instance.UtcNow().Ticks);
			// Zero or less means the reset moment has passed, so the list is rebuilt, the lobby UI
			// refreshed and a notice popup shown with system messages 713, 1223 and 103.
			if (remainTimeSec <= 0)
			{
				SetNeedUpdateUI(true);
				UpdateUI();
				B1LobbyManager.Instance.UpdateUILobby();

                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
                				B1DataNodeHelper.GetSystemMessage(713u),
                				B1DataNodeHelper.GetSystemMessage(1223u),
                				B1DataNodeHelper.GetSystemMessage(103u),
                				null);
			}
		}
	}

	public void SetNeedUpdateUI(bool needUpdate)
	{
		_needUpdateUI = needUpdate;
	}

	public void SetCurrentQuestCategory(QuestCategory questCategory)
	{
		// Only a real change marks the UI dirty, so clicking the tab that is already selected
		// leaves RefreshUI with nothing to do.
		if (_curQuestCategory != questCategory)
		{
			_curQuestCategory = questCategory;
			_needUpdateUI = true;
		}
	}

	public void OnClickQuestDailyTab()
	{
		SetCurrentQuestCategory(QuestCategory.QC_Daily);
		RefreshUI();
	}

	public void OnClickQuestMainTab()
	{
		SetCurrentQuestCategory(QuestCategory.QC_Main);
		RefreshUI();
	}

	public void OnClickQuestAchievementTab()
	{
		SetCurrentQuestCategory(QuestCategory.QC_Achievement);
		RefreshUI();
	}

	public void RefreshUI()
	{
		if (!_needUpdateUI)
		{
			return;
		}

		_needUpdateUI = false;

		if (_QuestPanel == null)
		{
			_QuestPanel = B1LobbyManager.Instance.GetPanel(LobbyName);
			_questIdentity = _QuestPanel.GetSafeComponent<B1UILobbyQuestIdentity>();
		}

		// 현재 카테고리에 보일 퀘스트만 모아서 출력한다.
		// 퀘스트는 현재 Complete 도달한 퀘스트보다 큰 id 중에 취사선택해서 보여준다.

		MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(UnbiasedTime.Instance.UtcNow().Ticks);

		// When the quest data reports that its completion notice needs updating, the lobby-wide UI
		// is refreshed as well.
		if (MonoSingleton<B1GameClient>.Instance.Quest.GetNeedUpdateUIQuetCompleteNotice())
		{
			B1LobbyManager.Instance.UpdateUILobby();
		}

		switch (_curQuestCategory)
		{
			case QuestCategory.QC_Daily:
				_questIdentity.DailyTabFocus.IsVisible = true;
				_questIdentity.MainTabFocus.IsVisible = false;
				_questIdentity.AchievementTabFocus.IsVisible = false;
				break;
			case QuestCategory.QC_Main:
				_questIdentity.DailyTabFocus.IsVisible = false;
				_questIdentity.MainTabFocus.IsVisible = true;
				_questIdentity.AchievementTabFocus.IsVisible = false;
				break;
			case QuestCategory.QC_Achievement:
				_questIdentity.DailyTabFocus.IsVisible = false;
				_questIdentity.MainTabFocus.IsVisible = false;
				_questIdentity.AchievementTabFocus.IsVisible = true;
				break;
			default:
				break;
		}

		// Badge flags for all three tabs are worked out on every rebuild, whichever tab is shown,
		// since the category filter only applies when adding to the list.
		bool hasDailyQuestCompleteNotice = false;
		bool hasMainQuestCompleteNotice = false;
		bool hasAchievementQuestCompleteNotice = false;

		// 현재 진행중인 퀘스트 ID 리스트
		List<uint> allQuestIDList = new List<uint>();
		List<uint> completeQuestIDList = new List<uint>();

		int playerLevel = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();

		// 실제 visible 인 quest들..
		List<B1DataNode> questTableNodeList = B1DataNodeHelper.GetNodes("QuestTable.Quest");
		for (int i = 0; i < questTableNodeList.Count; i++)
		{
			bool hasCompleteQuest = false;

			B1DataNode questGroupNode = questTableNodeList[i];
			uint questTableId = B1DataNodeHelper.GetUIntAttribute(questGroupNode, "ID");

			int questIndex = 0;
			int goalValue = 0;
			// questIndex is the step reached inside this quest group and goalValue the progress on
			// it. Groups the quest data does not know are skipped.
			bool findResult = MonoSingleton<B1GameClient>.Instance.Quest.GetQuestInfo(questTableId, out questIndex, out goalValue);
			if (!findResult)
			{
                continue;
			}

            // An index at or past the group's child count means every step is used up; for
            // example, a group with three steps and index 3 is left out.
            if (questIndex >= questGroupNode.GetChildNodeCount())
            {
                continue;
            }
			B1DataNode questNode = questGroupNode.GetNode(questIndex);

			bool isVisible = B1DataNodeHelper.GetQuestTableVisible(questNode);
			if (!isVisible)
			{
				continue;
			}

			bool isOpenTimeEnable = B1DataNodeHelper.GetBoolAttribute(questNode, "OpenTimeEnable");

			bool isNeedActiveQuest = B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(questNode);
			bool isLimitDayActiveQuest = false;
			bool isActiveQuest = false;
			// Activation is only checked for quests that need it. Limit-day quests use the
			// limit-day check with 0 as second argument; others use the plain activation check.
			if (isNeedActiveQuest)
			{
				isLimitDayActiveQuest = B1DataNodeHelper.GetQuestTableIsLimitDayActive(questNode);
				if (isLimitDayActiveQuest)
				{
					isActiveQuest = MonoSingleton<B1GameClient>.Instance.Quest.IsActivatedLimitDayActiveQuest(questTableId, 0);
				}
				else
				{
					isActiveQuest = MonoSingleton<B1GameClient>.Instance.Quest.IsActivatedNeedActiveQuest(questTableId);
				}
			}

			int questType = B1DataNodeHelper.GetIntAttribute(questNode, "Type");
			int goalValueMax = B1DataNodeHelper.GetIntAttribute(questNode, "GoalValue");

			// notice 판정
			if (questType == 1)
			{
				// Each badge flag only turns on during the loop, and once a quest of that type
				// qualifies, later quests cannot clear it. Quests needing activation count only
				// when active; others count only without an open time. Achievements (type 3)
				// ignore activation.
				if (isNeedActiveQuest)
				{
					if (!hasDailyQuestCompleteNotice)
						hasDailyQuestCompleteNotice = (goalValue >= goalValueMax && isActiveQuest);
				}
				else if (!hasDailyQuestCompleteNotice && !isOpenTimeEnable)
				{
					hasDailyQuestCompleteNotice = (goalValue >= goalValueMax);
				}
			}
			else if (questType == 2)
			{
				if (isNeedActiveQuest)
				{
					if (!hasMainQuestCompleteNotice)
						hasMainQuestCompleteNotice = (goalValue >= goalValueMax && isActiveQuest);
				}
				else if (!hasMainQuestCompleteNotice && !isOpenTimeEnable)
				{
					hasMainQuestCompleteNotice = (goalValue >= goalValueMax);
				}
			}
			else if (questType == 3)
			{
				if (!hasAchievementQuestCompleteNotice && !isOpenTimeEnable)
				{
					hasAchievementQuestCompleteNotice = (goalValue >= goalValueMax);
				}
			}
			else
			{
				// 퀘스트 타입은 3까지만 있으므로, 그 이외의 타입은 일단 넘어가도록
				continue;
			}

			// complete 판정
			if (isNeedActiveQuest)
			{
				// Complete means progress reached the goal value, no open time and, if activation
				// is required, an active quest; progress 5 of goal 5 with activation required but
				// inactive is not complete.
				hasCompleteQuest = (goalValue >= goalValueMax) && !isOpenTimeEnable && isActiveQuest;
			}
			else
			{
				hasCompleteQuest = (goalValue >= goalValueMax) && !isOpenTimeEnable;
			}

			// 기획 의도
			// 해당 퀘스트가 오픈 시간이 있는 퀘스트라면
			if (isOpenTimeEnable)
			{
				// A quest with an open time is hidden while any of its non-zero previous quest IDs
				// is already in allQuestIDList. That list only holds quests of the current tab met
				// earlier in table order.
				uint[] mainQuestIDList = B1DataNodeHelper.GetUIntArrayAttribute(questNode, "OpenTimePrevQuestIDList");

				bool isIDListContained = false;
				for (int k = 0; k < mainQuestIDList.Length; k++)
				{
					if (mainQuestIDList[k] == 0)
						continue;

					if (allQuestIDList.Contains(mainQuestIDList[k]))
					{
						isIDListContained = true;
						break;
					}
				}

				if (!isIDListContained)
				{
					// 시간은 계속 바뀌므로, 캐싱해둔 현재 시각으로 기획이 원하는대로 이벤트를 출력한다
					int userCanStart = B1DataNodeHelper.GetIntAttribute(questNode, "SubValue");
					int userCanEnd = B1DataNodeHelper.GetIntAttribute(questNode, "SubValue2");

					System.DateTime dt = UnbiasedTime.Instance.Now();
					int currentHour = dt.Hour;
					int currentMinute = dt.Minute;
					// The window runs from the SubValue hour up to exactly SubValue2 o'clock. With
					// 12 and 14, 14:00 still passes and 14:01 drops the quest, while 11:30 keeps
					// it listed but not complete. From the start hour on, the quest counts as
					// complete regardless of progress and raises the daily badge.
					if (currentHour < userCanEnd || (currentHour == userCanEnd && currentMinute <= 0))
					{
						hasCompleteQuest = (currentHour >= userCanStart);

						if (hasCompleteQuest)
						{
							hasDailyQuestCompleteNotice = true;
						}
					}
					else
					{
						// 오픈시간이 끝났으므로, 해당 퀘스트를 출력하지 않는다.
						continue;
					}
				}
				else
				{
					continue;
				}
			}

			// Only quests of the shown tab are listed. Complete ones are inserted at the front and
			// the rest appended, so table order A complete, B open, C complete gives the list C,
			// A, B.
			if ((_curQuestCategory == QuestCategory.QC_Daily && questType == 1)
				|| (_curQuestCategory == QuestCategory.QC_Main && questType == 2)
				|| (_curQuestCategory == QuestCategory.QC_Achievement && questType == 3))
			{
				if (hasCompleteQuest)
					allQuestIDList.Insert(0, questTableId);
				else
					allQuestIDList.Add(questTableId);
			}
		}

		if (allQuestIDList.Count > 0)
		{
			_questIdentity.Panel.ScrollToTop();
		}

		_questIdentity.Panel.Virtualize(allQuestIDList);

		// With no quests, the description label shows a tab-specific system message (3910, 3911 or
		// 3912) in place of the list.
		_questIdentity.QuestCompleteDescLabel.IsVisible = allQuestIDList.Count <= 0;
		if (allQuestIDList.Count <= 0)
		{
			string desc = "";
			if (_curQuestCategory == QuestCategory.QC_Daily)
			{
				uint descTextID = 3910u;
				desc = B1DataNodeHelper.GetSystemMessage(descTextID);
			}
			else if (_curQuestCategory == QuestCategory.QC_Main)
			{
				uint descTextID = 3911u;
				desc = B1DataNodeHelper.GetSystemMessage(descTextID);
			}
			else
			{
				uint descTextID = 3912u;
				desc = B1DataNodeHelper.GetSystemMessage(descTextID);
			}
			_questIdentity.QuestCompleteDescLabel.Text = desc;
		}

		// Badges are applied last, from flags gathered over every quest type in the table.
		_questIdentity.DailyTabNotice.IsVisible = hasDailyQuestCompleteNotice;
		_questIdentity.MainTabNotice.IsVisible = hasMainQuestCompleteNotice;
		_questIdentity.AchievementTabNotice.IsVisible = hasAchievementQuestCompleteNotice;
	}

	public void OnClickQuestComplete(dfControl completeBtn)
	{
		// The clicked button's parent holds the quest slot identity; uint.MaxValue there means the
		// slot carries no quest.
		GameObject parent = completeBtn.gameObject.transform.parent.gameObject;
		B1UIQuestIdentity b1Quest = parent.GetSafeComponent<B1UIQuestIdentity>();
		if (b1Quest.GetQuestTableId() != uint.MaxValue)
		{
			_lastQuestTableId = b1Quest.GetQuestTableId();

			// Activation rules are read from step 0 of the quest group. When activation is
			// required but missing, the player is sent to the Shop lobby's package tab instead of
			// completing.
			B1DataNode questGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(_lastQuestTableId, 0);
			bool isNeedActiveQuest = B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(questGroupNode);
			if (isNeedActiveQuest)
			{
				bool isLimitDayActiveQuest = B1DataNodeHelper.GetQuestTableIsLimitDayActive(questGroupNode);
				if (isLimitDayActiveQuest)
				{
					bool isActiveQuest = MonoSingleton<B1GameClient>.Instance.Quest.IsActivatedLimitDayActiveQuest(_lastQuestTableId, 0);
					if (isActiveQuest)
					{
						RequestQuestComplete();
					}
					else
					{
						B1LobbyManager.Instance.ChangeLobby("Shop");
						B1LobbyShop shop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
						shop.OnClickPackageTab();
					}
				}
				else
				{
					bool isActiveQuest = MonoSingleton<B1GameClient>.Instance.Quest.IsActivatedNeedActiveQuest(_lastQuestTableId);
					if (isActiveQuest)
					{
						RequestQuestComplete();
					}
					else
					{
						B1LobbyManager.Instance.ChangeLobby("Shop");
						B1LobbyShop shop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
						shop.OnClickPackageTab();
					}
				}
			}
			else
			{
				RequestQuestComplete();
			}
		}
	}

	public void RequestQuestComplete()
	{
		// Popup events are blocked and the loading indicator shown while the request runs. The
		// callback lifts both before handling any result, so every outcome unblocks the screen.
		if (_lastQuestTableId != uint.MaxValue)
		{
			B1LobbyManager.Instance.PopupEventBlock(true);
			B1LobbyManager.Instance.LoadingActive(true);

			MonoSingleton<B1GameClient>.Instance.TryQuestComplete(_lastQuestTableId, (result) =>
			{
				B1LobbyManager.Instance.PopupEventBlock(false);
				B1LobbyManager.Instance.LoadingActive(false);

				if (result == B1GameResultCode.Success)
				{
					// On success the list is forced to rebuild, the lobby refreshes and the reward
					// popup opens. The level-up notice waits for the reward popup's callback, and
					// the level-changed flag is cleared first so it shows once.
					SetNeedUpdateUI(true);
					UpdateUI();
					B1LobbyManager.Instance.UpdateUILobby();

					B1LobbyManager.Instance.OpenPopup("Popup_ItemList", false);
					B1PopupItemList loot = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
					loot.SetRewardListFromQuest(_lastQuestTableId, () =>
					{
						if (MonoSingleton<B1GameClient>.Instance.Player.GetPlayerLevelChanged())
						{
							MonoSingleton<B1GameClient>.Instance.Player.SetPlayerLevelChanged(false);

							B1LobbyManager.Instance.OpenPopup("Popup_Notice", false);
							B1PopupNotice popup = B1LobbyManager.Instance.GetPopup("Popup_Notice") as B1PopupNotice;
							popup.SetPlayerLevelUpDesc();
						}
					});
				}
				else if (result == B1GameResultCode.NetworkError)
				{
					// A network error offers this same method as the retry, which reuses the
					// stored _lastQuestTableId.
					B1LobbyManager.Instance.OpenPopupNotice(result, RequestQuestComplete);
				}
				else
				{
					B1LobbyManager.Instance.OpenPopupNotice(result);
				}
			});
		}
	}
}
