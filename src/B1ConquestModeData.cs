/*
 * Keeps the player's conquest mode state: one entry per opened stage, holding daily play tickets,
 * clear counts and boss HP. It also keeps team slots, per-character damage and revival timers, a
 * potion count and the next daily reset time. The reader constructor and SaveData must handle
 * fields in the same order, and they store only part of each stage entry. BuildMainRewardDropTable
 * runs only while its dirty flag is set. It grows or trims the stage list from adventure-mode
 * clears, deals equipment reward kinds across stages with the fixed random data, and then has
 * RebuildRandomStage pick an adventure stage for each entry. UpdateResetTime wipes the daily state
 * and forces a full build once the reset time passes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

public class B1ConquestModeData
{
    /// <summary>
    /// Random source for the drop-table shuffles; it is saved and loaded with this object, unlike
    /// B1GlobalHelper.GetRandom, which the stage and monster level picks use.
    /// </summary>
    private B1FixedRandomData _fixedRandomData;

    /// <summary>
    /// Use count of _fixedRandomData captured at the start of the last BuildMainRewardDropTable;
    /// the reader constructor hands it back to the random data before forcing a rebuild.
    /// </summary>
    private int _lastBuildStartFixedRandomUseCount;

    /// <summary>
    /// Per-stage state. Only playTicketCount, clearCount and bossHPPercent are saved;
    /// BuildMainRewardDropTable and RebuildRandomStage fill the reward lists and random adventure
    /// indices again after loading.
    /// </summary>
    public class ConquestModeStageData
    {
        public int playTicketCount;
        public int clearCount;

        public int bossHPPercent = 100;

        //랜덤한 스테이지
        public int randomAdvAreaIndex = -1;
        /// <summary>
        /// These start at -1 until RebuildRandomStage first fills them; only the stage index is
        /// read back, and a negative one means no previous pick, so the choice is free.
        /// </summary>
        public int randomAdvDiffIndex = -1;
        public int randomAdvStageIndex = -1;

        //해당 스테이지의 drop item table id들
        public List<uint> rewardItemTableIdList = new List<uint>();
        /// <summary>
        /// Main reward item types copied from the stage's table row on every build.
        /// </summary>
        public List<int> mainRewardItemTypeList = new List<int>();
        /// <summary>
        /// (item type, item kind) pairs dealt to this stage when it drops equipment;
        /// BuildMainRewardDropTable expands them into item table ids within a grade range.
        /// </summary>
        public List<KeyValuePair<int, int>> mainRewardItemTypeKindList = new List<KeyValuePair<int, int>>();

        public ConquestModeStageData()
        {

        }

        /// <summary>
        /// Reads the three fields in the order SaveData writes them, each stored as a single char,
        /// so stored values must fit the char range.
        /// </summary>
        public ConquestModeStageData(System.IO.BinaryReader reader)
        {
            playTicketCount = (int)reader.ReadChar();
            clearCount = (int)reader.ReadChar();
            bossHPPercent = (int)reader.ReadChar();
        }

        public void SaveData(System.IO.BinaryWriter writer)
        {
            writer.Write((char)playTicketCount);
            writer.Write((char)clearCount);
            writer.Write((char)bossHPPercent);
        }

        /// <summary>
        /// Start-of-day state: the row's free ticket count, no clears and a boss at full HP. Used
        /// for newly opened stages and on every build that is not reward-info-only.
        /// </summary>
        public void Reset(int freePlayTicket)
        {
            playTicketCount = freePlayTicket;
            clearCount = 0;
            bossHPPercent = 100;
        }
    }

    /// <summary>
    /// One entry per opened stage, index-aligned with the conquest table rows; a stage is open
    /// exactly when its index is below Count.
    /// </summary>
    private List<ConquestModeStageData> _conquestModeStageDataList = new List<ConquestModeStageData>();

    /// <summary>
    /// Team slots by position; uint.MaxValue marks an empty slot.
    /// </summary>
    private List<uint> _teamCharacterTableIds = new List<uint>();

    //기본 hp 체력에 대비해서 얼마나 깎여 있는지
    private Dictionary<uint, int> _characterDamagedHPList = new Dictionary<uint, int>();

    //hp : 체력회복약
    private int _HPPotionCount;

    //reset time
    private long _nextDailyResetTimeUTC;

    //test용
    private long _currentTimeUtc;
    
    /// <summary>
    /// Revival end time in UTC DateTime ticks for characters whose damage reached their max HP; a
    /// key being present is what marks the character as dead.
    /// </summary>
    private Dictionary<uint, long> _characterRevivalEndTimeList = new Dictionary<uint, long>();
    
    //item 드랍용 임시 ( BuildMainRewardDropTable 내에서만 사ap )
    private List<ConquestModeStageData> _tempEquipItemDropConquestModeStageDataList = new List<ConquestModeStageData>();

    //전투 시작 시 최대 체력
    private Dictionary<uint, int> _characterBattleStartMaxHP = new Dictionary<uint, int>();

    /// <summary>
    /// Starts true and is cleared by LoadFromTable, which reads nothing else.
    /// </summary>
    private bool _needUpdateFromTable = true;

    /// <summary>
    /// Dirty flag for BuildMainRewardDropTable. Loading, RebuildCheckByAdvStageClear and the daily
    /// reset set it, and the build clears it on entry.
    /// </summary>
    private bool _needBuildMainRewardDropTable = true;

    /// <summary>
    /// Scratch list of (item type, item kind) pairs for one item type while that type is being
    /// shuffled.
    /// </summary>
    private List<KeyValuePair<int, int>> _tempMainRewardItemTypeKindList = new List<KeyValuePair<int, int>>();

    /// <summary>
    /// Shuffled pairs for all item types, type 3 first, then 4, then 5, waiting to be dealt to
    /// equipment-drop stages.
    /// </summary>
    private List<KeyValuePair<int, int>> _tempMainRewardItemTypeKindSumList = new List<KeyValuePair<int, int>>();

    public B1ConquestModeData()
    {
        _fixedRandomData = new B1FixedRandomData();
        LoadFromTable();
    }

    /// <summary>
    /// Reads fields in the order SaveData writes them. The revival list is read only when
    /// B1GameData.CurrentGameDataVersion is at least 6, so older saves load with no revival timers.
    /// </summary>
    public B1ConquestModeData(System.IO.BinaryReader reader)
    {
        _fixedRandomData = new B1FixedRandomData(reader);
        _lastBuildStartFixedRandomUseCount = reader.ReadInt32();

        // Passes the saved build-start use count back to the random data; with the rebuild flag
        // set below, the next BuildMainRewardDropTable starts from that recorded count.
        _fixedRandomData.SetLastRandomUsecount(_lastBuildStartFixedRandomUseCount);

        int conquestModeStageDataListCount = reader.ReadInt32();

        for (int i = 0; i < conquestModeStageDataListCount; ++i)
        {
            ConquestModeStageData tempConquestModeStageData = new ConquestModeStageData(reader);
            _conquestModeStageDataList.Add(tempConquestModeStageData);
        }

        int teamCharacterTableIdsCount = reader.ReadInt32();

        for (int i = 0; i < teamCharacterTableIdsCount; ++i)
        {
            uint characterTableId = reader.ReadUInt32();

            _teamCharacterTableIds.Add(characterTableId);
        }

        int characterdamagedHPListCount = reader.ReadInt32();

        for (int i = 0; i < characterdamagedHPListCount; ++i)
        {
            uint charTId = reader.ReadUInt32();
            int hp = reader.ReadInt32();

            _characterDamagedHPList.Add(charTId, hp);
        }

        _HPPotionCount = reader.ReadInt32();
        _nextDailyResetTimeUTC = reader.ReadInt64();

        if (B1GameData.CurrentGameDataVersion >= 6)
        {
            // The count is a single char, matching the (char) cast in SaveData.
            int characterRevivalEndTimeListCount = (int)reader.ReadChar();

            for (int i = 0; i < characterRevivalEndTimeListCount; ++i)
            {
                uint charTId = reader.ReadUInt32();
                long revivalEndTime = reader.ReadInt64();

                _characterRevivalEndTimeList.Add(charTId, revivalEndTime);
            }
        }

        LoadFromTable();
        // Reward lists and random adventure stages are not saved, so the next
        // BuildMainRewardDropTable call must rebuild them.
        SetNeedBuildMainRewardDropTable(true);
    }
    
    public B1FixedRandomData GetFixedRandomData()
    {
        return _fixedRandomData;
    }

    /// <summary>
    /// Returns 0 when no max HP has been recorded for the character; this map lives in memory only
    /// and is never saved.
    /// </summary>
    public int GetCharacterBattleStartMaxHP(uint charTableId)
    {
        int maxHP = 0;
        _characterBattleStartMaxHP.TryGetValue(charTableId, out maxHP);

        return maxHP;
    }

    public void SetCharacterBattleStartMaxHP(uint charTableId, int maxHP)
    {
        if (_characterBattleStartMaxHP.ContainsKey(charTableId))
        {
            _characterBattleStartMaxHP[charTableId] = maxHP;
        }

        else
        {
            _characterBattleStartMaxHP.Add(charTableId, maxHP);
        }
    }

    public bool GetNeedUpdateFromTable()
    {
        return _needUpdateFromTable;
    }

    public void SetNeedUpdateFromTable(bool needUpdate)
    {
        _needUpdateFromTable = needUpdate;
    }

    public bool GetNeedBuildMainRewardDropTable()
    {
        return _needBuildMainRewardDropTable;
    }

    public void SetNeedBuildMainRewardDropTable(bool needBuild)
    {
        _needBuildMainRewardDropTable = needBuild;
    }

    /// <summary>
    /// Writes fields in the order the reader constructor reads them; the revival list is always
    /// written last, with its count cast to char.
    /// </summary>
    public void SaveData(System.IO.BinaryWriter writer)
    {
        _fixedRandomData.SaveData(writer);
        writer.Write(_lastBuildStartFixedRandomUseCount);

        int conquestModeStageDataListCount = _conquestModeStageDataList.Count;
        writer.Write(conquestModeStageDataListCount);

        for (int i = 0; i < conquestModeStageDataListCount; ++i)
        {
            ConquestModeStageData tempConquestModeStageData = _conquestModeStageDataList[i];
            tempConquestModeStageData.SaveData(writer);
        }

        int teamCharacterTableIdsCount = _teamCharacterTableIds.Count;
        writer.Write(teamCharacterTableIdsCount);

        for (int i = 0; i < teamCharacterTableIdsCount; ++i)
        {
            writer.Write(_teamCharacterTableIds[i]);
        }

        int characterdamagedHPListCount = _characterDamagedHPList.Count;
        writer.Write(characterdamagedHPListCount);

        // Dictionary order is not fixed, but the reader re-adds each key/value pair, so the order
        // does not matter.
        var enumerator = _characterDamagedHPList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            writer.Write(enumerator.Current.Key);
            writer.Write(enumerator.Current.Value);
        }

        writer.Write(_HPPotionCount);
        writer.Write(_nextDailyResetTimeUTC);

        int characterRevivalEndTimeListCount = _characterRevivalEndTimeList.Count;
        writer.Write((char)characterRevivalEndTimeListCount);

        var enumerator2 = _characterRevivalEndTimeList.GetEnumerator();
        while (enumerator2.MoveNext())
        {
            writer.Write(enumerator2.Current.Key);
            writer.Write(enumerator2.Current.Value);
        }
    }

    /// <summary>
    /// Only clears _needUpdateFromTable; no table data is read here.
    /// </summary>
    public void LoadFromTable()
    {
        if (GetNeedUpdateFromTable())
        {
            SetNeedUpdateFromTable(false);
        }
    }

    /// <summary>
    /// Spends a ticket and counts a clear in one step. Returns false, changing nothing, when the
    /// stage is not open or has no tickets left.
    /// </summary>
    public bool UseTodayPlayTicket(int stageIndex)
    {
        ConquestModeStageData stageData = GetStageData(stageIndex);

        if (stageData == null)
        {
            return false;
        }

        if (stageData.playTicketCount > 0)
        {
            --stageData.playTicketCount;

            ++stageData.clearCount;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds one ticket with no upper limit; returns false only when the stage is not open.
    /// </summary>
    public bool IncreaseTodayPlayTicket(int stageIndex)
    {
        ConquestModeStageData stageData = GetStageData(stageIndex);

        if (stageData == null)
        {
            return false;
        }

        ++stageData.playTicketCount;

        return true;
    }

    /// <summary>
    /// True once the stage has been cleared at least once since its last Reset.
    /// </summary>
    public bool GetStageClear(int stageIndex)
    {
        if (stageIndex < _conquestModeStageDataList.Count)
        {
            return (_conquestModeStageDataList[stageIndex].clearCount >= 1);
        }

        return false;
    }

    /// <summary>
    /// Like the other per-stage getters, this returns a default for an index past the opened
    /// stages: 0 tickets, 0 clears or 100 percent boss HP.
    /// </summary>
    public int GetStagePlayTicketCount(int stageIndex)
    {
        if (stageIndex < _conquestModeStageDataList.Count)
        {
            return _conquestModeStageDataList[stageIndex].playTicketCount;
        }

        return 0;
    }

    public int GetStageClearCount(int stageIndex)
    {
        if (stageIndex < _conquestModeStageDataList.Count)
        {
            return _conquestModeStageDataList[stageIndex].clearCount;
        }

        return 0;
    }

    public int GetStageBossHPPercent(int stageIndex)
    {
        if (stageIndex < _conquestModeStageDataList.Count)
        {
            return _conquestModeStageDataList[stageIndex].bossHPPercent;
        }

        return 100;
    }

    /// <summary>
    /// Clamps the value to 0..100 before storing it; does nothing for an index past the opened
    /// stages.
    /// </summary>
    public void SetStageBossHPPercent(int stageIndex, int bossHPPercent)
    {
        if (stageIndex < _conquestModeStageDataList.Count)
        {
            bossHPPercent = Mathf.Clamp(bossHPPercent, 0, 100);

            _conquestModeStageDataList[stageIndex].bossHPPercent = bossHPPercent;
        }
    }

    public bool IsOpenedStage(int stageIndex)
    {
        if (stageIndex < _conquestModeStageDataList.Count)
        {
            return true;
        }

        return false;
    }

    //대기 상태
    public void GetNotTeamCharacterTableIdList(List<uint> characterTableIdList)
    {
        // Fills the caller's list with characters that have a damage entry but hold no team slot;
        // characters not damaged since the last reset are not listed.
        characterTableIdList.Clear();

        var enumerator = _characterDamagedHPList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (!IsInTeamCharacter(enumerator.Current.Key))
            {
                characterTableIdList.Add(enumerator.Current.Key);
            }
        }
    }

    public int GetTeamCharacterCount()
    {
        return _teamCharacterTableIds.Count;
    }

    /// <summary>
    /// Returns uint.MaxValue, the empty-slot marker, for an index past the slots.
    /// </summary>
    public uint GetTeamCharacterTableId(int teamIndex)
    {
        if (teamIndex < _teamCharacterTableIds.Count)
        {
            return _teamCharacterTableIds[teamIndex];
        }

        return uint.MaxValue;
    }

    /// <summary>
    /// Pads with empty slots up to teamIndex, then empties any slot already holding this character,
    /// so a character sits in one slot only. Example: slots [5, 7] set at index 3 to 7 become [5,
    /// Max, Max, 7]. Passing uint.MaxValue empties the slot.
    /// </summary>
    public void SetTeamCharacterTableId(int teamIndex, uint characterTableId)
    {
        while (teamIndex >= _teamCharacterTableIds.Count)
        {
            _teamCharacterTableIds.Add(uint.MaxValue);
        }

        for (int i = 0; i < _teamCharacterTableIds.Count; ++i)
        {
            if (_teamCharacterTableIds[i] == characterTableId)
            {
                _teamCharacterTableIds[i] = uint.MaxValue;
            }
        }

        if (teamIndex < _teamCharacterTableIds.Count)
        {
            _teamCharacterTableIds[teamIndex] = characterTableId;
        }
    }

    public bool IsInTeamCharacter(uint characterTableId)
    {
        for (int i = 0; i < _teamCharacterTableIds.Count; ++i)
        {
            if (_teamCharacterTableIds[i] == characterTableId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Damage taken relative to base HP; 0 when there is no entry.
    /// </summary>
    public int GetCharacterDamagedHP(uint characterTableId)
    {
        int damagedHP = 0;
        _characterDamagedHPList.TryGetValue(characterTableId, out damagedHP);

        return damagedHP;
    }

    /// <summary>
    /// Stores the damage, turning negatives into 0, and updates the revival timer: damage at or
    /// above the character's floored TotalHP starts a timer, and lower damage removes it. The
    /// empty-slot id uint.MaxValue is ignored.
    /// </summary>
    public void SetCharacterDamagedHP(uint characterTableId, int damagedHP, long timeUtcNow)
    {
        if (characterTableId == uint.MaxValue)
        {
            return;
        }

        damagedHP = Mathf.Max(0, damagedHP);

        if (_characterDamagedHPList.ContainsKey(characterTableId))
        {
            _characterDamagedHPList[characterTableId] = damagedHP;
        }
        else
        {
            _characterDamagedHPList.Add(characterTableId, damagedHP);
        }

        if (damagedHP > 0)
        {
            // If the character is not in the inventory, its revival entry is left as it was.
            B1CharacterData characterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(characterTableId);

            if (characterData != null)
            {
                int maxHP = Mathf.FloorToInt(characterData.TotalHP);

                if (damagedHP >= maxHP)
                {
                    // The revival duration is always read from conquest table stage 0, whichever
                    // stage the character fell in.
                    B1DataNode busterNode = B1DataNodeHelper.GetConquestModeTableStageNode(0);
                    int revivalTimeSec = B1DataNodeHelper.GetConquestModeTableRevivalTimeSec(busterNode);

                    // Times are DateTime ticks, 10,000,000 per second; 600 seconds adds
                    // 6,000,000,000 ticks. Setting the damage again on a dead character restarts
                    // its timer.
                    long revivalEndTime = timeUtcNow + (revivalTimeSec * 10000000L);

                    if (_characterRevivalEndTimeList.ContainsKey(characterTableId))
                    {
                        _characterRevivalEndTimeList[characterTableId] = revivalEndTime;
                    }
                    else
                    {
                        _characterRevivalEndTimeList.Add(characterTableId, revivalEndTime);
                    }
                }
                else
                {
                    _characterRevivalEndTimeList.Remove(characterTableId);
                }
            }
        }
        else
        {
            _characterRevivalEndTimeList.Remove(characterTableId);
        }
    }

    /// <summary>
    /// Checks only that a timer entry exists, not whether it has expired; expired entries stay
    /// until GetCharacterRevivalState or the daily reset removes them.
    /// </summary>
    public bool GetCharacterDeadAndNotRevived(uint charTableId)
    {
        if (_characterRevivalEndTimeList.ContainsKey(charTableId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports whether the character is still dead. Once the timer has run out, it sets the damage
    /// to 0, which also removes the timer, zeroes revivalEndTimeUtcTicks and sets
    /// revivalStateChanged so the caller can refresh.
    /// </summary>
    public void GetCharacterRevivalState(long timeNowUtcTicks, uint characterTableId, out bool charDead, out long revivalEndTimeUtcTicks, out bool revivalStateChanged)
    {
        revivalEndTimeUtcTicks = 0;
        revivalStateChanged = false;

        if (_characterRevivalEndTimeList.TryGetValue(characterTableId, out revivalEndTimeUtcTicks))
        {
            long remainTimeSec = B1GlobalHelper.GetRemainTimeSec(timeNowUtcTicks, revivalEndTimeUtcTicks);

            if (remainTimeSec > 0)
            {
                charDead = true;
            }

            else
            {
                charDead = false;

                //템플릿이 교체되었을 수도 있으므로 해당 CharacterTableId로 다시 Hp세팅
                SetCharacterDamagedHP(characterTableId, 0, timeNowUtcTicks);

                revivalEndTimeUtcTicks = 0;
                revivalStateChanged = true;
            }
        }

        else
        {
            charDead = false;
        }
    }

    //퀘스트 클리어 체크에서 모험모드 스테이지 클리어 시 호출
    public void RebuildCheckByAdvStageClear(int advModeAreaIndex, int advModeDiffIndex, int advModeStageIndex)
    {
        // Walks every conquest table row. If the cleared adventure stage is the open condition of
        // a row not yet in the stage list, it marks the drop table for rebuild and stops; the
        // build itself waits for the next BuildMainRewardDropTable call.
        B1DataNode conquestTable = B1DataNodeHelper.GetConquestModeTable();
        int conquestTableChildCount = conquestTable.GetChildNodeCount();

        for (int i = 0; i < conquestTableChildCount; ++i)
        {
            B1DataNode stageNode = conquestTable.GetNode(i);

            int openConditionAdvAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(stageNode);
            int openConditionAdvDiffIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearDiffIndex(stageNode);
            int openConditionAdvStageIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearStageIndex(stageNode);

            if (advModeAreaIndex == openConditionAdvAreaIndex && advModeDiffIndex == openConditionAdvDiffIndex && advModeStageIndex == openConditionAdvStageIndex)
            {
                if (i >= _conquestModeStageDataList.Count)
                {
                    SetNeedBuildMainRewardDropTable(true);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds all stage reward data while the dirty flag is set and returns false without work
    /// otherwise. With onlyRewardInfoBuild true, tickets, clears and boss HP are kept; with false
    /// they are reset as on a new day. It shuffles the team's reward kinds, syncs the stage list
    /// with adventure clears, deals the kinds to equipment stages, expands each stage's reward ids
    /// and then picks random adventure stages.
    /// </summary>
    public bool BuildMainRewardDropTable(bool onlyRewardInfoBuild)
    {
        if (GetNeedBuildMainRewardDropTable() == false)
        {
            return false;
        }

        // Cleared before the work, so a repeat call does nothing until something sets the flag
        // again.
        SetNeedBuildMainRewardDropTable(false);

        // Recorded before any random draw, so a later load can hand this count back to the random
        // data.
        _lastBuildStartFixedRandomUseCount = _fixedRandomData.GetLastRandomUseCount();

        int charCount = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterSlotCount();

        _tempMainRewardItemTypeKindSumList.Clear();
        _tempMainRewardItemTypeKindList.Clear();

        for (int i = 0; i < charCount; ++i)
        {
            B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex(i);

            int itemKind = 0;
            if (B1DataNodeHelper.GetItemTableItemKind(3, charData.GetTableId(), out itemKind))
            {
                _tempMainRewardItemTypeKindList.Add(new KeyValuePair<int, int>(3, itemKind));
            }
        }

        // Shuffles by drawing a random position in 0..Count-1 and moving that entry to the sum
        // list until none remain; 4 entries take 4 draws over ranges of size 4, 3, 2 and 1.
        while (_tempMainRewardItemTypeKindList.Count > 0)
        {
            int randomRes = _fixedRandomData.GetRandom(0, _tempMainRewardItemTypeKindList.Count - 1);

            _tempMainRewardItemTypeKindSumList.Add(_tempMainRewardItemTypeKindList[randomRes]);
            _tempMainRewardItemTypeKindList.RemoveAt(randomRes);
        }

        _tempMainRewardItemTypeKindList.Clear();

        for (int i = 0; i < charCount; ++i)
        {
            B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex(i);

            int itemKind = 0;
            if (B1DataNodeHelper.GetItemTableItemKind(4, charData.GetTableId(), out itemKind))
            {
                _tempMainRewardItemTypeKindList.Add(new KeyValuePair<int, int>(4, itemKind));
            }
        }

        while (_tempMainRewardItemTypeKindList.Count > 0)
        {
            int randomRes = _fixedRandomData.GetRandom(0, _tempMainRewardItemTypeKindList.Count - 1);

            _tempMainRewardItemTypeKindSumList.Add(_tempMainRewardItemTypeKindList[randomRes]);
            _tempMainRewardItemTypeKindList.RemoveAt(randomRes);
        }

        _tempMainRewardItemTypeKindList.Clear();

        // Type 5 pairs come from a list lookup that fills _tempMainRewardItemTypeKindList for each
        // character, unlike the single-kind lookups for types 3 and 4.
        for (int i = 0; i < charCount; ++i)
        {
            B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex(i);
            B1DataNodeHelper.GetItemTableItemKindList(5, charData.GetTableId(), _tempMainRewardItemTypeKindList);
        }

        while (_tempMainRewardItemTypeKindList.Count > 0)
        {
            int randomRes = _fixedRandomData.GetRandom(0, _tempMainRewardItemTypeKindList.Count - 1);

            _tempMainRewardItemTypeKindSumList.Add(_tempMainRewardItemTypeKindList[randomRes]);
            _tempMainRewardItemTypeKindList.RemoveAt(randomRes);
        }

        //정예던전 스테이지 순회
        int conquestStageCount = 0;
        // Stages open in table order, and the walk stops at the first row whose adventure-stage
        // condition is not cleared. Example: with 5 rows and only the first 3 conditions cleared,
        // conquestStageCount becomes 3.
        B1DataNode conquestTable = B1DataNodeHelper.GetConquestModeTable();
        int conquestTableChildCount = conquestTable.GetChildNodeCount();

        for (int i = 0; i < conquestTableChildCount; ++i)
        {
            B1DataNode stageNode = conquestTable.GetNode(i);

            int openConditionAdvAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(stageNode);
            int openConditionAdvDiffIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearDiffIndex(stageNode);
            int openConditionAdvStageIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearStageIndex(stageNode);

            bool advStageClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(openConditionAdvAreaIndex, openConditionAdvDiffIndex, openConditionAdvStageIndex);

            if (advStageClear)
            {
                conquestStageCount = i + 1;

                // Appends fresh entries, with the row's daily free tickets, until the list covers
                // index i.
                while ((i + 1) > _conquestModeStageDataList.Count)
                {
                    int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(stageNode);
                    ConquestModeStageData tempConquestModeStageData = new ConquestModeStageData();
                    tempConquestModeStageData.Reset(dailyFreePlayCount);
                    _conquestModeStageDataList.Add(tempConquestModeStageData);
                }
            }
            else
            {
                break;
            }
        }

        // Trims entries beyond the run of consecutive opened stages, so the list never keeps a
        // stage whose predecessor is closed.
        while (conquestStageCount < _conquestModeStageDataList.Count)
        {
            _conquestModeStageDataList.RemoveAt(_conquestModeStageDataList.Count - 1);
        }
        
        conquestStageCount = _conquestModeStageDataList.Count;
        // Holds the stage entries that drop equipment, in stage order; they receive the shuffled
        // kinds below.
        _tempEquipItemDropConquestModeStageDataList.Clear();

        for (int i = 0; i < conquestStageCount; ++i)
        {
            ConquestModeStageData conquestStageData = _conquestModeStageDataList[i];

            B1DataNode conquestStageNode = B1DataNodeHelper.GetConquestModeTableStageNode(i);
            
            bool equipmentItemDropStage = B1DataNodeHelper.GetConquestModeTableIsEquipmentItemDropStage(conquestStageNode);

            conquestStageData.rewardItemTableIdList.Clear();
            // Every stage's kind list is emptied here, so stages that do not drop equipment end
            // with none.
            conquestStageData.mainRewardItemTypeKindList.Clear();

            if (equipmentItemDropStage)
            {
                _tempEquipItemDropConquestModeStageDataList.Add(conquestStageData);
            }
        }

        int equipmentItemDropStageCount = _tempEquipItemDropConquestModeStageDataList.Count;

        // If no stage drops equipment, the shuffled kinds are discarded.
        if (equipmentItemDropStageCount > 0)
        {
            int cursor = 0;

            // Shared static scratch list, cleared before use here and also reused by
            // RebuildRandomStage.
            List<int> tempRandomList = B1GlobalStaticValue.TempIntList;
            tempRandomList.Clear();
            
            for(int i = 0; i < _tempMainRewardItemTypeKindSumList.Count; ++i)
            {
                // Deals in rounds: at the start of each round every equipment stage index is
                // available once, and each pick removes it, so stage counts differ by at most one.
                // Example: 7 kinds over 3 stages deal 3, 3 and then 1, giving 3, 2 and 2 in some
                // order.
                if(cursor == 0)
                {
                    for(int j = 0; j < equipmentItemDropStageCount; ++j)
                    {
                        tempRandomList.Add(j);
                    }
                }

                int randomRes = _fixedRandomData.GetRandom(0, tempRandomList.Count - 1);

                _tempEquipItemDropConquestModeStageDataList[tempRandomList[randomRes]].mainRewardItemTypeKindList.Add(_tempMainRewardItemTypeKindSumList[i]);

                tempRandomList.RemoveAt(randomRes);

                ++cursor;
                // cursor wraps to 0 after each full round, exactly when the index list has been
                // emptied.
                cursor %= _tempEquipItemDropConquestModeStageDataList.Count;
            }
        }
        
        _tempMainRewardItemTypeKindSumList.Clear();

        for(int i = 0; i < conquestStageCount; ++i)
        {
            B1DataNode conquestStageNode = B1DataNodeHelper.GetConquestModeTableStageNode(i);

            ConquestModeStageData conquestStageData = _conquestModeStageDataList[i];

            conquestStageData.rewardItemTableIdList.Clear();

            if (!onlyRewardInfoBuild)
            {
                int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(conquestStageNode);
                // Reset zeroes clearCount before the grade ratios below read it, so a full build
                // reads the ratios for clear count 0.
                conquestStageData.Reset(dailyFreePlayCount);
            }

            bool equipmentItemDropStage = B1DataNodeHelper.GetConquestModeTableIsEquipmentItemDropStage(conquestStageNode);
            
            if(equipmentItemDropStage)
            {
                // Grade ratios for this stage at its current clear count; position j stands for
                // grade j + 1.
                int[] equipment_ItemGradeRatios = B1DataNodeHelper.GetConquestModeTableMainRewardItemGradeRatioList(conquestStageNode, conquestStageData.clearCount);

                // gradeBegin is 1 plus the number of leading zero ratios, and gradeEnd is the
                // array length. Example: ratios [0, 0, 30, 70] give grades 3 to 4.
                int gradeBegin = 1;
                int gradeEnd = equipment_ItemGradeRatios.Length;
                
                for(int j = 0; j < equipment_ItemGradeRatios.Length; ++j)
                {
                    if(equipment_ItemGradeRatios[j] > 0)
                    {
                        break;
                    }

                    ++gradeBegin;
                }

                for(int j = 0; j < conquestStageData.mainRewardItemTypeKindList.Count; ++j)
                {
                    // Item ids for each dealt (type, kind) pair within the grade range are
                    // appended to the stage's reward list.
                    B1DataNodeHelper.GetItemTableIdList(conquestStageData.mainRewardItemTypeKindList[j].Key, conquestStageData.mainRewardItemTypeKindList[j].Value, gradeBegin, gradeEnd, conquestStageData.rewardItemTableIdList);
                }
            }
            else
            {
                // Stages without equipment drops take the fixed main reward ids from their table
                // row.
                uint[] equipment_ItemTableIds = B1DataNodeHelper.GetConquestModeTableMainRewardItemTableIdList(conquestStageNode);

                for (int j = 0; j < equipment_ItemTableIds.Length; ++j)
                {
                    conquestStageData.rewardItemTableIdList.Add(equipment_ItemTableIds[j]);
                }
            }

            //보상에 해당 되는 메인 아이템 타입 정보
            int[] mainRewardItemTypeList = B1DataNodeHelper.GetConquestModeTableMainRewardItemTypeList(conquestStageNode);
            conquestStageData.mainRewardItemTypeList.Clear();
            conquestStageData.mainRewardItemTypeList.AddRange(mainRewardItemTypeList);
            
            // Sub reward ids are appended after the main reward ids.
            uint[] elixir_TemTableIds = B1DataNodeHelper.GetConquestModeTableSubRewardItemTableIdList(conquestStageNode);

            for (int j = 0; j < elixir_TemTableIds.Length; ++j)
            {
                conquestStageData.rewardItemTableIdList.Add(elixir_TemTableIds[j]);
            }
        }

        // Random adventure stages are picked for every opened stage once the list is final.
        RebuildRandomStageAll();

        return true;
    }

    public void RebuildRandomStageAll()
    {
        for (int i = 0; i < _conquestModeStageDataList.Count; ++i)
        {
            RebuildRandomStage(i);
        }
    }

    /// <summary>
    /// Picks the adventure area, difficulty and stage this conquest stage borrows. The area is the
    /// row's open-condition area. The difficulty is the highest one, counting from 0, whose last
    /// stage is cleared, stopping at the first gap. The stage comes from the row's random range for
    /// that difficulty. Indexes past the opened stages are ignored.
    /// </summary>
    public void RebuildRandomStage(int conquestStageIndex)
    {
        if (conquestStageIndex >= _conquestModeStageDataList.Count)
        {
            return;
        }
        
        B1DataNode conquestStageNode = B1DataNodeHelper.GetConquestModeTableStageNode(conquestStageIndex);

        int maxOpenConditionAdvAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(conquestStageNode);
        int maxOpenConditionAdvDiffIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearDiffIndex(conquestStageNode);
        int maxOpenConditionAdvStageIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearStageIndex(conquestStageNode);

        int clearedAreaIndex = maxOpenConditionAdvAreaIndex;
        
        int clearedAdvModeDiffIndex = 0;

        // Example: if the last stages of difficulties 0 and 1 are cleared but not that of 2, the
        // difficulty is 1; if difficulty 0 is not fully cleared, it stays 0.
        for (int i = 0, iend = B1DataNodeHelper.GetAdventureModeStageLevelDifficultyCount((uint)clearedAreaIndex); i < iend; ++i)
        {
            int tableStageCount = (int)B1DataNodeHelper.GetAdventureModeStageCount((uint)clearedAreaIndex, (uint)i);

            bool lastStageClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(clearedAreaIndex, i, tableStageCount - 1);

            if (lastStageClear)
            {
                clearedAdvModeDiffIndex = i;
            }
            else
            {
                break;
            }
        }

        int prevClearedAdvStageIndex = _conquestModeStageDataList[conquestStageIndex].randomAdvStageIndex;

        int randomStageStart = B1DataNodeHelper.GetConquestModeTableDiffRandomStageStartIndex(conquestStageNode, clearedAdvModeDiffIndex);
        int randomStagEnd = B1DataNodeHelper.GetConquestModeTableDiffRandomStageEndIndex(conquestStageNode, clearedAdvModeDiffIndex);

        int randomSelectedClearedAdvStageOffset = 0;

        // With a previous pick, every stage in the inclusive range except that one becomes a
        // candidate, so the same stage does not come up twice in a row. SelectIndexByProbability
        // returns a position in the candidate list, which is mapped back to a stage index.
        if(prevClearedAdvStageIndex >= 0)
        {
            //동일 스테이지 나오지 않도록 처리
            List<int> tempPossibleStageProbability = B1GlobalStaticValue.TempIntList;
            tempPossibleStageProbability.Clear();

            for (int i = randomStageStart; i <= randomStagEnd; ++i)
            {
                if (i != prevClearedAdvStageIndex)
                {
                    tempPossibleStageProbability.Add(i);
                }
            }
            
            int selectedIndex = B1GlobalHelper.SelectIndexByProbability(tempPossibleStageProbability);
            
            randomSelectedClearedAdvStageOffset = tempPossibleStageProbability[selectedIndex];
        }
        else
        {
            // A first pick uses B1GlobalHelper.GetRandom, not _fixedRandomData, so it is not part
            // of the saved random sequence.
            randomSelectedClearedAdvStageOffset = B1GlobalHelper.GetRandom(randomStageStart, randomStagEnd);
        }

        _conquestModeStageDataList[conquestStageIndex].randomAdvAreaIndex = clearedAreaIndex;
        _conquestModeStageDataList[conquestStageIndex].randomAdvDiffIndex = clearedAdvModeDiffIndex;
        _conquestModeStageDataList[conquestStageIndex].randomAdvStageIndex = randomSelectedClearedAdvStageOffset;
    }

    public ConquestModeStageData GetStageData(int index)
    {
        if (index < _conquestModeStageDataList.Count)
        {
            return _conquestModeStageDataList[index];
        }

        return null;
    }

    public int GetStageDataCount()
    {
        return _conquestModeStageDataList.Count;
    }

    public int GetHPPotionCount()
    {
        return _HPPotionCount;
    }

    /// <summary>
    /// Negative counts are ignored.
    /// </summary>
    public void SetHPPotionCount(int potionCount)
    {
        if (potionCount < 0)
        {
            return;
        }

        _HPPotionCount = potionCount;
    }

    public void IncreaseHPPotion(int potionCount)
    {
        if (potionCount < 0)
        {
            return;
        }

        _HPPotionCount += potionCount;
    }

    /// <summary>
    /// Ignores negative amounts and amounts above the current count, so the count never drops below
    /// 0 and no partial decrease happens.
    /// </summary>
    public void DecreaseHPPotion(int potionCount)
    {
        if (potionCount < 0 || potionCount > _HPPotionCount)
        {
            return;
        }

        _HPPotionCount -= potionCount;
    }

    /// <summary>
    /// True when the stored reset time is now or already past, per GetResetRemainTimeSec.
    /// </summary>
    public bool NeedUpdateDailyReset(long timeNowUtc)
    {
        return GetResetRemainTimeSec(timeNowUtc) <= 0;
    }

    /// <summary>
    /// Local time of day at which the daily reset falls; nothing in this class assigns them, so
    /// they stay 0 and the reset falls at local midnight.
    /// </summary>
    private int dailyResetHr;
    private int dailyResetMin;
    private int dailyResetSec;

    /// <summary>
    /// Runs the daily reset when no reset time is stored yet (0) or the stored one has passed, and
    /// returns true only in that case.
    /// </summary>
    public bool UpdateResetTime(long timeNowUtc)
    {
        _currentTimeUtc = timeNowUtc;
        
        if (_nextDailyResetTimeUTC == 0 || (_nextDailyResetTimeUTC != 0 &&  _currentTimeUtc >= _nextDailyResetTimeUTC))
        {
            // The next reset is the reset hour on the next local calendar day, stored back as UTC
            // ticks. Example: a call at 15:30 local time on day D yields 00:00 local on day D + 1.
            DateTime maxTime = new DateTime(_currentTimeUtc, DateTimeKind.Utc);

            maxTime = maxTime.ToLocalTime();
            maxTime = maxTime.AddDays(1);

            DateTime tempTime = new DateTime(maxTime.Year, maxTime.Month, maxTime.Day, dailyResetHr, dailyResetMin, dailyResetSec, DateTimeKind.Local);
            _nextDailyResetTimeUTC = tempTime.ToUniversalTime().Ticks;
            // Daily wipe: potions, damage and revival timers are cleared, and the forced full
            // build resets every stage's tickets, clears and boss HP.
            _HPPotionCount = 0;
            _characterDamagedHPList.Clear();
            _characterRevivalEndTimeList.Clear();

            SetNeedBuildMainRewardDropTable(true);
            BuildMainRewardDropTable(false);
            RebuildRandomStageAll();

            return true;
        }

        return false;
    }

    public long GetResetRemainTimeSec(long timeNowUtc)
    {
        long leftTimeSec = B1GlobalHelper.GetRemainTimeSec(timeNowUtc, _nextDailyResetTimeUTC);

        return leftTimeSec;
    }

    /// <summary>
    /// Rolls a monster level: a random offset between the row's level start and end, added to a
    /// corrected top-3 team level sum, clamped to the row's min and max. The row used is the one at
    /// B1SceneDataBridge.Instance.conquestModeStageIndex.
    /// </summary>
    public int GetStageMonsterLevel(int stageIndex)
    {
        B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);

        int advAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(stageNode);
        
        int minLevelSelectionStandard = B1DataNodeHelper.GetConquestModeTableMonsterLevelStart(stageNode);
        int maxLevelSelectionStandard = B1DataNodeHelper.GetConquestModeTableMonsterLevelEnd(stageNode);
        
        int MonsterMinLevel = B1DataNodeHelper.GetConquestModeTableMonsterLevelMin(stageNode);
        int MonsterMaxLevel = B1DataNodeHelper.GetConquestModeTableMonsterLevelMax(stageNode);

        int monsterLevel = B1GlobalHelper.GetRandom(minLevelSelectionStandard, maxLevelSelectionStandard);

        float teamLevelSum;
        float averageTeamLevel;
        float minTeamLevel;

        MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterLevelTop3Sum(out teamLevelSum, out averageTeamLevel, out minTeamLevel);

        // 파티레벨 보정 계산 시 추가 변수
        float nexLevelUnit = teamLevelSum / 10;

        // If a tenth of the sum exceeds the average, the sum drops by twice the difference,
        // floored. Example: a tenth of 10 against an average of 8 removes floor(2 * 2) = 4.
        if(nexLevelUnit > averageTeamLevel)
        {
            // 1 보정 최대 2
            teamLevelSum = teamLevelSum - Mathf.Floor((nexLevelUnit - averageTeamLevel) * 2.0f);
        }

        // The sum then moves a tenth of the way toward the minimum level. Example: sum 150 and
        // minimum 40 give 150 - 11 = 139, and an offset of 2 makes 141 before the clamp.
        if(minTeamLevel < teamLevelSum)
        {
            // (파티레벨 총합 - 최소 파티레벨) * 0.1 만큼 보정
            teamLevelSum = teamLevelSum - ((teamLevelSum - minTeamLevel) * 0.1f);
        }
        int result = Mathf.Clamp(Mathf.RoundToInt(teamLevelSum) + monsterLevel, MonsterMinLevel, MonsterMaxLevel);

        return result;
    }

    /// <summary>
    /// Applies the same team-level correction as GetStageMonsterLevel, but to the row at
    /// stageIndex, and returns a range instead of one roll: the corrected sum plus the row's level
    /// start and end offsets, each clamped. Example: a corrected sum of 139 with offsets -2 and 3
    /// gives 137 to 142.
    /// </summary>
    public void GetStageMonsterLevelMinMax(int stageIndex, out int min, out int max)
    {
        B1DataNode stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(stageIndex);

        int advAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(stageNode);

        int minLevelSelectionStandard = B1DataNodeHelper.GetConquestModeTableMonsterLevelStart(stageNode);
        int maxLevelSelectionStandard = B1DataNodeHelper.GetConquestModeTableMonsterLevelEnd(stageNode);

        int MonsterMinLevel = B1DataNodeHelper.GetConquestModeTableMonsterLevelMin(stageNode);
        int MonsterMaxLevel = B1DataNodeHelper.GetConquestModeTableMonsterLevelMax(stageNode);

        int monsterLevel = B1GlobalHelper.GetRandom(minLevelSelectionStandard, maxLevelSelectionStandard);

        float teamLevelSum;
        float averageTeamLevel;
        float minTeamLevel;

        MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterLevelTop3Sum(out teamLevelSum, out averageTeamLevel, out minTeamLevel);

        // 파티레벨 보정 계산 시 추가 변수
        float nexLevelUnit = teamLevelSum / 10;

        if (nexLevelUnit > averageTeamLevel)
        {
            // 1 보정 최대 2
            teamLevelSum = teamLevelSum - Mathf.Floor((nexLevelUnit - averageTeamLevel) * 2.0f);
        }

        if (minTeamLevel < teamLevelSum)
        {
            // (파티레벨 총합 - 최소 파티레벨) * 0.1 만큼 보정
            teamLevelSum = teamLevelSum - ((teamLevelSum - minTeamLevel) * 0.1f);
        }

        min = Mathf.Clamp(Mathf.RoundToInt(teamLevelSum) + minLevelSelectionStandard, MonsterMinLevel, MonsterMaxLevel);
        max = Mathf.Clamp(Mathf.RoundToInt(teamLevelSum) + maxLevelSelectionStandard, MonsterMinLevel, MonsterMaxLevel);
    }
}
