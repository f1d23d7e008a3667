using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the parsed trees in Root, keyed by file name, and the per-file column names and types in
/// NodeTypeMgr; Reload replaces both together, so the trees and the column registrations come from
/// the same load.
/// </summary>
public class B1DataContainer
{
	/// <summary>
	/// Datacontainer의 인스턴스 생성
	/// </summary>
	public static B1DataContainer Instance
	{
		// Builds the container on first access. Because the private constructor calls Reload, that
		// first access also reads and parses the tables listed in Reload. Later accesses return
		// the same object from gDataContainer.
		get
		{
			if (gDataContainer == null)
			{
				gDataContainer = new B1DataContainer();
			}
			return gDataContainer;
		}
	}
	
	/// <summary>
	/// Chooses the text source in FileStringList: false reads each table through the asset bundle
	/// manager, true reads it with Resources.Load under the DataContainer folder. The flag is read
	/// as each file loads, so it must be set before the first Instance access, and changing it
	/// later only affects later Reload calls.
	/// </summary>
	public static bool IsValidate;
	
	/// <summary>
	/// Returns the manager that is current when called. Reload calls Clear on that manager and
	/// assigns a new one, so a reference kept across a Reload points at the cleared object, not at
	/// the one the new trees were built with.
	/// </summary>
	public B1DataNodeTypeManager _NodeTypeMgr
	{
		get { return NodeTypeMgr; }
	}
	
	public string ID = string.Empty;
	
	B1DataNodeTypeManager NodeTypeMgr;
	/// <summary>
	/// Each Make method passes its file name both as this key and as the root node's name, for
	/// example ItemTable.
	/// </summary>
	Dictionary<string, B1DataNode> Root;
	
	/// <summary>
	/// Private, so instances come only from Instance. gDataContainer is assigned only after this
	/// constructor, and so the whole first load, has returned.
	/// </summary>
	B1DataContainer()
	{
		Reload();
	}
	
	#region NodeType
	/// <summary>
	/// Registers one attribute name and one type per column for FileName, pairing the i-th
	/// comma-separated name with the i-th type. Empty input or a count mismatch registers nothing.
	/// For example, names "ID,Name,Grade" with types "int,string" split into 3 and 2 entries, and
	/// the method returns. Names and types cannot contain commas, because Split does no quoting.
	/// </summary>
	public void FillNodeType(string FileName, string NodeNames, string NodeTypes)
	{
		if (string.IsNullOrEmpty(FileName) ||
		    string.IsNullOrEmpty(NodeNames) ||
		    string.IsNullOrEmpty(NodeTypes))
		{
			return;
		}
		
		string[] lst_names = NodeNames.Split(',');
		string[] lst_types = NodeTypes.Split(',');
		
		if (lst_names.Length != lst_types.Length)
		{
			return;
		}
		
		// The index i is the column position that Make methods later pass to AttributeName, so the
		// header order must match the order of the data columns.
		for (int i=0;i < lst_names.Length; ++i)
		{
			NodeTypeMgr.AddAttribute(FileName, lst_names[i], lst_types[i]);
		}
	}
	#endregion
	
	/// <summary>
	/// Root(FileName) 추가
	/// </summary>
	/// <param name="FileName">파일 명</param>
	/// <param name="NodeName">Node 명</param>
	/// <returns>Root 노드 반환</returns>
	public B1DataNode AddRoot(string FileName, string NodeName)
	{
		// If FileName is already present, returns the stored root and keeps its first node name.
		// Otherwise creates a node with no parent, named NodeName. Calling this twice for one
		// table appends to the same tree instead of starting a new one.
		if (Root.ContainsKey(FileName) == false)
		{
			Root.Add(FileName, new B1DataNode(NodeName, null));
		}
		return Root[FileName];
	}
	
	/// <summary>
	/// Root(FileName) 삭제
	/// </summary>
	/// <param name="FileName">FileName</param>
	void RemoveRoot(string FileName)
	{
		// Dictionary.Remove returns false for a missing key instead of throwing, and that result
		// is ignored here.
		Root.Remove(FileName);
	}
	
	/// <summary>
	/// 파일명으로 Root 반환
	/// </summary>
	public B1DataNode GetRootNode(string FileName)
	{
		// For an unknown file name, returns a new empty node that is not stored in Root. Callers
		// get a non-null result, but anything added to that node is not kept. The Make methods
		// call this only after AddRoot, so inside them it returns the stored root.
		if (Root.ContainsKey(FileName) == false)
		{
			return new B1DataNode();
		}
		return Root[FileName];
	}
	
