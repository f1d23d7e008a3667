/*
 * Holds the player's saved progress and currencies, plus the popup and reward-box UI pieces that
 * show battle damage and opened rewards. B1PlayerData loads its fields from a BinaryReader in a
 * fixed order and writes them back in the same order in SaveData. LoadFromTable then pulls its
 * limits and recharge settings from the player info and level tables. Shields and skill points
 * recharge over time: each Update call converts the time elapsed since the last scheduled recharge
 * into whole points and schedules the next one. Mutators raise change flags that callers poll and
 * reset through the matching setters.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class B1PlayerData
{
	public const string Field_ClassName = "Player";   // userinfo server api 에서 사용

	public const string Field_Level = "lv";
	public const string Field_Exp = "exp";
	public const string Field_Gold = "gold";
	public const string Field_Cash = "cash";
	public const string Field_IAPCash = "iapCash";
	public const string Field_Shield = "shield";
	public const string Field_ShieldNextRechargeTime = "shieldNextRechargeTime";
	public const string Field_TeamSlots = "teamSlots";
	public const string Field_CurTime = "chieldCurTime";

	private int _level = 1;	// 0 이면 서버의 PlayerStart 데이터를 받아야한다
	private int _exp;
	private int _gold;
	private int _cash;
	private int _iapCash;
	private int _shield;
	private long _shieldNextRechargeTimeUtc;
	private long _shieldCurrentTimeUtc;

	/// <summary>
	/// Ordered team slots holding character table ids; uint.MaxValue marks an empty slot, both when
	/// padding in SetTeamCharacterTableId and when reading with GetTeamCharacterTableId.
	/// </summary>
	private List<uint> _teamCharacterTableIds;

	private int _skillPoint = -1;	// 서버의 마지막값 로드 대기
	private long _skillPointNextRechargeTimeUtc;

	// buff
	private long _autoSkillBuffEndTimeUtc;
	private long _autoReplayBuffEndTimeUtc;
	private long _goldBuffEndTimeUtc;
	private long _autoReplayDoubleBuffEndTimeUtc;

	// from table
	private int _maxLevel;
	/// <summary>
	/// This field and _shieldRechargeMaxCount are looked up by the current level, so they are only
	/// correct after LoadFromTable has run again following a level change, as LevelUp does.
	/// </summary>
	private int _needExp;
	private int _shieldRechargeMaxCount;
	private int _shieldAddCount;
	private int _shieldRechargeIntervalSec;
	private int _goldLimitCount;
	private int _cashLimitCount;
	private int _shieldLimitCount;

	private int _skillPointMax;
	private int _skillPointRechargeIntervalSec;

	private int _infinityModeOpenPlayerLevel;
	private int _conquestModeOpenPlayerLevel;
	private int _dailyModeOpenPlayerLevel;

	private uint _gameModeOpenDescLinkId;

	private int _adsGoldbaseCount;
	private int _adsGoldCountPerPlayerLevel;
	private int _adsCashCount;
	private int _adsShieldCount;
	private int _adsArcStoneCount;

	/// <summary>
	/// Kept alongside _shieldNextRechargeTimeUtc: it is set in UseShield from the unbiased clock
	/// and cleared to 0 whenever the shield count reaches the recharge maximum, but it is not
	/// saved.
	/// </summary>
	private long _shieldNextRechargeClientTimeUtc;
	private System.TimeSpan _shiledRechargeRemainTime;

	/// <summary>
	/// Overwritten with the current count before each SetShield or IncreaseShield change, so it
	/// holds the count as it was just before the most recent change.
	/// </summary>
	private int _playerShieldBefore;
	private int _playerLevelBefore = 1;

	private bool _playerLevelChanged;
	/// <summary>
	/// These flags start true so the first consumer sees something to draw; this class only ever
	/// sets them to true, and clearing them is left to whoever polls them.
	/// </summary>
	private bool _shieldCountChanged = true;
	private bool _playerInfoChanged = true;

	private bool _goldChanged = true;		// UI 업데이트를 위해 true 로 설정
	private bool _cashChanged = true;		// UI 업데이트를 위해 true 로 설정

	/// <summary>
	/// Starts true so the first LoadFromTable call does its work; LoadFromTable clears it, and
	/// LevelUp sets it again to force a reload.
	/// </summary>
	private bool _needUpdateFromTable = true;

	public B1PlayerData()
	{
		_teamCharacterTableIds = new List<uint>();

		// A new player has no recharge timers yet, so the UpdateShield and UpdateSkillPoint calls
		// inside LoadFromTable return early.
		LoadFromTable();
	}

	/// <summary>
	/// Reads fields in exactly the order SaveData writes them; any change to one method's order or
	/// field types must be mirrored in the other, or every later field is misread.
	/// </summary>
	public B1PlayerData(System.IO.BinaryReader reader)
	{
		_level = reader.ReadInt32();
		_exp = reader.ReadInt32();
		_gold = reader.ReadInt32();
		_cash = reader.ReadInt32();
		_iapCash = reader.ReadInt32();
		_shield = reader.ReadInt32();
		_shieldNextRechargeTimeUtc = reader.ReadInt64();

		int teamCount = reader.ReadInt32();
		_teamCharacterTableIds = new List<uint>();
		for (int i = 0; i < teamCount; ++i)
		{
			uint id = reader.ReadUInt32();
			_teamCharacterTableIds.Add(id);
		}

		_shieldCurrentTimeUtc = reader.ReadInt64();
		// Seeds the "before" value with the loaded count so the first shield change is measured
		// from what was saved.
		_playerShieldBefore = _shield;

        // Fields added in later save formats are read only when B1GameData.CurrentGameDataVersion
        // is high enough; otherwise they keep their defaults, and _skillPoint stays -1, which
        // LoadFromTable then fills to the maximum.
        if (B1GameData.CurrentGameDataVersion >= 4)
        {
            // The skill point is stored as a char, matching the (char) cast in SaveData, rather
            // than as an Int32.
            _skillPoint = reader.ReadChar();
            _skillPointNextRechargeTimeUtc = reader.ReadInt64();

            _autoSkillBuffEndTimeUtc = reader.ReadInt64();
            _autoReplayBuffEndTimeUtc = reader.ReadInt64();           

        }

        if (B1GameData.CurrentGameDataVersion >= 11)
        {
            _goldBuffEndTimeUtc = reader.ReadInt64();
        }

		if (B1GameData.CurrentGameDataVersion >= 12)
		{
			_autoReplayDoubleBuffEndTimeUtc = reader.ReadInt64();
		}

		// Runs after every saved field is in place, because the table lookups depend on _level and
		// the recharge catch-up depends on the loaded timers.
		LoadFromTable();
	}

	public bool GetNeedUpdateFromTable() { return _needUpdateFromTable; }
	public void SetNeedUpdateFromTable(bool needUpdate) { _needUpdateFromTable = needUpdate; }

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_level);
		writer.Write(_exp);
		writer.Write(_gold);
		writer.Write(_cash);
		writer.Write(_iapCash);
		writer.Write(_shield);
		writer.Write(_shieldNextRechargeTimeUtc);

		writer.Write(_teamCharacterTableIds.Count);
		for (int i = 0; i < _teamCharacterTableIds.Count; ++i)
		{
			writer.Write(_teamCharacterTableIds[i]);
		}

		writer.Write(_shieldCurrentTimeUtc);

		// SaveData always writes the fields that the reader gates by version, so a saved stream
		// carries all of them.
		writer.Write((char)_skillPoint);
		writer.Write(_skillPointNextRechargeTimeUtc);

		writer.Write(_autoSkillBuffEndTimeUtc);
		writer.Write(_autoReplayBuffEndTimeUtc);
		writer.Write(_goldBuffEndTimeUtc);
		writer.Write(_autoReplayDoubleBuffEndTimeUtc);
	}

	public void LoadFromTable()
	{
		// Without this gate, repeated calls would re-read the tables and re-run the recharge
		// catch-up; only the first call, or the first after SetNeedUpdateFromTable(true), does the
		// work.
		if (GetNeedUpdateFromTable())
		{
			SetNeedUpdateFromTable(false);

			B1DataNode playerInfoTable = B1DataNodeHelper.GetPlayerInfoTable();
			_maxLevel = B1DataNodeHelper.GetPlayerInfoMaxLevel(playerInfoTable);
			_needExp = B1DataNodeHelper.GetPlayerLevelTableNeedExp(GetLevel());
			_shieldRechargeMaxCount = B1DataNodeHelper.GetPlayerLevelTableShieldCount(GetLevel());
			_shieldRechargeIntervalSec = B1DataNodeHelper.GetPlayerInfoShieldRechargeIntervalSec(playerInfoTable);

			_goldLimitCount = B1DataNodeHelper.GetPlayerInfoGoldLimitCount(playerInfoTable);
			_cashLimitCount = B1DataNodeHelper.GetPlayerInfoCashLimitCount(playerInfoTable);
			_shieldLimitCount = B1DataNodeHelper.GetPlayerInfoShieldLimitCount(playerInfoTable);

			_skillPointMax = B1DataNodeHelper.GetPlayerInfoTableSkillPointMax(playerInfoTable);
			_skillPointRechargeIntervalSec = B1DataNodeHelper.GetPlayerInfoTableSkillPointRechargeIntervalSec(playerInfoTable);

			_shieldAddCount = B1DataNodeHelper.GetPlayerInfoLevelUpShieldAddCount(playerInfoTable);

			_infinityModeOpenPlayerLevel = B1DataNodeHelper.GetPlayerInfoTableInfinityModeOpenPlayerLevel(playerInfoTable);
			_conquestModeOpenPlayerLevel = B1DataNodeHelper.GetPlayerInfoTableConquestModeOpenPlayerLevel(playerInfoTable);
			_dailyModeOpenPlayerLevel = B1DataNodeHelper.GetPlayerInfoTableDailyModeOpenPlayerLevel(playerInfoTable);

			_gameModeOpenDescLinkId = B1DataNodeHelper.GetPlayerInfoTableGameModeOpenDescLinkId(playerInfoTable);

			_adsGoldbaseCount = B1DataNodeHelper.GetPlayerInfoTableAdsGoldBaseCount(playerInfoTable);
			_adsGoldCountPerPlayerLevel = B1DataNodeHelper.GetPlayerInfoTableAdsGoldCountPerPlayerLevel(playerInfoTable);
			_adsCashCount = B1DataNodeHelper.GetPlayerInfoTableAdsCashCount(playerInfoTable);
			_adsShieldCount = B1DataNodeHelper.GetPlayerInfoTableAdsShieldCount(playerInfoTable);
			_adsArcStoneCount = B1DataNodeHelper.GetPlayerInfoTableAdsArcStoneCount(playerInfoTable);

			// -1 means no skill point value has been loaded, so the player starts at the table
			// maximum.
			if (_skillPoint == -1)
			{
				_skillPoint = _skillPointMax;
			}

			// Brings shields and skill points up to the current unbiased time now that the
			// intervals and maximums are known.
			long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
			UpdateShield(timeNowUtc);
			UpdateSkillPoint(timeNowUtc);
		}
	}

	public int GetMaxLevel()
	{
		return _maxLevel;
	}

	public int GetLevel()
	{
		return _level;
	}

	public int GetPlayerLevelBefore()
	{
		return _playerLevelBefore;
	}

	public int GetPlayerShieldBefore()
	{
		return _playerShieldBefore;
	}

	public int GetExp()
	{
		return _exp;
	}

	public int GetNeedExp()
	{
		return _needExp;
	}

	public int GetGold()
	{
		return _gold;
	}

	/// <summary>
	/// Negative values are ignored; unlike IncreaseGold, this setter does not cap the value at the
	/// gold limit.
	/// </summary>
	public void SetGold(int gold)
	{
		if (gold >= 0)
		{
			_gold = gold;
			SetGoldChanged(true);
		}
	}

	public void IncreaseGold(int gold)
	{
		if (gold <= 0)
			return;

		if (gold >= int.MaxValue)
			return;

		// Capped at the table limit: with a limit of 1000, gold 950 plus 200 gives 1000.
		_gold += gold;
		if (_gold > GetGoldLimitCount())
		{
			_gold = GetGoldLimitCount();
		}

		SetGoldChanged(true);
	}

	public bool DecreaseGold(int gold)
	{
		if (gold <= 0)
			return false;

		// Spending more than is held is refused and leaves gold unchanged; the caller must check
		// the returned bool.
		if (GetGold() < gold)
		{
			return false;
		}

		_gold -= gold;
		SetGoldChanged(true);

		return true;
	}

	public void IncreaseCash(int cash)
	{
        if (cash <= 0)
            return;

		if (cash >= int.MaxValue)
			return;

		_cash += cash;
		SetCashChanged(true);
	}

	public void IncreaseIAPCash(int cash)
	{
		if (cash <= 0)
			return;

		_iapCash += cash;
		if (_iapCash >= int.MaxValue)
			return;

		SetCashChanged(true);
	}

	public bool DecreaseCash(int cash)
	{
		if (cash <= 0)
			return false;

		// iapCash 보다 cash 를 우선 소모한다
		if (GetCash() < cash)
		{
			return false;
		}

		// Earned cash is spent before IAP cash: with _cash 30 and _iapCash 50, spending 50 leaves
		// _cash 0 and _iapCash 30.
		if (_cash > 0)
		{
			if (_cash >= cash)
			{
				_cash -= cash;
				cash = 0;
			}
			else
			{
				cash -= _cash;
				_cash = 0;
			}
		}

		if (cash > 0)
		{
			_iapCash -= cash;
		}
		SetCashChanged(true);

		return true;
	}

	public int GetCash()
	{
		// Callers see the sum of both pools; DecreaseCash checks affordability against this sum.
		return _cash + _iapCash;
    }

	/// <summary>
	/// Replaces only the non-IAP pool, with no sign check; _iapCash keeps its value.
	/// </summary>
	public void SetCash(int cash)
	{
		_cash = cash;
		SetCashChanged(true);
	}

	public int GetIAPCash()
	{
		return _iapCash;
	}

	public void SetIAPCash(int iapCash)
	{
		_iapCash = iapCash;
		SetCashChanged(true);
	}

	public void IncreaseShield(int shield)
	{
		//무제한은 제외
		if (MonoSingleton<B1GameClient>.Instance.Shop.HasInfinityShieldPackage())
		{
			return;
		}

		if (shield <= 0)
		{
			return;
		}

		if (shield >= int.MaxValue)
		{
			return;
		}

		// Not capped at the recharge maximum: shields added here can exceed it, and reaching it
		// only stops the recharge timers.
		_playerShieldBefore = _shield;
		_shield += shield;

		// At or above the maximum there is nothing left to recharge, so both timers are zeroed;
		// UseShield restarts them on the next spend.
		if (_shield >= GetShieldRechargeMaxCount())
		{
			_shieldNextRechargeTimeUtc = 0;
			_shieldNextRechargeClientTimeUtc = 0;
		}

		SetShieldCountChanged(true);
	}

	public int GetShield()
	{
		return _shield;
	}

	public void SetShield(int shieldCount)
	{
		if (shieldCount < 0)
			return;

		_playerShieldBefore = _shield;
		_shield = shieldCount;

		if (_shield >= GetShieldRechargeMaxCount())
		{
			_shieldNextRechargeTimeUtc = 0;
			_shieldNextRechargeClientTimeUtc = 0;
		}

		SetShieldCountChanged(true);
	}

	public int GetShieldRechargeMaxCount()
	{
		return _shieldRechargeMaxCount;
	}

	public uint GetTeamCharacterTableId(int teamIndex)
	{
		// A negative index is not checked here; indexes past the end return the empty-slot
		// sentinel.
		if (teamIndex < _teamCharacterTableIds.Count)
		{
			return _teamCharacterTableIds[teamIndex];
		}

		return uint.MaxValue;
	}

	public B1CharacterData GetTeamCharacter(int teamIndex)
	{
		uint tableId = GetTeamCharacterTableId(teamIndex);
		if (tableId != uint.MaxValue)
		{
			// The character comes from the inventory, so a slot whose id is not in the inventory
			// yields whatever GetCharacter returns for that id.
			B1CharacterData character = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(tableId);
			return character;
		}

		return null;
	}

	public int GetTeamCharacterTableIdCount()
	{
		return _teamCharacterTableIds.Count;
	}

	public void SetTeamCharacterTableId(int teamIndex, uint characterTableId)
	{
		// Pads the list with empty slots up to the index: with 1 entry and teamIndex 3, three
		// uint.MaxValue entries are added and the last is then replaced.
		while (teamIndex >= _teamCharacterTableIds.Count)
		{
			_teamCharacterTableIds.Add(uint.MaxValue);
		}

		if (teamIndex < _teamCharacterTableIds.Count)
		{
			_teamCharacterTableIds[teamIndex] = characterTableId;
		}
	}

	public void UpdateTime()
	{
	}

	public void UpdateShield(long timeNowUtc)
	{
		// Recorded before the early returns, so the saved current time reflects every call, even
		// when no recharge happens.
		_shieldCurrentTimeUtc = timeNowUtc;

		// Seconds converted to ticks, at 10,000,000 per second, to match the tick-based
		// timestamps.
		long intervalTick = _shieldRechargeIntervalSec * System.TimeSpan.TicksPerSecond;

		if (GetShield() >= _shieldRechargeMaxCount)
			return;

		if (_shieldNextRechargeTimeUtc == 0)
			return;

		if (timeNowUtc < _shieldNextRechargeTimeUtc)
			return;

		// Counts from one interval before the scheduled time: with a 600 s interval and now 1500 s
		// past the due time, elapsed is 2100 s and addCount is 3, covering the recharges at due,
		// due+600 and due+1200.
		long elapsedTick = timeNowUtc - (_shieldNextRechargeTimeUtc - intervalTick);
		int addCount = Mathf.FloorToInt(elapsedTick / intervalTick);

		SetShield(GetShield() + addCount);

		// SetShield is called twice when clamping, so _playerShieldBefore ends up holding the
		// uncapped intermediate count.
		if (_shield > _shieldRechargeMaxCount)
		{
			SetShield(_shieldRechargeMaxCount);
		}

		if (_shield >= _shieldRechargeMaxCount)
		{
			_shieldNextRechargeTimeUtc = 0;
		}
		else
		{
			// Keeps the original cadence: in the 2100 s example, 2100 % 600 = 300, so the next
			// recharge is 300 s from now, which is due+1800.
			_shieldNextRechargeTimeUtc = timeNowUtc + intervalTick - (elapsedTick % intervalTick);
		}

		SetShieldCountChanged(true);
	}

	public bool UseShield(int decreaseShieldCount, long timeNowUtc)
	{
		//무제한은 스킵
		if (MonoSingleton<B1GameClient>.Instance.Shop.HasInfinityShieldPackage())
		{
			return true;
		}

		// Credits pending recharges first so the affordability check sees the current count.
		UpdateShield(timeNowUtc);

		if (GetShield() < decreaseShieldCount)
		{
			return false;
		}
			
		SetShield(GetShield() - decreaseShieldCount);

		// Starts the timer only when none is running, so spending while a recharge is pending does
		// not push it back.
		if (_shieldNextRechargeTimeUtc == 0)
		{
			long intervalTick = _shieldRechargeIntervalSec * System.TimeSpan.TicksPerSecond;
			_shieldNextRechargeTimeUtc = timeNowUtc + intervalTick;
			// The client copy comes from the unbiased clock rather than from timeNowUtc.
			_shieldNextRechargeClientTimeUtc = UnbiasedTime.Instance.UtcNow().Ticks + intervalTick;
		}

		SetShieldCountChanged(true);
		return true;
	}

	public int GetShieldRechargeIntervalSec()
	{
		// Reads the interval through the helper's no-argument overload instead of returning the
		// cached _shieldRechargeIntervalSec.
		int advancedShieldTimeSec = B1DataNodeHelper.GetPlayerInfoShieldRechargeIntervalSec();
		return advancedShieldTimeSec;
	}

	public float GetShieldRechargeRemainTimeSec()
	{
		if (_shieldNextRechargeTimeUtc <= 0)
		{
			return 0;
		}

		long timeNowUtc = UnbiasedTime.Instance.UtcNow().Ticks;
		// Returns 0 when no recharge is scheduled, for example when the shield is at its maximum.
		float remainTimeSec = B1GlobalHelper.GetRemainTimeSec(timeNowUtc, _shieldNextRechargeTimeUtc);
		return remainTimeSec;
	}

	public System.TimeSpan GetShieldRechargeRemainTime()
	{
		return _shiledRechargeRemainTime;
	}

	public void SetShieldCountChanged(bool changed) { _shieldCountChanged = changed; }
	public bool GetShieldCountChanged() { return _shieldCountChanged; }
	public bool GetPlayerLevelChanged() { return _playerLevelChanged; }
	public void SetPlayerLevelChanged(bool changed)
	{
		_playerLevelChanged = changed;

		if (changed)
		{
			// Only setting the flag to true reports the level to analytics, so clearing the flag
			// sends nothing.
			MonoSingleton<B1AnalyticsManager>.Instance.RecordPlayerLevel(GetLevel());
		}
	}

	public void SetGoldChanged(bool changed) { _goldChanged = changed; }
	public bool GetGoldChanged() { return _goldChanged; }
	public void SetCashChanged(bool changed) { _cashChanged = changed; }
	public bool GetCashChanged() { return _cashChanged; }

	// 레벨업 처리. exp 는 클리어 결과 화면에서 추가획득되는 경험치
	public bool LevelUp(int exp)
	{
		bool bLevelUp = false;

		// The gained exp is added before the loop, so one call can cross several levels.
		_exp += exp;
		int playerLevelBefore = _level;

		var playerLevelTable = B1DataNodeHelper.GetPlayerLevelTable();
		// Walks the level table from the current level; row i-1 is expected to describe level i,
		// and the Level check below stops the loop if a row does not match.
		for (int i = _level; i <= playerLevelTable.GetChildNodeCount(); ++i)
		{
			B1DataNode playerLevelNode = playerLevelTable.GetNode(i - 1);
			int levelValue = B1DataNodeHelper.GetIntAttribute(playerLevelNode, "Level");
			int needExp = B1DataNodeHelper.GetIntAttribute(playerLevelNode, "NeedExp");
			//넘버드 엔드 체크
			if (needExp == 0)
				break;
			// Example: at level 3 with 10 exp, gaining 150 gives 160; if row 3 needs 100, the
			// level becomes 4 with 60 exp, and if row 4 needs 200 the loop stops.
			if (_level == levelValue)
			{
				if (_exp >= needExp)
				{
					_level += 1;
					_exp -= needExp;
					bLevelUp = true;
				}
				else
				{
					break;
				}
			}
			else
			{
				break;
			}
		}
				
		// This runs whether or not a level was gained, so a player at the maximum level always has
		// exp reset to 0.
		if (_level >= GetMaxLevel())
		{
			_level = GetMaxLevel();
			_exp = 0;
		}

		if (bLevelUp)
		{
			_playerLevelBefore = playerLevelBefore;

			SetPlayerLevelChanged(true);
			// Forces the level-dependent values (_needExp and _shieldRechargeMaxCount) to reload
			// for the new level before the level-up shield reward is granted.
			SetNeedUpdateFromTable(true);
			LoadFromTable();
			// One level-up shield grant per call, no matter how many levels were gained; it is
			// skipped entirely while the infinite shield package is owned.
			IncreaseShield(_shieldAddCount);
		}

		return bLevelUp;
	}

	public int GetGoldLimitCount() { return _goldLimitCount; }
	public int GetCashLimitCount() { return _cashLimitCount; }
	public int GetShiledLimitCount() { return _shieldLimitCount; }

	public int GetSkillPoint()
	{
		return _skillPoint;
	}

	public void SetSkillPoint(int skillPoint)
	{
		_skillPoint = skillPoint;
	}

	public int GetSkillPointMax()
	{
		return _skillPointMax;
	}

	public long GetSkillPointRechargeRemainTimeSec(long timeNowUtc)
	{
		if (_skillPointNextRechargeTimeUtc <= 0)
		{
			return 0;
		}

		long remainTimeSec = B1GlobalHelper.GetRemainTimeSec(timeNowUtc, _skillPointNextRechargeTimeUtc);
		return remainTimeSec;
	}

	public void UpdateSkillPoint(long timeNowUtc)
	{
		// Same catch-up arithmetic as UpdateShield, but the result is clamped before it is stored,
		// no change flag is raised, and no current time is recorded.
		if (_skillPoint >= _skillPointMax)
			return;

		if (_skillPointNextRechargeTimeUtc == 0)
			return;

		if (timeNowUtc < _skillPointNextRechargeTimeUtc)
			return;

		long intervalTick = _skillPointRechargeIntervalSec * System.TimeSpan.TicksPerSecond;
		long elapsedTick = timeNowUtc - (_skillPointNextRechargeTimeUtc - intervalTick);
		int addCount = Mathf.FloorToInt(elapsedTick / intervalTick);

		int currentSkillPoint = GetSkillPoint() + addCount;
		if (currentSkillPoint > _skillPointMax)
		{
			currentSkillPoint = _skillPointMax;
		}

		SetSkillPoint(currentSkillPoint);

		if (_skillPoint >= _skillPointMax)
		{
			_skillPointNextRechargeTimeUtc = 0;
		}
		else
		{
			// Keeps the recharge cadence: with a 300 s interval and 700 s elapsed, two points are
			// added and the next one comes 200 s from now.
			_skillPointNextRechargeTimeUtc = timeNowUtc + intervalTick - (elapsedTick % intervalTick);
		}
	}

	public bool UseSkillPoint(int decreaseSkillPoint, long timeNowUtc)
	{
		// Credits pending recharges before checking whether the spend can be afforded.
		UpdateSkillPoint(timeNowUtc);

		if (GetSkillPoint() < decreaseSkillPoint)
		{
			return false;
		}

		SetSkillPoint(GetSkillPoint() - decreaseSkillPoint);

		if (_skillPointNextRechargeTimeUtc == 0)
		{
			long intervalTick = _skillPointRechargeIntervalSec * System.TimeSpan.TicksPerSecond;
			_skillPointNextRechargeTimeUtc = timeNowUtc + intervalTick;
		}

		return true;
	}

	public void IncreaseSkillPoint(int increaseSkillPoint)
	{
		if (increaseSkillPoint <= 0)
		{
			return;
		}

		_skillPoint += increaseSkillPoint;
		// Grants may push the count above the maximum; reaching the maximum only stops the
		// recharge timer.
		if (_skillPoint >= _skillPointMax)
		{
			_skillPointNextRechargeTimeUtc = 0;
		}
	}

	public int GetLevelUpShieldAddCount()
	{
		return _shieldAddCount;
	}

	public int GetInfinityModeOpenPlayerLevel()
	{
		return _infinityModeOpenPlayerLevel;
	}

	public int GetConquestModeOpenPlayerLevel()
	{
		return _conquestModeOpenPlayerLevel;
	}

	public int GetDailyModeOpenPlayerLevel()
	{
		return _dailyModeOpenPlayerLevel;
	}

	public uint GetGameModeOpenDescLinkId()
	{
		return _gameModeOpenDescLinkId;
	}

	public int GetAdsGoldCount()
	{
		// The reward grows linearly with level: a base of 100 and 10 per level give 150 at level
		// 5.
		int adsGoldCount = GetAdsGoldBaseCount() + GetAdsGoldCountPerPlayerLevel() * GetLevel();
		return adsGoldCount;
	}

	public int GetAdsGoldBaseCount()
	{
		return _adsGoldbaseCount;
	}

	public int GetAdsGoldCountPerPlayerLevel()
	{
		return _adsGoldCountPerPlayerLevel;
	}

	public int GetAdsCashCount()
	{
		return _adsCashCount;
	}

	public int GetAdsShieldCount()
	{
		return _adsShieldCount;
	}

	public int GetAdsArcStoneCount()
	{
		return _adsArcStoneCount;
	}

	public void SetAutoSkillBuffTimeApply(int applyTimeSec)
	{
		long now = UnbiasedTime.Instance.UtcNow().Ticks;

		// An active buff is extended from its current end time, and an expired or unset one starts
		// from now: 300 s left plus 600 s applied leaves about 900 s.
		if (_autoSkillBuffEndTimeUtc != 0 && _autoSkillBuffEndTimeUtc > now)
		{
			_autoSkillBuffEndTimeUtc += applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
		else
		{
			_autoSkillBuffEndTimeUtc = now + applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
	}

	public bool GetAutoSkillBuffEnabled()
	{
		// The buff counts as enabled only while the remaining time is positive, so an end time of
		// 0 always means disabled.
		bool enable = GetAutoSkillBuffReminTimeSec() > 0;
		return enable;
	}

	public int GetAutoSkillBuffReminTimeSec()
	{
		int remainTimeSec = 0;
		if (_autoSkillBuffEndTimeUtc > 0)
		{
			long now = UnbiasedTime.Instance.UtcNow().Ticks;
			remainTimeSec = B1GlobalHelper.GetRemainTimeSec(now, _autoSkillBuffEndTimeUtc);
		}

		return remainTimeSec;
	}

	public void SetAutoReplayBuffTimeApply(int applyTimeSec)
	{
		long now = UnbiasedTime.Instance.UtcNow().Ticks;

		if (_autoReplayBuffEndTimeUtc != 0 && _autoReplayBuffEndTimeUtc > now)
		{
			_autoReplayBuffEndTimeUtc += applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
		else
		{
			_autoReplayBuffEndTimeUtc = now + applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
	}

	public bool GetAutoReplayBuffEnabled()
	{
		bool enable = GetAutoReplayBuffReminTimeSec() > 0;
		return enable;
	}

	public int GetAutoReplayBuffReminTimeSec()
	{
		int remainTimeSec = 0;
		if (_autoReplayBuffEndTimeUtc > 0)
		{
			long now = UnbiasedTime.Instance.UtcNow().Ticks;
			remainTimeSec = B1GlobalHelper.GetRemainTimeSec(now, _autoReplayBuffEndTimeUtc);
		}

		return remainTimeSec;
	}

	public void SetAutoReplayDoubleBuffTimeApply(int applyTimeSec)
	{
		long now = UnbiasedTime.Instance.UtcNow().Ticks;

		if (_autoReplayDoubleBuffEndTimeUtc != 0 && _autoReplayDoubleBuffEndTimeUtc > now)
		{
			_autoReplayDoubleBuffEndTimeUtc += applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
		else
		{
			_autoReplayDoubleBuffEndTimeUtc = now + applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
	}

	public bool GetAutoReplayDoubleEnabeld()
	{
		bool enable = GetAutoReplayDoubleBuffReminTimeSec() > 0;
		return enable;
	}

	public int GetAutoReplayDoubleBuffReminTimeSec()
	{
		int remainTimeSec = 0;
		if (_autoReplayDoubleBuffEndTimeUtc > 0)
		{
			long now = UnbiasedTime.Instance.UtcNow().Ticks;
			remainTimeSec = B1GlobalHelper.GetRemainTimeSec(now, _autoReplayDoubleBuffEndTimeUtc);
		}

		return remainTimeSec;
	}

	public void SetGoldBuffTimeApply(int applyTimeSec)
	{
		long now = UnbiasedTime.Instance.UtcNow().Ticks;

		if (_goldBuffEndTimeUtc != 0 && _goldBuffEndTimeUtc > now)
		{
			_goldBuffEndTimeUtc += applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
		else
		{
			_goldBuffEndTimeUtc = now + applyTimeSec * System.TimeSpan.TicksPerSecond;
		}
	}

	public bool GetGoldBuffEnabled()
	{
		bool enable = GetGoldBuffReminTimeSec() > 0;
		return enable;
	}

	public int GetGoldBuffReminTimeSec()
	{
		int remainTimeSec = 0;
		if (_goldBuffEndTimeUtc > 0)
		{
			long now = UnbiasedTime.Instance.UtcNow().Ticks;
			remainTimeSec = B1GlobalHelper.GetRemainTimeSec(now, _goldBuffEndTimeUtc);
		}

		return remainTimeSec;
	}
}

/// <summary>
/// Fills the damage analysis popup from the shared score object, with one DamageAnal entry per team
/// position.
/// </summary>
public class B1UIPopupCharAnalysisIdentity : MonoBehaviour
{
    public dfPanel PopupPanel;
    public DamageAnal[] DamageAnals;

    public void Open()
    {
        PopupPanel.gameObject.SetActive(true);

        PopupPanel.IsVisible = true;
        PopupPanel.Enable();

        // Ids of 0 and uint.MaxValue both mean no character, so that slot keeps its previous icon.
        if (B1SceneDataBridge.Instance.leader.ID > 0 && B1SceneDataBridge.Instance.leader.ID != uint.MaxValue)
        {
            // DamageAnals is indexed by the PositionType value cast to int, so the inspector order
            // must match that enum's front, center and back values.
            DamageAnals[(int)B1Formula.PositionType.FRONT].LeaderIcon.SpriteName = B1DataNodeHelper.GetCharacterIconName(B1SceneDataBridge.Instance.leader.ID);
        }

        if (B1SceneDataBridge.Instance.secondary.ID > 0 && B1SceneDataBridge.Instance.secondary.ID != uint.MaxValue)
        {
            DamageAnals[(int)B1Formula.PositionType.CENTER].LeaderIcon.SpriteName = B1DataNodeHelper.GetCharacterIconName(B1SceneDataBridge.Instance.secondary.ID);
        }

        if (B1SceneDataBridge.Instance.third.ID > 0 && B1SceneDataBridge.Instance.third.ID != uint.MaxValue)
        {
            DamageAnals[(int)B1Formula.PositionType.BACK].LeaderIcon.SpriteName = B1DataNodeHelper.GetCharacterIconName(B1SceneDataBridge.Instance.third.ID);
        }

        string zero = "0";

        // Each of the four damage lists may be shorter than DamageAnals; a missing entry counts as
        // 0 toward the total and shows as "0".
        for(int i = 0; i < DamageAnals.Length; i++)
        {
            int total = 0;

            if (i < B1GlobalHelper.ScoreObject.MonsterDamageTotal.Count)
            {
                total += B1GlobalHelper.ScoreObject.MonsterDamageTotal[i];
            }

            if (i < B1GlobalHelper.ScoreObject.MonsterSkillDamageTotal.Count)
            {
                total += B1GlobalHelper.ScoreObject.MonsterSkillDamageTotal[i];
            }

            if (i < B1GlobalHelper.ScoreObject.BossDamageTotal.Count)
            {
                total += B1GlobalHelper.ScoreObject.BossDamageTotal[i];
            }

            if (i < B1GlobalHelper.ScoreObject.BossSkillDamageTotal.Count)
            {
                total += B1GlobalHelper.ScoreObject.BossSkillDamageTotal[i];
            }

            // The total is the sum of monster, monster skill, boss and boss skill damage for that
            // position; the progress bars are not updated here.
            DamageAnals[i].DamageTotalLabel.Text = total.ToString();

            if (i < B1GlobalHelper.ScoreObject.MonsterDamageTotal.Count)
            {
                DamageAnals[i].DamageMonsterOnlyLabel.Text = B1GlobalHelper.ScoreObject.MonsterDamageTotal[i].ToString();
            }
            else
            {
                DamageAnals[i].DamageMonsterOnlyLabel.Text = zero;
            }

            if (i < B1GlobalHelper.ScoreObject.MonsterSkillDamageTotal.Count)
            {
                DamageAnals[i].SkillDamageMonsterOnlyLabel.Text = B1GlobalHelper.ScoreObject.MonsterSkillDamageTotal[i].ToString();
            }
            else
            {
                DamageAnals[i].SkillDamageMonsterOnlyLabel.Text = zero;
            }

            if (i < B1GlobalHelper.ScoreObject.BossDamageTotal.Count)
            {
                DamageAnals[i].DamageBossOnlyLabel.Text = B1GlobalHelper.ScoreObject.BossDamageTotal[i].ToString();
            }
            else
            {
                DamageAnals[i].DamageBossOnlyLabel.Text = zero;
            }

            if (i < B1GlobalHelper.ScoreObject.BossSkillDamageTotal.Count)
            {
                DamageAnals[i].SkillDamageBossOnlyLabel.Text = B1GlobalHelper.ScoreObject.BossSkillDamageTotal[i].ToString();
            }
            else
            {
                DamageAnals[i].SkillDamageBossOnlyLabel.Text = zero;
            }
        }
    }

    /// <summary>
    /// Only hides the panel; Open calls SetActive(true) and Enable again on the next opening.
    /// </summary>
    public void OnClickClose()
    {
        PopupPanel.IsVisible = false;
    }

    /// <summary>
    /// Serializable so each position's sprites, bars and labels can be assigned in the inspector as
    /// an array element.
    /// </summary>
    [System.Serializable]
    public class DamageAnal
    {
        public dfSprite LeaderIcon;
        public dfProgressBar DamageTotal;
        public dfLabel DamageTotalLabel;
        public dfProgressBar DamageMonsterOnly;
        public dfLabel DamageMonsterOnlyLabel;
        public dfProgressBar SkillDamageMonsterOnly;
        public dfLabel SkillDamageMonsterOnlyLabel;
        public dfProgressBar DamageBossOnly;
        public dfLabel DamageBossOnlyLabel;
        public dfProgressBar SkillDamageBossOnly;
        public dfLabel SkillDamageBossOnlyLabel;
    }
}

public class B1UIRewardBoxIdentity : MonoBehaviour
{
	public dfSprite RewardBoxIcon;
	public dfSprite Grade;
	public dfSprite Icon;
	public dfSprite RarityBG;
	public dfLabel CountLabel;
	public dfSprite SetTypeIcon;
	public dfLabel LevelLabel;

	private bool _isOpendBox = false;

	private int _itemGrade = 0;
	private int _itemCount = 0;
	private B1ItemData _item = null;
	private bool _isEmptyBox = true;

	private uint _tableId = uint.MaxValue;

	public uint GetTableId()
	{
		return _tableId;
	}

	public bool IsOpenedBox
	{
		get { return _isOpendBox; }
	}

	public int GetCount()
	{
		return _itemCount;
	}

	public B1ItemData GetItem()
	{
		return _item;
	}

	/// <summary>
	/// Hides every visual first so a reused box shows nothing from an earlier reward; RarityBG is
	/// left as it was.
	/// </summary>
	public void Initialize(bool isPremiumBox, B1ItemData item, int itemCount = 0)
	{
		_isOpendBox = false;
		_isEmptyBox = true;

		Grade.IsVisible = false;
		Icon.IsVisible = false;
		RewardBoxIcon.IsVisible = false;
		RewardBoxIcon.SpriteName = "gacha_normal";
		CountLabel.IsVisible = false;
		SetTypeIcon.IsVisible = false;
		LevelLabel.IsVisible = false;

		// A null item leaves _isEmptyBox true, so OpenReward does nothing for this box.
		if (item == null)
			return;

		RewardBoxIcon.IsVisible = true;
		_isEmptyBox = false;

		_itemCount = itemCount;

		_item = item;
		_tableId = item.GetTableId();
	}

	/// <summary>
	/// Requires a prior Initialize with a non-null item; each call rebuilds the revealed visuals
	/// from _item.
	/// </summary>
	public void OpenReward()
	{
		if (_isEmptyBox)
			return;

		if (_item == null)
			return;

		_isOpendBox = true;

		int itemGrade = _item.GetGrade();
		bool isStackableItem = _item.GetStackEnable();
		bool isRarityItem = _item.GetRarityEnable();
		int rarity = _item.GetRarity();
		int iType = _item.GetItemType();

		bool isEquipItem = _item.GetEquipEnable();

		RarityBG.IsVisible = true;
		// The background sprite is chosen by the item's rarity through the lobby manager.
		B1GlobalHelper.SetImage(RarityBG, B1LobbyManager.Instance.ItemRarityBGName(rarity));

		string iconName = B1DataNodeHelper.GetItemIconName(_tableId);
		Icon.IsVisible = true;
		B1GlobalHelper.SetImage(Icon, iconName);

		if (Grade != null)
		{
			// Grade 0 or below hides the grade sprite, so only graded items show a grade.
			Grade.IsVisible = itemGrade >= 1;
			if (itemGrade >= 1)
			{
				Grade.SpriteName = B1GlobalStaticValue.GetIconItemGradeSpriteName(itemGrade);
			}
		}

		if (CountLabel != null)
		{
			// Only stackable items show a count, formatted as "X" followed by the count passed to
			// Initialize.
			CountLabel.IsVisible = isStackableItem;
			if (isStackableItem)
			{
				CountLabel.Text = B1StringHelper.StrBuilder.Append("X").Append(_itemCount).ToString();
			}
		}
		
		// Set option ids of 0 and uint.MaxValue both mean no set, so the set icon stays hidden as
		// Initialize left it.
		if (SetTypeIcon != null && _item.GetSetOptionTableId() != 0 && _item.GetSetOptionTableId() != uint.MaxValue)
		{
			SetTypeIcon.IsVisible = true;

			B1DataNode optionNode = B1DataNodeHelper.GetSetOptionTableOptionNode(_item.GetSetOptionTableId());
			string setOptionIcon = B1DataNodeHelper.GetSetOptionTableOptionTypeIconName(optionNode);
			SetTypeIcon.SpriteName = setOptionIcon;
		}

		if (LevelLabel != null)
		{
			LevelLabel.IsVisible = isEquipItem;
			if (isEquipItem)
			{
				int gradePlusLevel = _item.GetGradePlusLevel();
				int itemLevel = _item.GetLevel();
				System.Text.StringBuilder levelText;

				string identifyText = B1DataNodeHelper.GetSystemMessage(1383);
				// Equip items show the level, with "+n" appended only for a positive grade-plus
				// level: level 12 with plus 3 becomes the message text followed by "12+3".
				if (gradePlusLevel > 0)
				{
					levelText = B1StringHelper.StrBuilder.Append(identifyText).Append(itemLevel).Append("+").Append(gradePlusLevel);
				}
				else
				{
					levelText = B1StringHelper.StrBuilder.Append(identifyText).Append(itemLevel);
				}
				LevelLabel.Text = levelText.ToString();
			}
		}
	}
}
