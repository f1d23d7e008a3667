/*
 * Holds a player's adventure-mode progress as a tree of areas, each with difficulties, each with
 * stages, and reads and writes it as a binary stream in that nesting order: area count, each
 * area's difficulties, then the next daily reset time in ticks and the fixed random data. Readers
 * branch on B1GameData.CurrentGameDataVersion, while every SaveData writes only the newer layout.
 * Per-stage rank styles feed a cached rank total that is rebuilt lazily when flagged dirty. Stage
 * counts from B1DataNodeHelper decide which stages are playable, and a daily reset clears stage
 * play counts once local midnight passes.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class B1AdventureModeData
{
    /// <summary>
    /// Per-stage record. rankStyle encodes which of three ranks are cleared (see
    /// GetRankClearByRankStyle). progress is only filled from old saves and is never written back.
    /// </summary>
    public class AdvStageData
    {
        public int progress;
        public int rankStyle;
        public int playCount;
        public int playCountResetCount;
        public bool missionClear = false;

        public AdvStageData()
        {
        }

        /// <summary>
        /// Version 3 and earlier stored four Int32 values, including progress. Newer saves store
        /// three chars and a bool, which leaves progress at 0. The reader must already sit on this
        /// stage's record, because the parent reads stages back to back.
        /// </summary>
        public AdvStageData(System.IO.BinaryReader reader)
        {
            if (B1GameData.CurrentGameDataVersion <= 3)
            {
                progress = reader.ReadInt32();
                rankStyle = reader.ReadInt32();
                playCount = reader.ReadInt32();
                playCountResetCount = reader.ReadInt32();
            }
            else
            {
                // Each char field is decoded with the reader's encoding, matching the (char)
                // writes in SaveData.
                rankStyle = reader.ReadChar();
                playCount = reader.ReadChar();
                playCountResetCount = reader.ReadChar();
                missionClear = reader.ReadBoolean();
            }
        }

        /// <summary>
        /// Always writes the char layout, so a stage saved here only reads back through the version
        /// 4+ branch of the reader, and progress is dropped. Values are cast to char, so they must
        /// fit in 0 to 65535.
        /// </summary>
        public void SaveData(System.IO.BinaryWriter writer)
        {
            writer.Write((char) rankStyle);
            writer.Write((char) playCount);
            writer.Write((char) playCountResetCount);
            writer.Write(missionClear);
        }
    }

    /// <summary>
    /// One difficulty within an area: its ordered stages, a cached rankCount and per-reward
    /// acquired flags.
    /// </summary>
    public class AdvDifficultyData
    {
        /// <summary>
        /// Read only from version 3 and earlier saves. SaveData does not write it.
        /// </summary>
        public int playCount;
        public List<AdvStageData> stages;
        /// <summary>
        /// Sum of stage rank counts, written by B1AdventureModeData.UpdateRankCount. It is not
        /// saved, so it stays 0 until that runs.
        /// </summary>
        public int rankCount;
        /// <summary>
        /// Indexed by reward index. SetRankRewardAcquired pads it with false up to the index being
        /// set.
        /// </summary>
        public List<bool> rankRewardAcquiredList = new List<bool>();

        public AdvDifficultyData()
        {
            stages = new List<AdvStageData>();
        }

        /// <summary>
        /// Old saves hold an Int32 play count, an Int32 stage count and the stages, with no reward
        /// flags. New saves hold a char stage count, the stages, a char count of reward flags, then
        /// the flags.
        /// </summary>
        public AdvDifficultyData(System.IO.BinaryReader reader)
        {
            if (B1GameData.CurrentGameDataVersion <= 3)
            {
                playCount = reader.ReadInt32();
                int stageCount = reader.ReadInt32();
                stages = new List<AdvStageData>();
                for (int s = 0; s < stageCount; ++s)
                {
                    AdvStageData stageData = new AdvStageData(reader);
                    stages.Add(stageData);
                }
            }
            else
            {
                int stageCount = reader.ReadChar();
                stages = new List<AdvStageData>();
                for (int s = 0; s < stageCount; ++s)
                {
                    AdvStageData stageData = new AdvStageData(reader);
                    stages.Add(stageData);
                }
                int rankRewardAcquiredCnt = reader.ReadChar();
                for (int s = 0; s < rankRewardAcquiredCnt; ++s)
                {
                    bool acquired = reader.ReadBoolean();
                    rankRewardAcquiredList.Add(acquired);
                }
            }
        }

        /// <summary>
        /// Mirrors the version 4+ read order: stage count, stages, reward flag count, flags.
        /// </summary>
        public void SaveData(System.IO.BinaryWriter writer)
        {
            writer.Write((char) stages.Count);
            for (int s = 0; s < stages.Count; ++s)
            {
                AdvStageData stageData = stages[s];
                stageData.SaveData(writer);
            }
            writer.Write((char)rankRewardAcquiredList.Count);
            for (int i = 0; i < rankRewardAcquiredList.Count; ++i)
            {
                writer.Write(rankRewardAcquiredList[i]);
            }
        }

        /// <summary>
        /// Returns null when index is at or past the end of the list.
        /// </summary>
        public AdvStageData GetAdvStageData(int index)
        {
            if (index < stages.Count)
            {
                return stages[index];
            }
            return null;
        }

        /// <summary>
        /// Pads the list with empty stages until index exists and returns the last one added, which
        /// sits at index. Example: with 2 stages and index 4, stages are appended at 2, 3 and 4,
        /// and the one at 4 is returned.
        /// </summary>
        public AdvStageData GetOrCreateStageData(int index)
        {
            AdvStageData data = GetAdvStageData(index);
            if (data == null)
            {
                while (GetAdvStageData(index) == null)
                {
                    data = new AdvStageData();
                    stages.Add(data);
                }
            }
            return data;
        }

        public int GetAdvStageDataCount()
        {
            return stages.Count;
        }
    }

    public class AdvAreaData
    {
        public List<AdvDifficultyData> difficulties;

        public AdvAreaData()
        {
            difficulties = new List<AdvDifficultyData>();
        }

        /// <summary>
        /// The difficulty count is an Int32 in both old and new layouts. Each difficulty then reads
        /// its own version-dependent block.
        /// </summary>
        public AdvAreaData(System.IO.BinaryReader reader)
        {
            int diffCount = reader.ReadInt32();
            difficulties = new List<AdvDifficultyData>();
            for (int d = 0; d < diffCount; ++d)
            {
                AdvDifficultyData diffData = new AdvDifficultyData(reader);
                difficulties.Add(diffData);
            }
        }

        public void SaveData(System.IO.BinaryWriter writer)
        {
            writer.Write(difficulties.Count);
            for (int s = 0; s < difficulties.Count; ++s)
            {
                AdvDifficultyData diffData = difficulties[s];
                diffData.SaveData(writer);
            }
        }

        public AdvDifficultyData GetAdvDifficultyData(int index)
        {
            if (index < difficulties.Count)
            {
                return difficulties[index];
            }
            return null;
        }

        /// <summary>
        /// Pads in the same way as the stage level: missing difficulties up to difficultyIndex are
        /// appended empty, then the stage is found or created inside the difficulty.
        /// </summary>
        public AdvStageData GetOrCreateStageData(int difficultyIndex, int stageIndex)
        {
            AdvDifficultyData data = GetAdvDifficultyData(difficultyIndex);
            if (data == null)
            {
                while (GetAdvDifficultyData(difficultyIndex) == null)
                {
                    data = new AdvDifficultyData();
                    difficulties.Add(data);
                }
            }
            return data.GetOrCreateStageData(stageIndex);
        }

        public int GetAdvDifficultyDataCount()
        {
            return difficulties.Count;
        }
    }

    public const string Field_ClassName = "AdventureMode";
    public const string Field_Areas = "areas";
    public const string Field_NextDailyResetTimeUTC = "nextDailyResetTime";

    /// <summary>
    /// Indexed by area. It grows on load and through GetOrCreateStageData, so it can hold fewer
    /// areas than the stage tables define; lookups then return null or 0.
    /// </summary>
    private List<AdvAreaData> _areas;
    /// <summary>
    /// UTC ticks of the next local midnight. 0 means it is not yet scheduled.
    /// </summary>
    private long _nextDailyResetTimeUTC;
    /// <summary>
    /// Cached sum of all stage rank counts. It is only correct after UpdateRankCount has run with
    /// the dirty flag set.
    /// </summary>
    private int _totalRankCount;
    /// <summary>
    /// _isPlayStarted, _autoReplayEnabled and _autoReplayCount are not written by SaveData, so they
    /// last only as long as this instance.
    /// </summary>
    private bool _isPlayStarted;
    private bool _autoReplayEnabled;
    private B1FixedRandomData _fixedRandomData;
    private int _autoReplayCount;
    /// <summary>
    /// Starts true so that the first rank query computes the totals. SetRankStyle sets it again.
    /// </summary>
    private bool _needUpdateRankCount = true;

    /// <summary>
    /// Set true by LoadFromTable, which both constructors call. It is only read through
    /// GetNeedUpdateFromTable.
    /// </summary>
    private bool _needUpdateFromTable;

    public B1AdventureModeData()
    {
        _areas = new List<AdvAreaData>();
        _fixedRandomData = new B1FixedRandomData();
        LoadFromTable();
    }

    /// <summary>
    /// Reads in the same order that SaveData writes. Fixed random data exists only from version 4;
    /// older saves get a fresh instance.
    /// </summary>
    public B1AdventureModeData(System.IO.BinaryReader reader)
    {
        int areaCount = reader.ReadInt32();
        _areas = new List<AdvAreaData>();
        for (int a = 0; a < areaCount; ++a)
        {
            AdvAreaData areaData = new AdvAreaData(reader);
            _areas.Add(areaData);
        }
        _nextDailyResetTimeUTC = reader.ReadInt64();

        if (B1GameData.CurrentGameDataVersion >= 4)
        {
            _fixedRandomData = new B1FixedRandomData(reader);
        }
        else
        {
            _fixedRandomData = new B1FixedRandomData();
        }

        LoadFromTable();
    }

    public B1FixedRandomData GetFixedRandomData()
    {
        return _fixedRandomData;
    }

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
    /// Clamped, so repeated calls stop at 0 instead of going negative.
    /// </summary>
    public void DecreaseAutoReplayCount()
    {
        _autoReplayCount--;
        _autoReplayCount = Mathf.Max(0, _autoReplayCount);
    }

    public bool GetNeedUpdateFromTable()
    {
        return _needUpdateFromTable;
    }

    public void SetNeedUpdateFromTable(bool needUpdate)
    {
        _needUpdateFromTable = needUpdate;
    }

    /// <summary>
    /// The field order must stay in step with the reader constructor: area count, areas, reset
    /// ticks, fixed random data.
    /// </summary>
    public void SaveData(System.IO.BinaryWriter writer)
    {
        writer.Write(_areas.Count);
        for (int a = 0; a < _areas.Count; ++a)
        {
            AdvAreaData areaData = _areas[a];
            areaData.SaveData(writer);
        }
        writer.Write(_nextDailyResetTimeUTC);

        _fixedRandomData.SaveData(writer);
    }

    /// <summary>
    /// The net effect is always to leave the flag true.
    /// </summary>
    public void LoadFromTable()
    {
        if (GetNeedUpdateFromTable() == false)
            SetNeedUpdateFromTable(true);
    }

    /// <summary>
    /// Refreshes the cache first when it is dirty, so the total reflects the latest SetRankStyle
    /// calls.
    /// </summary>
    public int GetTotalRankCount()
    {
        UpdateRankCount();
        return _totalRankCount;
    }

    /// <summary>
    /// Returns 0 when the area or difficulty has no saved entry.
    /// </summary>
    public int GetDifficultyTotalRankCount(int areaIndex, int difficultyIndex)
    {
        UpdateRankCount();
        AdvAreaData areaData = GetAdvAreaData(areaIndex);
        if (areaData == null)
            return 0;
        AdvDifficultyData diffData = areaData.GetAdvDifficultyData(difficultyIndex);
        if (diffData != null)
        {
            return diffData.rankCount;
        }
        return 0;
    }

    public bool GetNeedUpdateRankCount()
    {
        return _needUpdateRankCount;
    }

    public void SetNeedUpdateRankCount(bool needUpdate)
    {
        _needUpdateRankCount = needUpdate;
    }

    public AdvAreaData GetAdvAreaData(int index)
    {
        if (index >= 0 && index < _areas.Count)
        {
            return _areas[index];
        }
        return null;
    }

    /// <summary>
    /// Gives the same result as GetDifficultyTotalRankCount.
    /// </summary>
    public int GetAreaRankCount(int areaIndex, int stageDifficultyIndex)
    {
        UpdateRankCount();
        AdvAreaData areaData = GetAdvAreaData(areaIndex);
        if (areaData != null)
        {
            AdvDifficultyData diffData = areaData.GetAdvDifficultyData(stageDifficultyIndex);
            if (diffData != null)
            {
                return diffData.rankCount;
            }
        }
        return 0;
    }

    public int GetStagePlayCount(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        AdvStageData stageData = GetStageData(areaIndex, stageDifficultyIndex, stageIndex);
        if (stageData != null)
        {
            return stageData.playCount;
        }
        return 0;
    }

    public int GetStagePlayCountResetCount(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        int playCount = 0;
        AdvStageData stageData = GetStageData(areaIndex, stageDifficultyIndex, stageIndex);
        if (stageData != null)
        {
            playCount = stageData.playCountResetCount;
        }
        return playCount;
    }

    /// <summary>
    /// A stage counts as cleared when its rank count is positive. A missing stage or a rankStyle of
    /// 0 is not cleared.
    /// </summary>
    public bool GetStageClear(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        int rankCount = GetStageRankCount(areaIndex, stageDifficultyIndex, stageIndex);
        return (rankCount > 0);
    }

    /// <summary>
    /// Creates any missing areas, difficulties and stages up to the given indices, so the result is
    /// never null for non-negative indices. Writing rankStyle directly on the returned object does
    /// not mark the rank cache dirty; SetRankStyle does.
    /// </summary>
    public AdvStageData GetOrCreateStageData(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        AdvAreaData areaData = GetAdvAreaData(areaIndex);
        if (areaData == null)
        {
            while (GetAdvAreaData(areaIndex) == null)
            {
                areaData = new AdvAreaData();
                _areas.Add(areaData);
            }
        }
        AdvStageData stageData = areaData.GetOrCreateStageData(stageDifficultyIndex, stageIndex);
        return stageData;
    }

    /// <summary>
    /// Read-only lookup that returns null at the first missing level and never creates entries.
    /// </summary>
    public AdvStageData GetStageData(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        AdvAreaData areaData = GetAdvAreaData(areaIndex);
        if (areaData != null)
        {
            AdvDifficultyData diffData = areaData.GetAdvDifficultyData(stageDifficultyIndex);
            if (diffData != null)
            {
                AdvStageData stageData = diffData.GetAdvStageData(stageIndex);
                return stageData;
            }
        }
        return null;
    }

    public AdvDifficultyData GetDifficultyData(int areaIndex, int stageDifficultyIndex)
    {
        AdvAreaData areaData = GetAdvAreaData(areaIndex);
        if (areaData != null)
        {
            AdvDifficultyData diffData = areaData.GetAdvDifficultyData(stageDifficultyIndex);
            return diffData;
        }
        return null;
    }

    /// <summary>
    /// Style 4 counts as 2 ranks and other styles count as their own value, so styles 0 to 3 give 0
    /// to 3 ranks.
    /// </summary>
    public int GetStageRankCount(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        AdvStageData stageData = GetStageData(areaIndex, stageDifficultyIndex, stageIndex);
        if (stageData != null)
        {
            if (stageData.rankStyle == 4)
                return 2;
            return stageData.rankStyle;
        }

        return 0;
    }

    public int GetStageRankStyle(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        AdvStageData stageData = GetStageData(areaIndex, stageDifficultyIndex, stageIndex);
        if (stageData != null)
        {
            return stageData.rankStyle;
        }

        return 0;
    }

    /// <summary>
    /// Used for the cached totals: any style above 3 counts as 2 ranks. Example: stages with styles
    /// 1, 3 and 4 add 1 + 3 + 2 = 6.
    /// </summary>
    private int GetRankCountByRankStyle(int rankStyle)
    {
        if (rankStyle > 3)
        {
            return 2;
        }
        return rankStyle;
    }

    /// <summary>
    /// Maps a style to three rank flags. Rank 0 is set for any positive style, rank 1 for styles 2
    /// and 3, and rank 2 for styles 3 and 4. So style 3 clears all three ranks and style 4 clears
    /// ranks 0 and 2, matching the counts of 3 and 2 above. Any other rank index is never cleared.
    /// </summary>
    public bool GetRankClearByRankStyle(int rankStyle, int rankIndex)
    {
        if (rankIndex == 0)
        {
            if (rankStyle > 0)
            {
                return true;
            }
        }
        else if (rankIndex == 1)
        {
            if (rankStyle == 2 || rankStyle == 3)
            {
                return true;
            }
        }
        else if (rankIndex == 2)
        {
            if (rankStyle == 3 || rankStyle == 4)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetStageMissionClear(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        AdvStageData stageData = GetStageData(areaIndex, stageDifficultyIndex, stageIndex);
        if (stageData != null)
        {
            return stageData.missionClear;
        }

        return false;
    }

    /// <summary>
    /// Does nothing unless the cache is dirty. Otherwise it clears the flag, walks every saved
    /// area, difficulty and stage, writes each difficulty's rankCount and rebuilds the total from
    /// zero.
    /// </summary>
    public void UpdateRankCount()
    {
        if (GetNeedUpdateRankCount() == false)
            return;
        SetNeedUpdateRankCount(false);
        _totalRankCount = 0;
        for (int areaIndex = 0; areaIndex < _areas.Count; ++areaIndex)
        {
            AdvAreaData areaData = _areas[areaIndex];
            int diffCount = areaData.GetAdvDifficultyDataCount();
            for (int diffIndex = 0; diffIndex < diffCount; ++diffIndex)
            {
                AdvDifficultyData diffData = areaData.GetAdvDifficultyData(diffIndex);
                int diffRankCount = 0;
                int stageCount = diffData.GetAdvStageDataCount();
                for (int stageIndex = 0; stageIndex < stageCount; ++stageIndex)
                {
                    AdvStageData stageData = diffData.GetAdvStageData(stageIndex);
                    diffRankCount += GetRankCountByRankStyle(stageData.rankStyle);
                }
                diffData.rankCount = diffRankCount;
                _totalRankCount += diffRankCount;
            }
        }
    }

    /// <summary>
    /// True when the stage exists in the table, its predecessor is cleared and the stage itself is
    /// not cleared. The predecessor is the previous stage in the same area, or for stage 0 the last
    /// table stage of the previous area at the same difficulty. Stage 0 of area 0 has no
    /// predecessor, so it qualifies whenever it is uncleared. Example: if area 1 has 4 table stages
    /// and its stage 3 is cleared, an uncleared area 2 stage 0 qualifies.
    /// </summary>
    public bool IsNotCompletedPlayableStage(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        int stageCount = B1DataNodeHelper.GetAdventureModeStageCount((uint)areaIndex, (uint)stageDifficultyIndex);
        if (stageCount == 0)
            return false;
        if (stageIndex >= stageCount)
            return false;

        int playerLevel = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();
        int totalRankCount = GetTotalRankCount();
        bool alreadyClear = GetStageClear(areaIndex, stageDifficultyIndex, stageIndex);
        bool preStageClear = false;
        if (stageIndex == 0)
        {
            preStageClear = true;
            if (areaIndex > 0)
            {
                int preAreaStageCount = B1DataNodeHelper.GetAdventureModeStageCount((uint)(areaIndex - 1), (uint)stageDifficultyIndex);
                preStageClear = GetStageClear(areaIndex - 1, stageDifficultyIndex, preAreaStageCount - 1);
            }
        }
        else
        {
            preStageClear = GetStageClear(areaIndex, stageDifficultyIndex, stageIndex - 1);
        }
        if (preStageClear && !alreadyClear)
            return true;
        return false;
    }

    /// <summary>
    /// Runs the same checks as IsNotCompletedPlayableStage but does not require the stage to be
    /// uncleared, so cleared stages also count as playable.
    /// </summary>
    public bool IsPlayableStage(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        int stageCount = B1DataNodeHelper.GetAdventureModeStageCount((uint)areaIndex, (uint)stageDifficultyIndex);
        if (stageCount == 0)
            return false;
        if (stageIndex >= stageCount)
            return false;

        int playerLevel = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();
        int totalRankCount = GetTotalRankCount();
        bool alreadyClear = GetStageClear(areaIndex, stageDifficultyIndex, stageIndex);
        bool preStageClear = false;
        if (stageIndex == 0)
        {
            preStageClear = true;
            if (areaIndex > 0)
            {
                int preAreaStageCount = B1DataNodeHelper.GetAdventureModeStageCount((uint)(areaIndex - 1), (uint)stageDifficultyIndex);
                preStageClear = GetStageClear(areaIndex - 1, stageDifficultyIndex, preAreaStageCount - 1);
            }
        }
        else
        {
            preStageClear = GetStageClear(areaIndex, stageDifficultyIndex, stageIndex - 1);
        }
        if (preStageClear)
            return true;
        return false;
    }

    /// <summary>
    /// Scans difficulties 0 to 2, then areas in order. An area whose last table stage is cleared is
    /// recorded as a fallback and skipped; otherwise the first uncleared stage in that area is
    /// returned. If everything is cleared, the outputs hold the last stage of the last area with
    /// stages at difficulty 2. If no area has stages, all outputs are 0.
    /// </summary>
    public void GetFirstPlayableStageInfo(out int areaIndex, out int stageDifficultyIndex, out int stageIndex)
    {
        areaIndex = 0;
        stageDifficultyIndex = 0;
        stageIndex = 0;

        int difficultyCount = 3;
        int areaCount = (int)B1DataNodeHelper.GetAdventureModeAreaCount();
        for (int d = 0; d < difficultyCount; ++d)
        {
            for (int a = 0; a < areaCount; ++a)
            {
                int allStageCount = B1DataNodeHelper.GetAdventureModeStageCount((uint)a, (uint)d);
                if (allStageCount > 0)
                {
                    if (GetStageClear(a, d, allStageCount - 1))
                    {
                        areaIndex = a;
                        stageDifficultyIndex = d;
                        stageIndex = allStageCount - 1;
                    }
                    else
                    {
                        for (int s = 0; s < allStageCount; ++s)
                        {
                            areaIndex = a;
                            stageDifficultyIndex = d;
                            stageIndex = s;
                            if (!GetStageClear(a, d, s))
                                return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches saved data only, from the last area and last stage backwards, for the first stage
    /// with a positive rankStyle. Returns false, with both outputs 0, when none is found.
    /// </summary>
    public bool GetLastClearStageInfoByDifficulty(int stageDifficultyIndex, out int areaIndex, out int stageIndex)
    {
        areaIndex = 0;
        stageIndex = 0;
        if (_areas.Count > 0)
        {
            for (int a = _areas.Count - 1; a >= 0; --a)
            {
                AdvAreaData areaData = _areas[a];
                AdvDifficultyData diffData = areaData.GetAdvDifficultyData(stageDifficultyIndex);
                if (diffData == null)
                    continue;
                int stageCount = diffData.GetAdvStageDataCount();
                if (stageCount <= 0)
                    continue;
                for (int s = stageCount - 1; s >= 0; --s)
                {
                    AdvStageData stageData = diffData.GetAdvStageData(s);
                    if (stageData == null)
                        continue;
                    if (stageData.rankStyle > 0)
                    {
                        areaIndex = a;
                        stageIndex = s;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// timeNowUtc is in UTC ticks. The first call only schedules the next local midnight, which
    /// lies in the future, so nothing is reset on that call. Once now reaches that time, the
    /// midnight after now is scheduled, and every saved stage has its play count and reset count
    /// zeroed. After a gap of several days this runs once, not once per day.
    /// </summary>
    public void UpdateDailyReset(long timeNowUtc)
    {
        if (_nextDailyResetTimeUTC == 0)
        {
            // Converts to local time, steps one day forward and truncates to midnight. A local
            // time of 15:30 yields 00:00 of the next local day, which is stored back as UTC ticks.
            DateTime localDateTime = new DateTime(timeNowUtc, DateTimeKind.Utc);
            localDateTime = localDateTime.ToLocalTime();
            localDateTime = localDateTime.AddDays(1);
            DateTime localNextDay = new DateTime(localDateTime.Year, localDateTime.Month, localDateTime.Day, 0, 0, 0, DateTimeKind.Local);
            _nextDailyResetTimeUTC = localNextDay.ToUniversalTime().Ticks;
        }
        if (timeNowUtc >= _nextDailyResetTimeUTC)
        {
            DateTime localDateTime = new DateTime(timeNowUtc, DateTimeKind.Utc);
            localDateTime = localDateTime.ToLocalTime();
            localDateTime = localDateTime.AddDays(1);
            DateTime localNextDay = new DateTime(localDateTime.Year, localDateTime.Month, localDateTime.Day, 0, 0, 0, DateTimeKind.Local);
            _nextDailyResetTimeUTC = localNextDay.ToUniversalTime().Ticks;


            for (int a = 0; a < _areas.Count; ++a)
            {
                AdvAreaData areaData = GetAdvAreaData(a);
                for (int d = 0; d < areaData.GetAdvDifficultyDataCount(); ++d)
                {
                    AdvDifficultyData diffData = areaData.GetAdvDifficultyData(d);
                    for (int s = 0; s < diffData.GetAdvStageDataCount(); ++s)
                    {
                        AdvStageData stageData = diffData.GetAdvStageData(s);
                        stageData.playCount = 0;
                        stageData.playCountResetCount = 0;

                    }
                }
            }
        }
    }

    public void SetPlayStarted()
    {
        _isPlayStarted = true;
    }

    public bool IsPlayStarted()
    {
        return _isPlayStarted;
    }

    public void SetPlayEnded()
    {
        _isPlayStarted = false;
    }

    /// <summary>
    /// Only affects an existing stage. Each reset increments playCountResetCount, which the daily
    /// reset sets back to 0.
    /// </summary>
    public void ResetPlayCount(int areaIndex, int difficultyIndex, int stageIndex)
    {
        AdvStageData stageData = GetStageData(areaIndex, difficultyIndex, stageIndex);
        if (stageData != null)
        {
            stageData.playCount = 0;
            ++stageData.playCountResetCount;
        }
    }

    /// <summary>
    /// Does nothing for a stage with no saved entry; GetOrCreateStageData makes one. Marks the rank
    /// cache dirty so the totals are recomputed on the next query.
    /// </summary>
    public void SetRankStyle(int areaIndex, int difficultyIndex, int stageIndex, int rankStyle)
    {
        AdvStageData stageData = GetStageData(areaIndex, difficultyIndex, stageIndex);
        if (stageData != null)
        {
            stageData.rankStyle = rankStyle;
            SetNeedUpdateRankCount(true);
        }
    }

    /// <summary>
    /// A missing difficulty, or an index past the stored flags, reads as not acquired.
    /// </summary>
    public bool GetRankRewardAcquired(int areaIndex, int difficultyIndex, int rewardIndex)
    {
        B1AdventureModeData.AdvDifficultyData diffData = GetDifficultyData(areaIndex, difficultyIndex);
        if (diffData != null)
        {
            if (rewardIndex < diffData.rankRewardAcquiredList.Count)
                return diffData.rankRewardAcquiredList[rewardIndex];
        }
        return false;
    }

    /// <summary>
    /// A missing difficulty is ignored, not created. Otherwise the flag list is padded with false.
    /// Example: with 1 flag and index 3, the flags at 1 and 2 become false and index 3 takes the
    /// value.
    /// </summary>
    public void SetRankRewardAcquired(int areaIndex, int difficultyIndex, int rankRewardIndex, bool acquired)
    {
        B1AdventureModeData.AdvDifficultyData diffData = GetDifficultyData(areaIndex, difficultyIndex);
        if (diffData == null)
            return;
        while (rankRewardIndex >= diffData.rankRewardAcquiredList.Count)
        {
            diffData.rankRewardAcquiredList.Add(false);
        }
        diffData.rankRewardAcquiredList[rankRewardIndex] = acquired;
    }

    /// <summary>
    /// Starts from 300 and keeps the largest table gold value among the last cleared stages of the
    /// three difficulties. Only the maximum is kept, so the order of the three checks does not
    /// change the result.
    /// </summary>
    public int GetAdsRewardGoldCount()
    {
        int areaIndex = 0;
        int stageIndex = 0;
        int adsGoldCount = 300;

        if (GetLastClearStageInfoByDifficulty(2, out areaIndex, out stageIndex))
        {
            int curAdsGoldCount = B1DataNodeHelper.GetAdventureModeAdsGoldCount(areaIndex, 2, stageIndex);
            if (curAdsGoldCount > adsGoldCount)
                adsGoldCount = curAdsGoldCount;
        }
        if (GetLastClearStageInfoByDifficulty(1, out areaIndex, out stageIndex))
        {
            int curAdsGoldCount = B1DataNodeHelper.GetAdventureModeAdsGoldCount(areaIndex, 1, stageIndex);
            if (curAdsGoldCount > adsGoldCount)
                adsGoldCount = curAdsGoldCount;
        }
        if (GetLastClearStageInfoByDifficulty(0, out areaIndex, out stageIndex))
        {
            int curAdsGoldCount = B1DataNodeHelper.GetAdventureModeAdsGoldCount(areaIndex, 0, stageIndex);
            if (curAdsGoldCount > adsGoldCount)
                adsGoldCount = curAdsGoldCount;
        }
        return adsGoldCount;
    }
}
