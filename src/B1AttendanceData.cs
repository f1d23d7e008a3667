using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Attendance rewards and rest points, driven by the one row of AttendanceTable:
/// - consecutive login: the first login of each local day moves the consecutive-day count on (or
///   back to 1 after a missed day) and makes that day's reward claimable
///   (ConsecutiveLoginRewardItemTableIdList/CountList, day n uses entry (n-1) mod length);
/// - accumulated login: every login day counts; each AccumLoginRewardDayList entry reached gives
///   its reward once;
/// - play time: each PlayTimeRewardTimeSecList entry reached by today's play time gives its
///   reward once a day;
/// - rest points: one point per TimeSecPerRestPoint seconds away from the game (between
///   LogoutUpdate and LoginUpdate), up to RestPointMax, turned into rewards by the caller.
/// </summary>
public class B1AttendanceData
{
	private long _lastLoginDayTicks;
	private int _consecutiveLoginDayCount;
	private bool _consecutiveLoginRewardAcquired = true;
	private int _accumLoginDayCount;
	private int _accumLoginRewardAcquiredCount;
	private double _todayPlayTimeStartSec;
	private int _playTimeRewardAcquiredCount;
	private int _restPoint;
	private long _lastLogoutTimeUtc;

	// from table
	private bool _needUpdateFromTable = true;
	private uint[] _gachaRewardItemTableIdList;
	private uint[] _gachaTableIdList;
	private uint[] _consecutiveLoginRewardItemTableIdList;
	private int[] _consecutiveLoginRewardItemCountList;
	private int[] _accumLoginRewardDayList;
	private uint[] _accumLoginRewardItemTableIdList;
	private int[] _accumLoginRewardItemCountList;
	private int[] _playTimeRewardTimeSecList;
	private uint[] _playTimeRewardItemTableIdList;
	private int[] _playTimeRewardItemCountList;
	private int _restPointMax;
	private uint[] _restRewardItemTableIdList;
	private float[] _restRewardCountPerPointList;
	private int _timeSecPerRestPoint;
	private uint _autoSkillBuffItemTableId;
	private uint _autoReplayBuffItemTableId;
	private uint _goldBuffItemTableId;

	public B1AttendanceData()
	{
		LoadFromTable();
	}

