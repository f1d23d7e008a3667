using System.Collections.Generic;
using System.IO;

/// <summary>
/// Which tutorials (TutorialTable ids) and lobby stories (StoryTable ids) the player has finished.
/// Stories play in table order; a story is due once the one before it is done and its own
/// condition, read from its Story row, is met:
///   RequireTutorialID (U32): 0, or a tutorial that must be completed first;
///   RequireAreaIndex, RequireDifficultyIndex, RequireStageIndex (INT32): an adventure stage that
///   must be cleared first; a RequireStageIndex below 0 means no stage is needed.
/// </summary>
public class B1TutorialData
{
	/// <summary>
	/// The tutorial the lobby is about to report as completed; the lobby sets it before calling
	/// TryTutorialComplete. It is not saved.
	/// </summary>
	public uint CachingTutorialTableId = 0;

	private List<uint> _completedTutorialIds;
	private List<uint> _completedStoryIds;

	public B1TutorialData()
	{
		_completedTutorialIds = new List<uint>();
		_completedStoryIds = new List<uint>();
	}

	/// <summary>
	/// The read order must match SaveData: the completed tutorial ids, then the completed story
	/// ids, each list led by its count.
	/// </summary>
	public B1TutorialData(BinaryReader reader)
	{
		_completedTutorialIds = new List<uint>();
		int tutorialCount = reader.ReadInt32();
		for (int i = 0; i < tutorialCount; ++i)
		{
			_completedTutorialIds.Add(reader.ReadUInt32());
		}

		_completedStoryIds = new List<uint>();
		int storyCount = reader.ReadInt32();
		for (int i = 0; i < storyCount; ++i)
		{
			_completedStoryIds.Add(reader.ReadUInt32());
		}
	}

	public void SaveData(BinaryWriter writer)
	{
		writer.Write(_completedTutorialIds.Count);
		for (int i = 0; i < _completedTutorialIds.Count; ++i)
		{
			writer.Write(_completedTutorialIds[i]);
		}

		writer.Write(_completedStoryIds.Count);
		for (int i = 0; i < _completedStoryIds.Count; ++i)
		{
			writer.Write(_completedStoryIds[i]);
		}
	}

	public void TutorialComplete(uint tutorialTableId)
	{
		if (!_completedTutorialIds.Contains(tutorialTableId))
		{
			_completedTutorialIds.Add(tutorialTableId);
		}
	}

	public bool GetTutorialCompleted(uint tutorialTableId)
	{
		return _completedTutorialIds.Contains(tutorialTableId);
	}

	/// <summary>
	/// The tutorials the game walks and completes: the prologue (1, from B1Login) and the lobby's
	/// 2 to 7 and 9 (B1LobbyHome.RecursiveProcessTutorial). TutorialTable also holds 10, whose
	/// steps tutorial 9 ends with; nothing starts or completes 10 on its own.
	/// </summary>
	private static readonly uint[] WalkedTutorialIds = { 1, 2, 3, 4, 5, 6, 7, 9 };

	/// <summary>
	/// True when every tutorial the game walks is completed.
	/// </summary>
	public bool GetAllTutorialCompleted()
	{
		foreach (uint tutorialTableId in WalkedTutorialIds)
		{
			if (!GetTutorialCompleted(tutorialTableId))
			{
				return false;
			}
		}

		return true;
	}

	public void StoryComplete(uint storyTableId)
	{
		if (!_completedStoryIds.Contains(storyTableId))
		{
			_completedStoryIds.Add(storyTableId);
		}
	}

	public bool GetStoryCompleted(uint storyTableId)
	{
		return _completedStoryIds.Contains(storyTableId);
	}

	/// <summary>
	/// True when every story listed in StoryTable is completed.
	/// </summary>
	public bool GetAllStoryCompleted()
	{
		return FindFirstUncompletedStoryNode() == null;
	}

	/// <summary>
	/// The first story in table order that is not completed yet, or 0 when all are done.
	/// </summary>
	public uint GetNextStoryId()
	{
		B1DataNode storyNode = FindFirstUncompletedStoryNode();
		if (storyNode == null)
		{
			return 0;
		}

		return B1DataNodeHelper.GetUIntAttribute(storyNode, "ID");
	}

	/// <summary>
	/// True when the next story exists and its condition is met, so the lobby should play it now.
	/// </summary>
	public bool NextStoryCondition()
	{
		B1DataNode storyNode = FindFirstUncompletedStoryNode();
		if (storyNode == null)
		{
			return false;
		}

		uint requireTutorialId = B1DataNodeHelper.GetUIntAttribute(storyNode, "RequireTutorialID");
		if (requireTutorialId != 0 && !GetTutorialCompleted(requireTutorialId))
		{
			return false;
		}

		int requireStageIndex = B1DataNodeHelper.GetIntAttribute(storyNode, "RequireStageIndex");
		if (requireStageIndex >= 0)
		{
			int requireAreaIndex = System.Math.Max(0, B1DataNodeHelper.GetIntAttribute(storyNode, "RequireAreaIndex"));
			int requireDifficultyIndex = System.Math.Max(0, B1DataNodeHelper.GetIntAttribute(storyNode, "RequireDifficultyIndex"));
			B1AdventureModeData adventureMode = MonoSingleton<B1GameClient>.Instance.AdventureMode;
			if (adventureMode == null || !adventureMode.GetStageClear(requireAreaIndex, requireDifficultyIndex, requireStageIndex))
			{
				return false;
			}
		}

		return true;
	}

	private B1DataNode FindFirstUncompletedStoryNode()
	{
		B1DataNode storyTable = B1DataNodeHelper.GetStoryTableNode();
		if (storyTable == null)
		{
			return null;
		}

		for (int i = 0; i < storyTable.GetChildNodeCount(); ++i)
		{
			B1DataNode storyNode = storyTable.GetNode(i);
			uint storyTableId = B1DataNodeHelper.GetUIntAttribute(storyNode, "ID");
			if (storyTableId != 0 && !GetStoryCompleted(storyTableId))
			{
				return storyNode;
			}
		}

		return null;
	}
}
