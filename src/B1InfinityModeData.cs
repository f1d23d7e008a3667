using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Infinity mode state: the infinity points gathered in runs, the reward box slots they buy, the
/// best score of the day and the goal-score rewards claimed against it, and the next daily reset
/// (UTC ticks). Values that stay fixed come from the first InfinityModeTable row (stage 0): the
/// point maximum, the goal scores and their cash, the start time of a run
/// (InGamePlayStartTimeSec) and the kills that add time (TimePlusKillCount).
/// </summary>
public class B1InfinityModeData
{
	/// <summary>
	/// One box in a reward box slot. Its unlock timer starts at startTimeUTC (UTC ticks; 0 means
	/// not started) and runs for the UnlockTimeSec of its InfinityModeRewardBoxTable row.
	/// </summary>
	public class RewardBox
	{
		/// <summary>
		/// Lock and Ready are other names of Locked: a box waiting for its unlock to start.
		/// </summary>
		public enum RewardBoxState
		{
			Locked,
			Unlocking,
			Unlocked,
			Lock = Locked,
			Ready = Locked,
		}

		public uint rewardBoxTableId;
		public long startTimeUTC;

		public RewardBox(uint tableId)
		{
			rewardBoxTableId = tableId;
			startTimeUTC = 0;
		}

		public RewardBox(BinaryReader reader)
		{
			rewardBoxTableId = reader.ReadUInt32();
			startTimeUTC = reader.ReadInt64();
		}

		public void SaveData(BinaryWriter writer)
		{
			writer.Write(rewardBoxTableId);
			writer.Write(startTimeUTC);
		}

		/// <summary>
		/// Locked before its timer starts, Unlocking while time is left, Unlocked after.
		/// </summary>
		public RewardBoxState GetState()
		{
			if (startTimeUTC == 0)
			{
				return RewardBoxState.Locked;
			}

			B1DataNode tableNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(), rewardBoxTableId);
			int unlockTimeSec = Mathf.Max(0, B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockTimeSec(tableNode));
			if (GetRemainTimeSec(UnbiasedTime.Instance.UtcNow().Ticks, unlockTimeSec) > 0)
			{
				return RewardBoxState.Unlocking;
			}

			return RewardBoxState.Unlocked;
		}