	/// <summary>
	/// The read order must match SaveData exactly.
	/// </summary>
	public B1AttendanceData(BinaryReader reader)
	{
		_lastLoginDayTicks = reader.ReadInt64();
		_consecutiveLoginDayCount = reader.ReadInt32();
		_consecutiveLoginRewardAcquired = reader.ReadBoolean();
		_accumLoginDayCount = reader.ReadInt32();
		_accumLoginRewardAcquiredCount = reader.ReadInt32();
		_todayPlayTimeStartSec = reader.ReadDouble();
		_playTimeRewardAcquiredCount = reader.ReadInt32();
		_restPoint = reader.ReadInt32();
		_lastLogoutTimeUtc = reader.ReadInt64();

		LoadFromTable();
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_lastLoginDayTicks);
		writer.Write(_consecutiveLoginDayCount);
		writer.Write(_consecutiveLoginRewardAcquired);
		writer.Write(_accumLoginDayCount);
		writer.Write(_accumLoginRewardAcquiredCount);
		writer.Write(_todayPlayTimeStartSec);
		writer.Write(_playTimeRewardAcquiredCount);
		writer.Write(_restPoint);
		writer.Write(_lastLogoutTimeUtc);
	}

	public bool GetNeedUpdateFromTable() { return _needUpdateFromTable; }
	public void SetNeedUpdateFromTable(bool needUpdate) { _needUpdateFromTable = needUpdate; }

	/// <summary>
	/// Reads the settings row. With no AttendanceTable every list is empty and nothing is given.
	/// </summary>
	public void LoadFromTable()
	{
		if (GetNeedUpdateFromTable())
		{
			SetNeedUpdateFromTable(false);

			B1DataNode table = B1DataNodeHelper.GetAttendanceTable();
			if (table == null || table.GetChildNodeCount() == 0)
			{
				table = null;
			}

			_gachaRewardItemTableIdList = UIntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableGachaRewardItemTableIdList(table));
			_gachaTableIdList = UIntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableGachaTableIdList(table));
			_consecutiveLoginRewardItemTableIdList = UIntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableConsecutiveLoginRewardItemTableIdList(table));
			_consecutiveLoginRewardItemCountList = IntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableConsecutiveLoginRewardItemCountList(table));
			_accumLoginRewardDayList = IntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableAccumLoginRewardDayList(table));
			_accumLoginRewardItemTableIdList = UIntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableAccumLoginRewardItemTableIdList(table));
			_accumLoginRewardItemCountList = IntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableAccumLoginRewardItemCountList(table));
			_playTimeRewardTimeSecList = IntList(table == null ? null : B1DataNodeHelper.GetAttendanceTablePlayTimeRewardTimeSecList(table));
			_playTimeRewardItemTableIdList = UIntList(table == null ? null : B1DataNodeHelper.GetAttendanceTablePlayTimeRewardItemTableIdList(table));
			_playTimeRewardItemCountList = IntList(table == null ? null : B1DataNodeHelper.GetAttendanceTablePlayTimeRewardItemCountList(table));
			_restPointMax = table == null ? 0 : Mathf.Max(0, B1DataNodeHelper.GetAttendanceTableRestPointMax(table));
			_restRewardItemTableIdList = UIntList(table == null ? null : B1DataNodeHelper.GetAttendanceTableRestRewardItemTableIdList(table));
			_restRewardCountPerPointList = table == null ? null : B1DataNodeHelper.GetAttendanceTableRestRewardCountPerPointList(table);
			if (_restRewardCountPerPointList == null)
			{
				_restRewardCountPerPointList = new float[0];
			}
			_timeSecPerRestPoint = table == null ? 0 : Mathf.Max(0, B1DataNodeHelper.GetAttendanceTableTimeSecPerRestPoint(table));
			_autoSkillBuffItemTableId = table == null ? 0 : B1DataNodeHelper.GetAttendanceTableAutoSkillBuffItemTableId(table);
			_autoReplayBuffItemTableId = table == null ? 0 : B1DataNodeHelper.GetAttendanceTableAutoRelpayBuffItemTableId(table);
			_goldBuffItemTableId = table == null ? 0 : B1DataNodeHelper.GetAttendanceTableGoldBuffItemTableId(table);
		}
	}

	static uint[] UIntList(uint[] list)
	{
		return list ?? new uint[0];
	}

	static int[] IntList(int[] list)
	{
		return list ?? new int[0];
	}

	#region login

	/// <summary>
	/// Counts today's login, once per local day: the consecutive-day count goes on when the last
	/// login was yesterday and starts again at 1 otherwise; the accumulated count always goes on.
	/// A new day also makes today's consecutive reward claimable and restarts the play-time
	/// rewards. Rest points earned while away are added first.
	/// </summary>
	public void Login()
	{
		LoginUpdate();

		long todayTicks = UnbiasedTime.Instance.Now().Date.Ticks;
		if (_lastLoginDayTicks == todayTicks)
		{
			return;
		}

		long yesterdayTicks = todayTicks - TimeSpan.TicksPerDay;
		if (_lastLoginDayTicks == yesterdayTicks)
		{
			_consecutiveLoginDayCount++;
		}
		else
		{
			_consecutiveLoginDayCount = 1;
		}

		_accumLoginDayCount++;
		_lastLoginDayTicks = todayTicks;
		_consecutiveLoginRewardAcquired = false;

		_playTimeRewardAcquiredCount = 0;
		_todayPlayTimeStartSec = GetTotalPlayTimeSec();
	}

	/// <summary>
	/// The game goes to the background: the time away starts now.
	/// </summary>
	public void LogoutUpdate()
	{
		_lastLogoutTimeUtc = UnbiasedTime.Instance.UtcNow().Ticks;
	}

	/// <summary>
	/// Back in the game: one rest point for each full TimeSecPerRestPoint away, up to the max.
	/// </summary>
	public void LoginUpdate()
	{
		if (_lastLogoutTimeUtc <= 0)
		{
			return;
		}

		long awayTicks = UnbiasedTime.Instance.UtcNow().Ticks - _lastLogoutTimeUtc;
		_lastLogoutTimeUtc = 0;

		if (awayTicks <= 0 || _timeSecPerRestPoint <= 0)
		{
			return;
		}

		long points = awayTicks / (TimeSpan.TicksPerSecond * _timeSecPerRestPoint);
		_restPoint = (int)Math.Min((long)_restPoint + points, (long)_restPointMax);
	}

	static double GetTotalPlayTimeSec()
	{
		B1UserData user = MonoSingleton<B1GameClient>.Instance.User;
		return user != null ? user.GetPlayTimeSec() : 0;
	}

	public bool HasNoticeAny()
	{
		return HasNoticeConsecutiveLoginReward() || HasNoticeAccumLoginReward() || HasNoticePlayTimeReward() || HasNoticeRestRewardAcquire();
	}

	#endregion

	#region consecutive login

	public uint[] GetGachaRewardItemTableIdList()
	{
		return _gachaRewardItemTableIdList;
	}

	public uint[] GetGachaTableIdList()
	{
		return _gachaTableIdList;
	}

	public bool HasNoticeConsecutiveLoginReward()
	{
		int count = Mathf.Min(_consecutiveLoginRewardItemTableIdList.Length, _consecutiveLoginRewardItemCountList.Length);
		return !_consecutiveLoginRewardAcquired && _consecutiveLoginDayCount > 0 && count > 0;
	}

	/// <summary>
	/// Hands out today's consecutive-login reward once: true with the item and count, or false
	/// when there is nothing (left) to give.
	/// </summary>
	public bool AcquireCheckConsecutiveLoginReward(out uint itemTableId, out int itemCount)
	{
		itemTableId = 0;
		itemCount = 0;

		if (!HasNoticeConsecutiveLoginReward())
		{
			return false;
		}

		int count = Mathf.Min(_consecutiveLoginRewardItemTableIdList.Length, _consecutiveLoginRewardItemCountList.Length);
		int index = (_consecutiveLoginDayCount - 1) % count;
		itemTableId = _consecutiveLoginRewardItemTableIdList[index];
		itemCount = _consecutiveLoginRewardItemCountList[index];
		_consecutiveLoginRewardAcquired = true;
		return true;
	}

	#endregion

	#region accumulated login

	public bool HasNoticeAccumLoginReward()
	{
		int count = Mathf.Min(_accumLoginRewardDayList.Length, Mathf.Min(_accumLoginRewardItemTableIdList.Length, _accumLoginRewardItemCountList.Length));
		return _accumLoginRewardAcquiredCount < count && _accumLoginDayCount >= _accumLoginRewardDayList[_accumLoginRewardAcquiredCount];
	}

	/// <summary>
	/// Hands out the next accumulated-login reward whose day count is reached, one per call.
	/// </summary>
	public bool AcquireCheckAccumLoginReward(out uint itemTableId, out int itemCount)
	{
		itemTableId = 0;
		itemCount = 0;

		if (!HasNoticeAccumLoginReward())
		{
			return false;
		}

		itemTableId = _accumLoginRewardItemTableIdList[_accumLoginRewardAcquiredCount];
		itemCount = _accumLoginRewardItemCountList[_accumLoginRewardAcquiredCount];
		_accumLoginRewardAcquiredCount++;
		return true;
	}

	#endregion

	#region play time

	public bool HasNoticePlayTimeReward()
	{
		int count = Mathf.Min(_playTimeRewardTimeSecList.Length, Mathf.Min(_playTimeRewardItemTableIdList.Length, _playTimeRewardItemCountList.Length));
		if (_playTimeRewardAcquiredCount >= count)
		{
			return false;
		}

		double todayPlayTimeSec = GetTotalPlayTimeSec() - _todayPlayTimeStartSec;
		return todayPlayTimeSec >= _playTimeRewardTimeSecList[_playTimeRewardAcquiredCount];
	}

	/// <summary>
	/// Hands out the next play-time reward that today's play time has reached, one per call.
	/// </summary>
	public bool AcquireCheckPlaytimeReward(out uint itemTableId, out int itemCount)
	{
		itemTableId = 0;
		itemCount = 0;

		if (!HasNoticePlayTimeReward())
		{
			return false;
		}

		itemTableId = _playTimeRewardItemTableIdList[_playTimeRewardAcquiredCount];
		itemCount = _playTimeRewardItemCountList[_playTimeRewardAcquiredCount];
		_playTimeRewardAcquiredCount++;
		return true;
	}

	#endregion

	#region rest

	public bool HasNoticeRestRewardAcquire()
	{
		return _restPoint > 0 && _restRewardItemTableIdList.Length > 0;
	}

	public int GetRestPoint()
	{
		return _restPoint;
	}

	public void ResetRestPoint()
	{
		_restPoint = 0;
	}

	public int GetRestRewardPointMax()
	{
		return _restPointMax;
	}

	public int GetTimeSecPerRestPoint()
	{
		return _timeSecPerRestPoint;
	}

	public uint[] GetRestRewardItemTableIdList()
	{
		return _restRewardItemTableIdList;
	}

	public float[] GetRestRewardCountPerPointList()
	{
		return _restRewardCountPerPointList;
	}

	public uint GetAutoSkillBuffItemTableId()
	{
		return _autoSkillBuffItemTableId;
	}

	public uint GetAutoReplayBuffItemTableId()
	{
		return _autoReplayBuffItemTableId;
	}

	public uint GetGoldBuffItemTableId()
	{
		return _goldBuffItemTableId;
	}

	#endregion
}
