/*
 * Tracks a player's daily-mode counters (play tickets and clears) and the UTC tick at which they
 * next reset. It saves and loads them together with a B1FixedRandomData through a
 * BinaryWriter/BinaryReader pair. Callers pass the current UTC time in ticks to UpdateResetTime,
 * which refills the tickets from the daily-mode table once the reset point has passed. The other
 * methods read or spend the counters.
 */
using UnityEngine;
using System;
using System.IO;

public class B1DailyModeData {
	public B1DailyModeData() {
		_fixedRandomData = new B1FixedRandomData();
        LoadFromTable();
	}
	
	public B1DailyModeData(BinaryReader reader) {
		// Reads fields in exactly the order SaveData writes them: fixed random data, clear count,
		// ticket count, then the reset tick. Any change on one side must be mirrored on the other.
		_fixedRandomData = new B1FixedRandomData(reader);
		_todayClearCount = reader.ReadChar ();
		_todayPlayTicketCount = reader.ReadChar ();
		_nextDailyResetTimeUTC = reader.ReadInt64 ();
		
		LoadFromTable();
	}

    public void SaveData(BinaryWriter writer)
    {
        _fixedRandomData.SaveData(writer);
        // Counts are narrowed to char so they pair with the ReadChar calls in the reading
        // constructor.
        writer.Write((char)_todayClearCount);
        writer.Write((char)_todayPlayTicketCount);
        writer.Write(_nextDailyResetTimeUTC);
    }
	
    public bool GetNeedUpdateFromTable()
    {
        return _needUpdateFromTable;
    }

    public void SetNeedUpdateFromTable(bool needUpdate)
    {
        _needUpdateFromTable = needUpdate;
    }

    public void LoadFromTable()
    {
        // The flag starts true, so the first call, made from either constructor, only turns it
        // off.
        if (GetNeedUpdateFromTable())
        {
            SetNeedUpdateFromTable(false);
        }
    }

	public B1FixedRandomData GetFixedRandomData() {
		return _fixedRandomData;
	}
	
	public void IncreaseTodayPlayTicket() {
		_todayPlayTicketCount++;
	}
	
	public int GetTodayPlayTicketCount() {
		return _todayPlayTicketCount;
	}
	
	public int GetTodayClearCount() {
		return _todayClearCount;
	}
	
	/// <summary>
	/// Spending a ticket counts as a clear. With 2 tickets and 0 clears, one call leaves 1 and 1
	/// and returns true; at 0 tickets nothing changes and false is returned.
	/// </summary>
	public bool UseTodayPlayTicket() {
		if (_todayPlayTicketCount > 0) {
			_todayPlayTicketCount--;
			_todayClearCount++;
			return true;
		}
		return false;
	}
	
	public int GetCurrentDayOfWeek() {
		// Uses the time last passed to UpdateResetTime, not the live clock, converted to local
		// time.
		return (int)new DateTime (_currentTimeUtc, DateTimeKind.Utc).ToLocalTime().DayOfWeek;
	}

	public bool NeedUpdateDailyReset(long timeNowUtc) {
		long secs = GetResetRemainTimeSec(timeNowUtc);
		return secs <= 0;
	}
	
	public bool UpdateResetTime(long timeNowUtc) {
		_currentTimeUtc = timeNowUtc;
		
		// A reset tick of 0 means no reset time was ever set, as on a new object, so the refill
		// runs on the first call.
		if (_nextDailyResetTimeUTC == 0 || (_nextDailyResetTimeUTC != 0 && _currentTimeUtc >= _nextDailyResetTimeUTC)) {
			DateTime dateTime = new DateTime(_currentTimeUtc, DateTimeKind.Utc);
			dateTime = dateTime.ToLocalTime();
			int dayOfWeek = (int)dateTime.DayOfWeek;
			
			B1DataNode dailyDayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(dayOfWeek);
			int characterLv = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();
			
			// The day's free ticket count comes from difficulty index 0 of the table row for the
			// local day of week.
			B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dailyDayNode, 0);
			_todayPlayTicketCount = B1DataNodeHelper.GetDailyModeTableDailyFreePlayCount(difficultyNode);
            _todayClearCount = 0;

            //다음날 시작
            dateTime = dateTime.AddDays(1);

			// With all reset fields at 0 this is local midnight of the next day. At local Tuesday
			// 15:30 the next reset is Wednesday 00:00 local, stored as UTC ticks.
			DateTime nextReset = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dailyResetHr, dailyResetMin, dailyResetSec, DateTimeKind.Local);
			_nextDailyResetTimeUTC = nextReset.ToUniversalTime().Ticks;
			return true;
		}
		return false;
	}
	
	public long GetResetRemainTimeSec(long timeNowUtc) {
		long secs = B1GlobalHelper.GetRemainTimeSec (timeNowUtc, _nextDailyResetTimeUTC);
		return secs;
	}

	//using cheat
	public void OnClickCheatClear() {
		B1PopupDailyMode dailyModePopup = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		dailyModePopup.OnClickCheatClear();
	}
	
	private bool							_needUpdateFromTable = true;

	private int 							_todayClearCount;
	private int 							_todayPlayTicketCount;
	private long 							_nextDailyResetTimeUTC;
	
	private B1FixedRandomData 				_fixedRandomData;
	
	private long 							_currentTimeUtc;
	
	private int dailyResetHr 				= 0;
	private int dailyResetMin 				= 0;
	private int dailyResetSec 				= 0;
}