		/// <summary>
		/// Seconds left until the box unlocks (rounded up); the whole unlock time before the timer
		/// starts.
		/// </summary>
		public long GetRemainTimeSec(long timeNowUtc, int unlockTimeSec)
		{
			if (startTimeUTC == 0)
			{
				return unlockTimeSec;
			}

			return B1GlobalHelper.GetRemainTimeSec(timeNowUtc, startTimeUTC, (long)unlockTimeSec);
		}
	}

	// One slot per box on the infinity mode screen (the game names them InfiBox 1 to 4).
	public const int RewardBoxSlotMaxCount = 4;

	private B1FixedRandomData _fixedRandomData;
	private B1FixedRandomData _rewardBoxBuyRandomData;
	private B1FixedRandomData[] _rewardBoxOpenRandomDataList;

	private int _infinityPoint;
	private int _bestGameScore;
	private int _lastWaveCount;
	private int _totalRewardBoxBuyCount;
	private long _nextDailyResetTimeUTC;
	private List<bool> _scoreRewardAcquiredList;
	private RewardBox[] _rewardBoxes;
	private Dictionary<uint, int> _rewardBoxOpenedCounts;

	private long _currentTimeUtc;

	private bool _autoReplayEnabled;
	private int _autoReplayCount;

	private bool _needUpdateNotice = true;
	private bool _hasNotice;

	// from table
	private bool _needUpdateFromTable = true;
	private int _infinityPointMax;
	private int[] _goalScoreList;
	private int[] _goalScoreRewardCashList;
	private int _inGamePlayStartTimeSec;
	private int _timePlusKillCount;

	private int dailyResetHr = 0;
	private int dailyResetMin = 0;
	private int dailyResetSec = 0;

	public B1InfinityModeData()
	{
		_fixedRandomData = new B1FixedRandomData();
		_rewardBoxBuyRandomData = new B1FixedRandomData();
		_rewardBoxOpenRandomDataList = new B1FixedRandomData[RewardBoxSlotMaxCount];
		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			_rewardBoxOpenRandomDataList[i] = new B1FixedRandomData();
		}

		_scoreRewardAcquiredList = new List<bool>();
		_rewardBoxes = new RewardBox[RewardBoxSlotMaxCount];
		_rewardBoxOpenedCounts = new Dictionary<uint, int>();

		LoadFromTable();
	}

	/// <summary>
	/// The read order must match SaveData exactly: the random streams, the counters, the claimed
	/// goal-score rewards, the box slots, then the opened count per box id.
	/// </summary>
	public B1InfinityModeData(BinaryReader reader)
	{
		_fixedRandomData = new B1FixedRandomData(reader);
		_rewardBoxBuyRandomData = new B1FixedRandomData(reader);
		_rewardBoxOpenRandomDataList = new B1FixedRandomData[RewardBoxSlotMaxCount];
		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			_rewardBoxOpenRandomDataList[i] = new B1FixedRandomData(reader);
		}

		_infinityPoint = reader.ReadInt32();
		_bestGameScore = reader.ReadInt32();
		_lastWaveCount = reader.ReadInt32();
		_totalRewardBoxBuyCount = reader.ReadInt32();
		_nextDailyResetTimeUTC = reader.ReadInt64();

		int scoreRewardCount = reader.ReadInt32();
		_scoreRewardAcquiredList = new List<bool>();
		for (int i = 0; i < scoreRewardCount; ++i)
		{
			_scoreRewardAcquiredList.Add(reader.ReadBoolean());
		}

		_rewardBoxes = new RewardBox[RewardBoxSlotMaxCount];
		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			if (reader.ReadBoolean())
			{
				_rewardBoxes[i] = new RewardBox(reader);
			}
		}

		int openedCount = reader.ReadInt32();
		_rewardBoxOpenedCounts = new Dictionary<uint, int>();
		for (int i = 0; i < openedCount; ++i)
		{
			uint rewardBoxTableId = reader.ReadUInt32();
			_rewardBoxOpenedCounts[rewardBoxTableId] = reader.ReadInt32();
		}

		LoadFromTable();
	}

	public void SaveData(BinaryWriter writer)
	{
		_fixedRandomData.SaveData(writer);
		_rewardBoxBuyRandomData.SaveData(writer);
		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			_rewardBoxOpenRandomDataList[i].SaveData(writer);
		}

		writer.Write(_infinityPoint);
		writer.Write(_bestGameScore);
		writer.Write(_lastWaveCount);
		writer.Write(_totalRewardBoxBuyCount);
		writer.Write(_nextDailyResetTimeUTC);

		writer.Write(_scoreRewardAcquiredList.Count);
		for (int i = 0; i < _scoreRewardAcquiredList.Count; ++i)
		{
			writer.Write(_scoreRewardAcquiredList[i]);
		}

		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			writer.Write(_rewardBoxes[i] != null);
			if (_rewardBoxes[i] != null)
			{
				_rewardBoxes[i].SaveData(writer);
			}
		}

		writer.Write(_rewardBoxOpenedCounts.Count);
		foreach (KeyValuePair<uint, int> kv in _rewardBoxOpenedCounts)
		{
			writer.Write(kv.Key);
			writer.Write(kv.Value);
		}
	}

	public bool GetNeedUpdateFromTable() { return _needUpdateFromTable; }
	public void SetNeedUpdateFromTable(bool needUpdate) { _needUpdateFromTable = needUpdate; }

	public void LoadFromTable()
	{
		if (GetNeedUpdateFromTable())
		{
			SetNeedUpdateFromTable(false);

			B1DataNode stageNode = B1DataNodeHelper.GetInfinityModeTableStageNode(0);
			_infinityPointMax = Mathf.Max(0, B1DataNodeHelper.GetInfinityModeTableInfinityPointMax(stageNode));
			_goalScoreList = B1DataNodeHelper.GetInfinityModeTableGoalScoreList(stageNode) ?? new int[0];
			_goalScoreRewardCashList = B1DataNodeHelper.GetInfinityModeTableGoalScoreRewardCashList(stageNode) ?? new int[0];
			_inGamePlayStartTimeSec = Mathf.Max(0, B1DataNodeHelper.GetIntAttribute(stageNode, "InGamePlayStartTimeSec"));
			// Used as a divisor by the game (a time bonus every n kills), so at least 1.
			_timePlusKillCount = Mathf.Max(1, B1DataNodeHelper.GetIntAttribute(stageNode, "TimePlusKillCount"));
		}
	}

	public B1FixedRandomData GetFixedRandomData()
	{
		return _fixedRandomData;
	}

	public int GetInGamePlayStartTimeSec()
	{
		return _inGamePlayStartTimeSec;
	}

	public int GetTimePlusKillCount()
	{
		return _timePlusKillCount;
	}

	#region daily reset

	public bool NeedUpdateDailyReset(long timeNowUtc)
	{
		return GetResetRemainTimeSec(timeNowUtc) <= 0;
	}

	/// <summary>
	/// At the reset moment (and on the first call) the day's best score and the claimed
	/// goal-score rewards start over, and the next reset is set to the next local midnight.
	/// Returns true when it reset.
	/// </summary>
	public bool UpdateResetTime(long timeNowUtc)
	{
		_currentTimeUtc = timeNowUtc;

		if (_nextDailyResetTimeUTC == 0 || _currentTimeUtc >= _nextDailyResetTimeUTC)
		{
			_bestGameScore = 0;
			_scoreRewardAcquiredList.Clear();

			DateTime dateTime = new DateTime(_currentTimeUtc, DateTimeKind.Utc).ToLocalTime();
			dateTime = dateTime.AddDays(1);
			DateTime nextReset = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dailyResetHr, dailyResetMin, dailyResetSec, DateTimeKind.Local);
			_nextDailyResetTimeUTC = nextReset.ToUniversalTime().Ticks;

			SetNeedUpdateNotice(true);
			return true;
		}

		return false;
	}

	public long GetResetRemainTimeSec(long timeNowUtc)
	{
		return B1GlobalHelper.GetRemainTimeSec(timeNowUtc, _nextDailyResetTimeUTC);
	}

	#endregion

	#region score

	public void SetLastWaveCount(int waveCount)
	{
		_lastWaveCount = waveCount;
	}

	public int GetBestGameScore()
	{
		return _bestGameScore;
	}

	public void RecordBestGameScore(int gameScore)
	{
		if (gameScore > _bestGameScore)
		{
			_bestGameScore = gameScore;
			SetNeedUpdateNotice(true);
		}
	}

	public int[] GetGoalScoreList()
	{
		return _goalScoreList;
	}

	public int[] GetGoalScoreRewardCashList()
	{
		return _goalScoreRewardCashList;
	}

	public bool IsScoreRewardAcquired(int scoreRewardIndex)
	{
		return scoreRewardIndex >= 0 && scoreRewardIndex < _scoreRewardAcquiredList.Count && _scoreRewardAcquiredList[scoreRewardIndex];
	}

	public void SetScoreRewardAcquired(int scoreRewardIndex)
	{
		if (scoreRewardIndex < 0)
			return;

		while (_scoreRewardAcquiredList.Count <= scoreRewardIndex)
		{
			_scoreRewardAcquiredList.Add(false);
		}

		_scoreRewardAcquiredList[scoreRewardIndex] = true;
		SetNeedUpdateNotice(true);
	}

	#endregion

	#region infinity point

	public int GetInfinityPoint()
	{
		return _infinityPoint;
	}

	public int GetInfinityPointMax()
	{
		return _infinityPointMax;
	}

	/// <summary>
	/// Points stop at the maximum, the price of one reward box.
	/// </summary>
	public void IncreaseInfinityPoint(int point)
	{
		if (point <= 0)
			return;

		_infinityPoint = (int)Math.Min((long)_infinityPoint + point, (long)_infinityPointMax);
		SetNeedUpdateNotice(true);
	}

	#endregion

	#region reward box

	public int GetRewardBoxSlotMaxCount()
	{
		return RewardBoxSlotMaxCount;
	}

	/// <summary>
	/// The box in a slot, or null for an empty slot or an index outside the slots.
	/// </summary>
	public RewardBox GetRewardBox(int slotIndex)
	{
		if (slotIndex < 0 || slotIndex >= RewardBoxSlotMaxCount)
			return null;

		return _rewardBoxes[slotIndex];
	}

	/// <summary>
	/// The first empty slot, or -1 when every slot holds a box.
	/// </summary>
	public int FistEmptyRewardBoxSlot()
	{
		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			if (_rewardBoxes[i] == null)
				return i;
		}

		return -1;
	}

	public bool HasEmptyRewardBoxSlot()
	{
		return FistEmptyRewardBoxSlot() >= 0;
	}

	/// <summary>
	/// Puts a new, locked box into the first empty slot. Unless it is free, it is paid with a full
	/// bar of infinity points and counts as a bought box. False when no slot is empty.
	/// </summary>
	public bool CreateRewardBoxEmptySlot(uint rewardBoxTableId, bool free)
	{
		int slotIndex = FistEmptyRewardBoxSlot();
		if (slotIndex < 0)
			return false;

		_rewardBoxes[slotIndex] = new RewardBox(rewardBoxTableId);

		if (!free)
		{
			_infinityPoint = Mathf.Max(0, _infinityPoint - _infinityPointMax);
			_totalRewardBoxBuyCount++;
		}

		SetNeedUpdateNotice(true);
		return true;
	}

	/// <summary>
	/// Empties the slot of an opened box and counts the opening for its box id.
	/// </summary>
	public void RemoveOpenedRewardBox(int slotIndex)
	{
		RewardBox rewardBox = GetRewardBox(slotIndex);
		if (rewardBox == null)
			return;

		_rewardBoxOpenedCounts[rewardBox.rewardBoxTableId] = GetRewardBoxOpenedCount(rewardBox.rewardBoxTableId) + 1;
		_rewardBoxes[slotIndex] = null;
		SetNeedUpdateNotice(true);
	}

	public int GetRewardBoxOpenedCount(uint rewardBoxTableId)
	{
		int count = 0;
		_rewardBoxOpenedCounts.TryGetValue(rewardBoxTableId, out count);
		return count;
	}

	public int GetTotalInfinityPointRewardBoxBuyCount()
	{
		return _totalRewardBoxBuyCount;
	}

	public B1FixedRandomData GetInfinityPointRewardBoxBuyRandomData()
	{
		return _rewardBoxBuyRandomData;
	}

	/// <summary>
	/// Each slot has its own stream for the contents of the boxes opened in it.
	/// </summary>
	public B1FixedRandomData GetInfinityPointRewardBoxOpenFixedRandomData(int slotIndex)
	{
		int index = Mathf.Clamp(slotIndex, 0, RewardBoxSlotMaxCount - 1);
		return _rewardBoxOpenRandomDataList[index];
	}

	/// <summary>
	/// Cash to open a box now: one cash per started secondsPerCash of the time left.
	/// </summary>
	public int CalcCrystalCount(int remainTimeSec, int secondsPerCash)
	{
		if (remainTimeSec <= 0 || secondsPerCash <= 0)
			return 0;

		return (remainTimeSec + secondsPerCash - 1) / secondsPerCash;
	}

	#endregion

	#region auto replay

	public bool GetAutoReplayEnabled()
	{
		return _autoReplayEnabled;
	}

	public void SetAutoReplayEnabled(bool enabled)
	{
		_autoReplayEnabled = enabled;
	}

	public void SetAutoReplayCount(int autoReplayCount)
	{
		_autoReplayCount = autoReplayCount;
	}

	public int GetAutoReplayCount()
	{
		return _autoReplayCount;
	}

	/// <summary>
	/// Stops at zero.
	/// </summary>
	public void DecreaseAutoReplayCount()
	{
		_autoReplayCount = Mathf.Max(0, _autoReplayCount - 1);
	}

	#endregion

	#region notice

	public void SetNeedUpdateNotice(bool needUpdate)
	{
		_needUpdateNotice = needUpdate;
	}

	/// <summary>
	/// Something to do on the infinity screen: a box ready to open, a full point bar with a free
	/// slot, or a reached goal score whose reward is not claimed. Box timers run on their own, so
	/// the boxes are looked at on every call; the rest is cached until SetNeedUpdateNotice(true).
	/// </summary>
	public bool HasAnyNotice()
	{
		if (_needUpdateNotice)
		{
			_needUpdateNotice = false;
			_hasNotice = false;

			if (_infinityPointMax > 0 && _infinityPoint >= _infinityPointMax && HasEmptyRewardBoxSlot())
			{
				_hasNotice = true;
			}

			int goalCount = Mathf.Min(_goalScoreList.Length, _goalScoreRewardCashList.Length);
			for (int i = 0; i < goalCount && !_hasNotice; ++i)
			{
				if (_bestGameScore >= _goalScoreList[i] && !IsScoreRewardAcquired(i))
				{
					_hasNotice = true;
				}
			}
		}

		if (_hasNotice)
			return true;

		for (int i = 0; i < RewardBoxSlotMaxCount; ++i)
		{
			if (_rewardBoxes[i] != null && _rewardBoxes[i].GetState() == RewardBox.RewardBoxState.Unlocked)
				return true;
		}

		return false;
	}

	#endregion
}