	/// <summary>
	/// DataContainer 재로드
	/// </summary>
	public void Reload()
	{
		// Clears the old manager before replacing it, then drops all existing trees by assigning a
		// new dictionary.
		if (NodeTypeMgr != null)
		{
			NodeTypeMgr.Clear();
		}
		NodeTypeMgr = new B1DataNodeTypeManager();
		Root = null;
		Root = new Dictionary<string, B1DataNode>();

		// Tables are built in this order, and each one reads only its own file. If a file is
		// missing or has fewer than three lines, its table is skipped and no root is added, so
		// GetRootNode then returns an unstored empty node for it. An exception thrown while
		// parsing one table stops the tables after it.
		MakePlayerInfoTable();
		MakeAdventureModeRankRewardTable();
		MakeAdventureModeTable();
		MakeAdventureModeRankTypeTable();
		MakeAdventureModePlayCountResetTable();
		MakeNpcTable();
		MakeCharacterTable();
		MakeCharacterStatusTable();
		MakeCharacterSkillTable();
		MakeCharacterEvolveTable();
		MakeItemTable();
		MakeItemOptionTable();
		MakeSetOptionTable();
		MakeItemEnchantTable();
		MakeItemEvolveTable();
		MakeItemComposeTable();
		MakeItemExtractTable();
		MakeItemEnchantExpTable();
		MakeSpecialOptionTable();
		MakeGachaTable();
		MakeShopTable();
		MakePlayerLevelTable();
		MakeQuestTable();
		MakeQuestTargetIDTable();
		MakeTutorialTable();
		MakeItemInvenExtendTable();
		MakeStoryTable();
		MakeVisualStoryTable();
		MakePackageTable();
		MakeConquestModeTable();
		MakeDailyModeTable();
		MakeInfinityModeTable();
		MakeInfinityModeRewardBoxTable();
		MakeCouponTable();
		MakeAttendanceTable();
		
	}

	string[] FileStringList(string FileName)
	{
		TextAsset text_;
		
		// With IsValidate false, the asset bundle manager supplies the object, and a null result
		// returns null at once. The as cast yields null for an object that is not a TextAsset,
		// which falls through to the null return at the end.
		if (IsValidate == false)
		{
			var textObj = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_DATACONTAINER, FileName, typeof(TextAsset));
			
			if (textObj != null)
			{
				text_ = textObj as TextAsset;
			}
			else
			{
				return null;
			}
		}
		else
		{
			// Resources.Load returns null for a missing path, and the as cast returns null for any
			// other asset type; both end at the final null return.
			text_ = Resources.Load("DataContainer/" + FileName) as TextAsset;
		}
		
		if (text_ != null)
		{
			string data_ = text_.text;
			// The split is on '\n' alone, so a file that ends with a line break gives a final
			// element that is an empty string. The Make methods see that element as a row with one
			// empty cell.
			string[] lines_ = data_.Split('\n');
			
			// Three lines are the minimum header set. For example, a file holding only a title
			// line, "ID,Name" and "int,string" passes with no data rows, so its table gets a root
			// with no children.
			if (lines_.Length < 3)
			{
				return null;
			}
			
			// Every line except the last loses a trailing '\r', the one left by
			// CRLF line endings after splitting on '\n'. For example "10,Sword,3\r" becomes
			// "10,Sword,3". The last line is kept whole because it has no line break after it.
			for (int i=0;i < (lines_.Length - 1); ++i)
			{
				lines_[i] = lines_[i].TrimEnd('\r');
			}
			
			// Registration happens before the lines are returned, so AttributeName can resolve
			// this file's column names while the caller parses its rows.
			FillNodeType(FileName, lines_[1], lines_[2]);
			
			return lines_;
		}

		return null;
	}

	#region Table making methods
	/// <summary>
	/// StartPlayerInfoTable 만들기
	/// </summary>
	private void MakeStartPlayerInfoTable()
	{
		// Reads the same PlayerInfoTable file as MakePlayerInfoTable and builds the same flat
		// shape onto the same root.
		string FileName = "PlayerInfoTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		// 테이블 명에서. 
		B1DataNode _root = AddRoot(FileName, FileName);
		for (int i = 3; i < txtdata.Length; ++i) // 데이터 컨테이너 노드는 0~2번 인덱스에.
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			// (0, 1) 노드 <Root>
			for (int j = 0; j < tmp_.Length; ++j)
			{
				// Cells go straight onto the root node, not onto a child. A file with two data
				// rows therefore adds both rows' attributes to the one root, with repeated column
				// indices, and how repeats are kept is up to B1DataNode.AddAttribute.
				_root.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}
	
	/// <summary>
	/// PlayerInfomationTable 만들기
	/// </summary>
	private void MakePlayerInfoTable()
	{
		string FileName = "PlayerInfoTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		// 테이블 명에서. 
		B1DataNode _root = AddRoot(FileName, FileName);
		for (int i = 3; i < txtdata.Length; ++i) // 데이터 컨테이너 노드는 0~2번 인덱스에.
		{
			string[] tmp_ = txtdata[i].Split(',');

			// (0, 1) 노드 <Root>
			for (int j = 0; j < tmp_.Length; ++j)
			{
				// As in MakeStartPlayerInfoTable, each row's cells land on the root itself, keyed
				// by column index, so this table is meant to hold one data row.
				_root.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}
	
	/// <summary>
	/// AdventureModeRankRewardTable 만들기
	/// </summary>
	public void MakeAdventureModeRankRewardTable()
	{
		string FileName = "AdventureModeRankRewardTable";
		string[] txtdata = FileStringList(FileName);

		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');
			// Skips rows with at most one cell, such as the empty last row of a file that ends
			// with a line break, and rows whose first cell is empty.
			if (tmp_.Length <= 1)
			{
				continue;
			}
			if (string.IsNullOrEmpty(tmp_[0]))
			{
				continue;
			}

			// Each accepted row becomes its own RankRewardNode under the root, holding all of its
			// cells including empty ones; rows are not grouped.
			child = GetRootNode(FileName).AddNode("RankRewardNode");

			for (int j = 0; j < tmp_.Length; ++j)
			{
				child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}
	
	/// <summary>
	/// AdventureModeTable 만들기
	/// </summary>
	void MakeAdventureModeTable()
	{
		// Builds three levels: Area nodes under the root, StageDifficulty nodes under the latest
		// Area, and Stage nodes under the latest StageDifficulty. For example, the rows
		// "1,10,3,1,101,50" and ",,,,102,60" give one Area holding one StageDifficulty with two
		// Stage nodes, because the second row leaves columns 0 to 3 empty.
		string FileName = "AdventureModeTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child_stage = null;
		B1DataNode child_diff = null;
		B1DataNode child_area = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// The area starts at the root, so a difficulty row that comes before any complete Area row
		// attaches directly to the root.
		child_area = _root;
		for (int i = 3; i < txtdata.Length; ++i) // 데이터 컨테이너 노드는 0~2번 인덱스에.
		{
			string[] tmp_ = txtdata[i].Split(',');

			if (tmp_.Length > 2)
			{
				// All three area columns must be filled to open a new Area. A row with only some
				// of them filled keeps the previous Area, and its partial values are not stored.
				if (string.IsNullOrEmpty(tmp_[0]) == false &&
					string.IsNullOrEmpty(tmp_[1]) == false &&
					string.IsNullOrEmpty(tmp_[2]) == false)
				{
					// Area
					child_area = GetRootNode(FileName).AddNode("AreaNode");
					child_area.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child_area.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
					child_area.AddAttribute(NodeTypeMgr.AttributeName(FileName, 2), tmp_[2], 2);
				}
			}
			
			if (tmp_.Length > 3)
			{
				if (string.IsNullOrEmpty(tmp_[3]) == false)
				{
					// StageDifficulty
					child_diff = child_area.AddNode("StageDifficultyNode");
					child_diff.AddAttribute(NodeTypeMgr.AttributeName(FileName, 3), tmp_[3], 3);
				}
			}

			// child_diff starts as null and is set only by a filled column 3, so the first row
			// that reaches this branch must itself have opened a difficulty node.
			if (tmp_.Length > 4)
			{
				// Stage
				child_stage = child_diff.AddNode("StageNode");
				// Stage attributes keep their file column index, starting at 4, so AttributeName
				// resolves them against the same header as the file.
				for (int j = 4; j < tmp_.Length; ++j)
				{
					child_stage.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// ConquestModeTable 만들기
	/// </summary>
	void MakeConquestModeTable()
	{
		string FileName = "ConquestModeTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child_stage = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			// Any row with at least two cells becomes a StageNode under the root with all of its
			// cells. The one-cell blank row from a trailing line break is skipped.
			if (tmp_.Length >= 2)
			{
				// Stage
				child_stage = GetRootNode(FileName).AddNode("StageNode");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child_stage.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// DailyModeTable 만들기
	/// </summary>
	void MakeDailyModeTable()
	{
		// Builds a DayNode from column 0 and, under the latest day, one DifficultyIndex node per
		// row from column 1 onward.
		string FileName = "DailyModeTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child_DailyModeDifficulty = null;
		B1DataNode child_DailyModeDay = null;

		B1DataNode _root = AddRoot(FileName, FileName);
		// Until the first row with a filled column 0 appears, DifficultyIndex nodes attach
		// directly to the root.
		child_DailyModeDay = _root;
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');

			if (tmp_.Length > 1)
			{
				if (string.IsNullOrEmpty(tmp_[0]) == false)
				{
					// Day
					child_DailyModeDay = GetRootNode(FileName).AddNode("DayNode");
					child_DailyModeDay.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			// This runs for every row with more than one cell, including the row that just opened
			// a DayNode, so a day row also supplies that day's first difficulty.
			if (tmp_.Length > 1)
			{
				// Difficulty
				child_DailyModeDifficulty = child_DailyModeDay.AddNode("DifficultyIndex");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child_DailyModeDifficulty.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// InfinityModeTable 만들기
	/// </summary>
	void MakeInfinityModeTable()
	{
		string FileName = "InfinityModeTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child_stage = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			// Flat like the conquest table: each row with at least two cells becomes one StageNode
			// under the root.
			if (tmp_.Length >= 2)
			{
				// Stage
				child_stage = GetRootNode(FileName).AddNode("StageNode");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child_stage.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// InfinityModeRewardBoxTable 만들기
	/// </summary>
	void MakeInfinityModeRewardBoxTable()
	{
		string FileName = "InfinityModeRewardBoxTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);
		// The box starts at the root, so type rows that come before the first box row attach to
		// the root.
		B1DataNode _rewardBox = _root;
		
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					// RewardBox
					_rewardBox = GetRootNode(FileName).AddNode("RewardBoxNode");
					// Columns 0 to 21 are read by direct index, so a row with a filled column 0
					// needs at least 22 cells. The box node takes exactly these 22 cells, and the
					// columns after them go to the type node.
					for (int j = 0; j < 22; ++j)
					{
						_rewardBox.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}

			
			// Runs for any row with more than one cell, including a box row, whose columns 22
			// onward become its first RewardBoxTypeNode. A row with 22 or fewer cells yields a
			// type node with no attributes.
			if (tmp_.Length > 1)
			{
				// RewardBoxType
				B1DataNode _rewardBoxType = _rewardBox.AddNode("RewardBoxTypeNode");
				for (int j = 22; j < tmp_.Length; ++j)
				{
					_rewardBoxType.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// NpcTable 만들기
	/// </summary>
	void MakeNpcTable()
	{
		// Builds Npc nodes from columns 0 and 1 and, under the latest Npc, LevelNode children from
		// column 2 onward. Empty cells are not stored.
		string FileName = "NpcTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');

			if (tmp_.Length > 1)
			{
				// Both column 0 and column 1 must be filled to open a new Npc. A row with either
				// one empty continues under the previous Npc.
				if (!string.IsNullOrEmpty(tmp_[0]) &&
					!string.IsNullOrEmpty(tmp_[1]))
				{
					child2 = GetRootNode(FileName).AddNode("Npc");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
				}
			}
			
			if (tmp_.Length > 2)
			{
				if (!string.IsNullOrEmpty(tmp_[2]))
				{
					// A new LevelNode starts only when column 2 is filled. Otherwise the filled
					// cells of this row are added to the previous LevelNode.
					child = child2.AddNode("LevelNode");
				}
			}

			// child starts as null, so the first row that has any filled cell from column 2 on
			// must also have a filled column 2.
			for (int j = 2; j < tmp_.Length; ++j)
			{
				if (!string.IsNullOrEmpty(tmp_[j]))
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// ObstacleTable 만들기
	/// </summary>
	void MakeObstacleTable()
	{
		// Uses the same row grouping as MakeNpcTable, with Obstacle parents and LevelNode
		// children.
		string FileName = "ObstacleTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;
		
		// data
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]))
				{
					child2 = GetRootNode(FileName).AddNode("Obstacle");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
				}
			}
			
			if (tmp_.Length > 2)
			{
				if (!string.IsNullOrEmpty(tmp_[2]))
				{
					child = child2.AddNode("LevelNode");
				}
			}
			
			for (int j = 2; j < tmp_.Length; ++j)
			{
				if (!string.IsNullOrEmpty(tmp_[j]))
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// NpcGroupTable 만들기
	/// </summary>
	void MakeNpcGroup()
	{
		// Uses the same row grouping as MakeNpcTable: Group parents from columns 0 and 1, and
		// Member children holding the filled cells from column 2 on.
		string FileName = "NpcGroup";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;
		// 데이터 컨테이너 노드는 0~2번 인덱스에.

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Group
			string[] tmp_ = txtdata[i].Split(',');

			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
					!string.IsNullOrEmpty(tmp_[1]))
				{ // Group, GroupMember
					child2 = GetRootNode(FileName).AddNode("Group");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
				}
			}
			
			if (tmp_.Length > 2)
			{
				if (!string.IsNullOrEmpty(tmp_[2]))
				{
					// GroupMember
					child = child2.AddNode("Member");
				}
			}
			
			// Until a row fills column 2, child is null. Rows without a filled column 2 add their
			// cells to the latest Member.
			for (int j = 2; j < tmp_.Length; ++j)
			{
				if (!string.IsNullOrEmpty(tmp_[j]))
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// ObstacleGroupTable 만들기
	/// </summary>
	void MakeObstacleGroup()
	{
		// Uses the same grouping as MakeNpcGroup for the ObstacleGroup file.
		string FileName = "ObstacleGroup";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Group
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]))
				{ // Group, GroupMember
					child2 = GetRootNode(FileName).AddNode("Group");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
				}
			}
			
			if (tmp_.Length > 2)
			{
				if (!string.IsNullOrEmpty(tmp_[2]))
				{
					// GroupMember
					child = child2.AddNode("Member");
				}
			}
			
			for (int j = 2; j < tmp_.Length; ++j)
			{
				if (!string.IsNullOrEmpty(tmp_[j]))
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// CharacterTable 만들기
	/// </summary>
	void MakeCharacterTable()
	{
		string FileName = "CharacterTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);

		// data
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			// Character
			string[] tmp_ = txtdata[i].Split(',');
			
			// Rows with fewer than 16 cells, such as a trailing blank row, are skipped. Longer
			// rows keep all of their cells in one Character node.
			if (tmp_.Length < 16)
			{
				continue;
			}

			B1DataNode child = GetRootNode(FileName).AddNode("Character");
			for (int j = 0; j < tmp_.Length; ++j)
			{
				child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}
	
	/// <summary>
	/// CharacterStatusTable 만들기
	/// </summary>
	void MakeCharacterStatusTable()
	{
		string FileName = "CharacterStatusTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// child2 starts at the root, so level rows before the first filled column 0 attach there.
		// After that, each row with more than one cell adds a CharLevelNode with columns 1 onward
		// under the latest CharNode.
		child2 = _root;
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// CharNode
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{ // CharNode
					child2 = GetRootNode(FileName).AddNode("CharNode");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			
			if (tmp_.Length > 1)
			{
				// CharLevelNode
				child = child2.AddNode("CharLevelNode");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// CharacterSkillTable 만들기
	/// </summary>
	void MakeCharacterSkillTable()
	{
		string FileName = "CharacterSkillTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// skill
			string[] tmp_ = txtdata[i].Split(',');
			
			// Opening a Skill needs at least five cells and filled columns 0 and 1. The Skill node
			// stores columns 0 to 4, even where columns 2 to 4 are empty.
			if (tmp_.Length > 4)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]))
				{ // skill
					child2 = GetRootNode(FileName).AddNode("Skill");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 2), tmp_[2], 2);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 3), tmp_[3], 3);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 4), tmp_[4], 4);
				}
			}
			
			// SkillLevel nodes take columns 5 onward and attach to the latest Skill, or to the
			// root before the first one.
			if (tmp_.Length > 5)
			{
				// skill level
				child = child2.AddNode("SkillLevel");
				for (int j = 5; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// CharacterEvolveTable 만들기
	/// </summary>
	void MakeCharacterEvolveTable()
	{
		string FileName = "CharacterEvolveTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// evolve
			string[] tmp_ = txtdata[i].Split(',');
			
			// Flat: each row with at least two cells becomes an EvolveNode holding all of its
			// cells.
			if (tmp_.Length >= 2)
			{
				B1DataNode child = GetRootNode(FileName).AddNode("EvolveNode");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// ItemTable 만들기
	/// </summary>
	void MakeItemTable()
	{
		string FileName = "ItemTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			string[] tmp_ = txtdata[i].Split(',');

			uint inv_icon_id = 0 ;
			
			// The last cell is parsed as uint before the length check, so on every data row, short
			// ones included, that cell must be empty or a valid unsigned integer. Otherwise
			// uint.Parse throws FormatException or OverflowException, and the exception leaves
			// Reload.
			if (string.IsNullOrEmpty(tmp_[tmp_.Length - 1]) == false)
			{
				inv_icon_id = uint.Parse(tmp_[tmp_.Length - 1]);
			}
			
			// Rows with fewer than 14 cells are skipped after that parse.
			if (tmp_.Length < 14)
			{
				continue;
			}
			
			B1DataNode child = GetRootNode(FileName).AddNode("Item");
			for (int j = 0; j < tmp_.Length; ++j)
			{
				child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}
	
	/// <summary>
	/// ItemOptionTable 만들기
	/// </summary>
	void MakeItemOptionTable()
	{
		string FileName = "ItemOptionTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// Builds an Option node from column 0 and, under the latest Option (or the root before
		// any), one ItemGrade node per row from column 1 onward.
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Option
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					child2 = GetRootNode(FileName).AddNode("Option");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			if (tmp_.Length > 1)
			{
				// ItemGrade
				child = child2.AddNode("ItemGrade");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// SetOptionTable 만들기
	/// </summary>
	void MakeSetOptionTable()
	{
		string FileName = "SetOptionTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// SetOption
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 0)
			{
				// A row becomes a SetOption node only when column 0 is filled, and the node keeps
				// all of the row's cells.
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					B1DataNode child = GetRootNode(FileName).AddNode("SetOption");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// ItemEnchantTable 만들기
	/// </summary>
	void MakeItemEnchantTable()
	{
		string FileName = "ItemEnchantTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 1)
			{
				// Opening an EnchantNode needs both columns 0 and 1 filled, but the node stores
				// only column 0. Column 1 is stored in the EnchantIndexNode added for the same
				// row.
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]))
				{
					// Enchant
					child2 = GetRootNode(FileName).AddNode("EnchantNode");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			
			// Needs more than two cells. The index node takes columns 1 onward and goes under the
			// latest EnchantNode, or under the root before any.
			if (tmp_.Length > 2)
			{
				// EnchantIndex
				child = child2.AddNode("EnchantIndexNode");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// ItemEnchantRatioTable 만들기
	/// </summary>
	void MakeItemEnchantRatioTable()
	{
		string FileName = "ItemEnchantRatioTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// Enchant nodes come from a filled column 0, and ResourceItemGrade nodes take columns 1
		// onward under the latest Enchant, starting from the root.
		child2 = _root;
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					// Enchant
					child2 = GetRootNode(FileName).AddNode("Enchant");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			
			if (tmp_.Length > 1)
			{
				// ResourceItemGrade
				child = child2.AddNode("ResourceItemGrade");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// ItemEnchantExpTable 만들기
	/// </summary>
	void MakeItemEnchantExpTable()
	{
		string FileName = "ItemEnchantExpTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode child2 = null;
		B1DataNode child3 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					// Grade
					child = GetRootNode(FileName).AddNode("Grade");
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}

			// child starts as null and is set only by a filled column 0, so the first data row
			// with more than one cell must fill column 0 to open a Grade.
			if (tmp_.Length > 1)
			{
				// EnchantLevelIndex
				child3 = child.AddNode("EnchantLevelIndex");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child3.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// ItemEvolveTable 만들기
	/// </summary>
	public void MakeItemEvolveTable()
	{
		string FileName = "ItemEvolveTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// evolve
			string[] tmp_ = txtdata[i].Split(',');
			
			// Flat: a row with more than one cell and a filled column 0 becomes one EvolveNode
			// with all of its cells. The item compose and extract tables below follow the same
			// rule.
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					// EvolveNode
					B1DataNode child = GetRootNode(FileName).AddNode("EvolveNode");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// ItemComposeTable 만들기
	/// </summary>
	public void MakeItemComposeTable()
	{
		string FileName = "ItemComposeTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					// ComposeNode
					B1DataNode child = GetRootNode(FileName).AddNode("ComposeNode");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}
	
	// ItemExtractTable 만들기
	public void MakeItemExtractTable()
	{
		string FileName = "ItemExtractTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					// ExtractNode
					B1DataNode child = GetRootNode(FileName).AddNode("ExtractNode");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// DropTable 만들기
	/// </summary>
	void MakeDropTable()
	{
		string FileName = "DropTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			// Stores only columns 0 to 3, and only when all four are filled. Any later columns of
			// the row are not read.
			if (tmp_.Length > 3)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]) &&
				    !string.IsNullOrEmpty(tmp_[2]) &&
				    !string.IsNullOrEmpty(tmp_[3]))
				{
					child2 = GetRootNode(FileName).AddNode("Drop");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 2), tmp_[2], 2);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 3), tmp_[3], 3);
				}
			}
		}
	}

	/// <summary>
	/// SpecialOptionTable 만들기
	/// </summary>
	void MakeSpecialOptionTable()
	{
		string FileName = "SpecialOptionTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);

		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Option
			string[] tmp_ = txtdata[i].Split(',');
			// Flat: a row needs more than one cell and a filled column 0 to become an Option node
			// with all of its cells. The gacha table uses the same rule.
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					B1DataNode child = GetRootNode(FileName).AddNode("Option");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}

	/// <summary>
	/// GachaTable 만들기
	/// </summary>
	void MakeGachaTable()
	{
		string FileName = "GachaTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);

		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					B1DataNode child = GetRootNode(FileName).AddNode("Gacha");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// ShopTable 만들기
	/// </summary>
	void MakeShopTable()
	{
		string FileName = "ShopTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			// Columns 0 to 2 are read without a length check, so every data row needs at least
			// three cells, including any trailing blank row.
			if (!string.IsNullOrEmpty(tmp_[0]) &&
			    !string.IsNullOrEmpty(tmp_[1]) &&
			    !string.IsNullOrEmpty(tmp_[2]))
			{
				B1DataNode child = GetRootNode(FileName).AddNode("Shop");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// ConsumeItemTable 만들기
	/// </summary>
	void MakeConsumeItemTable()
	{
		string FileName = "ConsumeItemTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);

		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					B1DataNode child = GetRootNode(FileName).AddNode("Item");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						// Empty cells are left out, so a node's attribute indices can have gaps,
						// for example 0, 1 and 4.
						if (!string.IsNullOrEmpty(tmp_[j]))
						{
							child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// AITable 만들기
	/// </summary>
	void MakeAITable()
	{
		string FileName = "AITable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// AI nodes take columns 0 and 1 when both are filled. Each row with more than two cells
		// adds a Pattern node with columns 2 onward under the latest AI, or under the root before
		// any.
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 1)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]))
				{
					// AI
					child2 = GetRootNode(FileName).AddNode("AI");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
				}
			}
			
			if (tmp_.Length > 2)
			{
				// Pattern
				child = child2.AddNode("Pattern");
				for (int j = 2; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// PlayerLevelTable 만들기
	/// </summary>
	void MakePlayerLevelTable()
	{
		string FileName = "PlayerLevelTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode _root = AddRoot(FileName, FileName);

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			
			// Needs at least four cells with columns 0 to 2 filled. Column 3 may be empty and is
			// still stored, and columns after 3 are not stored.
			if (tmp_.Length > 3)
			{
				if (!string.IsNullOrEmpty(tmp_[0]) &&
					!string.IsNullOrEmpty(tmp_[1]) &&
					!string.IsNullOrEmpty(tmp_[2]))
				{
					child = GetRootNode(FileName).AddNode("LevelNode");
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, 2), tmp_[2], 2);
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, 3), tmp_[3], 3);
				}
			}
		}
	}
	
	/// <summary>
	/// QuestTable 만들기
	/// </summary>
	void MakeQuestTable()
	{
		string FileName = "QuestTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child2 = null;
		B1DataNode _root = AddRoot(FileName, FileName);
		// A Quest node opens on a filled column 0. Each row with more than one cell adds a
		// QuestGroup with columns 1 onward under the latest Quest, or under the root before any.
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Quest
			string[] tmp_ = txtdata[i].Split(',');
			
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					child2 = GetRootNode(FileName).AddNode("Quest");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			
			if (tmp_.Length > 1)
			{
				// Group
				B1DataNode child = child2.AddNode("QuestGroup");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// QuestTargetIDTable 만들기
	/// </summary>
	void MakeQuestTargetIDTable()
	{
		string FileName = "QuestTargetIDTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Quest
			string[] tmp_ = txtdata[i].Split(',');
			
			// Every row after the headers becomes a QuestTarget node, blank rows included. A blank
			// row gives a node with one empty attribute at column 0.
			B1DataNode child = GetRootNode(FileName).AddNode("QuestTarget");
			for (int j = 0; j < tmp_.Length; ++j)
			{
				child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}

	/// <summary>
	/// AdventureModeRankTypeTable 만들기
	/// </summary>
	void MakeAdventureModeRankTypeTable()
	{
		string FileName = "AdventureModeRankTypeTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i) 
		{
			// Rank
			string[] tmp_ = txtdata[i].Split(',');
			
			// As in the quest target table, rows are not filtered, so a trailing blank row also
			// becomes a RankType node with one empty attribute.
			B1DataNode child = GetRootNode(FileName).AddNode("RankType");
			for (int j = 0; j < tmp_.Length; ++j)
			{
				child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
			}
		}
	}

	/// <summary>
	/// AdventureModePlayCountResetTable 만들기
	/// </summary>
	void MakeAdventureModePlayCountResetTable()
	{
		string FileName = "AdventureModePlayCountResetTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Count
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 1)
			{
				// A row becomes a PlayCountNode only when columns 0 and 1 are both filled, and the
				// node holds all of the row's cells.
				if (!string.IsNullOrEmpty(tmp_[0]) &&
				    !string.IsNullOrEmpty(tmp_[1]))
				{
					// PlayCount
					B1DataNode child = GetRootNode(FileName).AddNode("PlayCountNode");
					for (int j = 0; j < tmp_.Length; ++j)
					{
						child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
					}
				}
			}
		}
	}

	/// <summary>
	/// TutorialTable 만들기
	/// </summary>
	void MakeTutorialTable()
	{
		string FileName = "TutorialTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// A Tutorial node opens on a filled column 0. Each row with more than one cell adds a Step
		// with columns 1 onward under the latest Tutorial, or under the root before any.
		child2 = _root;

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Tutorial
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					child2 = GetRootNode(FileName).AddNode("Tutorial");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			if (tmp_.Length > 1)
			{
				// Step
				child = child2.AddNode("Step");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// ItemInvenExtendTable 만들기
	/// </summary>
	void MakeItemInvenExtendTable()
	{
		string FileName = "ItemInvenExtendTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode _root = AddRoot(FileName, FileName);
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			// Columns 0 to 2 are read by direct index here too, so each data row needs at least
			// three cells.
			if (!string.IsNullOrEmpty(tmp_[0]) &&
			    !string.IsNullOrEmpty(tmp_[1]) &&
			    !string.IsNullOrEmpty(tmp_[2]))
			{
				// ItemInvenExtend
				B1DataNode child = GetRootNode(FileName).AddNode("ItemInvenExtend");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// StoryTable 만들기
	/// </summary>
	void MakeStoryTable()
	{
		string FileName = "StoryTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode child2 = null;
		
		B1DataNode _root = AddRoot(FileName, FileName);
		child2 = _root;
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Story
			string[] tmp_ = txtdata[i].Split(',');
			// A Story node opens when column 4 is filled and stores columns 0 to 4. A row with
			// column 4 empty keeps the previous Story, even if it has values in columns 0 to 3.
			if (tmp_.Length > 4)
			{
				if (!string.IsNullOrEmpty(tmp_[4]))
				{
					child2 = GetRootNode(FileName).AddNode("Story");
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 1), tmp_[1], 1);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 2), tmp_[2], 2);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 3), tmp_[3], 3);
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, 4), tmp_[4], 4);
				}
			}
			
			// Any row with more than one cell adds a Step holding columns 5 onward, so a Story row
			// also carries its first step. A row of two to five cells adds a Step with no
			// attributes.
			if (tmp_.Length > 1)
			{
				// Step
				child = child2.AddNode("Step");
				for (int j = 5; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// VisualStoryTable 만들기
	/// </summary>
	void MakeVisualStoryTable()
	{
		string FileName = "VisualStoryTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode _root = AddRoot(FileName, FileName);
		// child starts at the root, so StepIndex rows before the first filled column 0 attach
		// there. Each row with more than one cell adds a StepIndex with columns 1 onward.
		B1DataNode child = _root;
		
		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Story
			string[] tmp_ = txtdata[i].Split(',');
			if (tmp_.Length > 0)
			{
				if (!string.IsNullOrEmpty(tmp_[0]))
				{
					child = GetRootNode(FileName).AddNode("VisualStory");
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, 0), tmp_[0], 0);
				}
			}
			
			if (tmp_.Length > 1)
			{
				// Step
				B1DataNode child2 = child.AddNode("StepIndex");
				for (int j = 1; j < tmp_.Length; ++j)
				{
					child2.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}
	
	/// <summary>
	/// PackageTable 만들기
	/// </summary>
	void MakePackageTable()
	{
		string FileName = "PackageTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}

		B1DataNode child = null;
		B1DataNode _root = AddRoot(FileName, FileName);

		// data
		for (int i = 3; i < txtdata.Length; ++i)
		{
			// Package
			string[] tmp_ = txtdata[i].Split(',');
			// Flat: a row with at least two cells becomes a PackageNode with all of its cells.
			if (tmp_.Length >= 2)
			{
				// Package
				child = GetRootNode(FileName).AddNode("PackageNode");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// CouponTable 만들기
	/// </summary>
	void MakeCouponTable()
	{
		string FileName = "CouponTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode _root = AddRoot(FileName, FileName);
		
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			// Only column 0 is checked, so a blank row is skipped, while a one-cell row with a
			// value still becomes a CouponNode.
			if (!string.IsNullOrEmpty(tmp_[0]))
			{
				child = GetRootNode(FileName).AddNode("CouponNode");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	/// <summary>
	/// AttendanceTable 만들기
	/// </summary>
	void MakeAttendanceTable()
	{
		string FileName = "AttendanceTable";
		string[] txtdata = FileStringList(FileName);
		
		if (txtdata == null ||
		    txtdata.Length == 0)
		{
			return;
		}
		
		B1DataNode child = null;
		B1DataNode _root = AddRoot(FileName, FileName);
		
		for (int i = 3; i < txtdata.Length; ++i)
		{
			string[] tmp_ = txtdata[i].Split(',');
			// Columns 0 to 2 are read by direct index, so every data row needs at least three
			// cells. A row becomes an AttendanceNode only when all three are filled.
			if (!string.IsNullOrEmpty(tmp_[0]) &&
			    !string.IsNullOrEmpty(tmp_[1]) &&
			    !string.IsNullOrEmpty(tmp_[2]))
			{
				child = GetRootNode(FileName).AddNode("AttendanceNode");
				for (int j = 0; j < tmp_.Length; ++j)
				{
					child.AddAttribute(NodeTypeMgr.AttributeName(FileName, j), tmp_[j], j);
				}
			}
		}
	}

	#endregion
	
	/// <summary>
	/// Backs Instance. It stays null until the first access has finished constructing the container
	/// and loading the tables.
	/// </summary>
	static B1DataContainer gDataContainer = null;
}
