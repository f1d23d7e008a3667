/*
 * Resolves dotted paths into nodes of a tree held by B1DataContainer.Instance and reads their
 * attributes as typed values. A path's first segment names a root, and each later segment names a
 * child, optionally with a bracket filter that ParseQueryString turns into name/value pairs for
 * the node's own lookup. Every typed getter first calls TypeCheck, which climbs to the root and
 * compares the attribute's declared type in _NodeTypeMgr with the requested one. When that check
 * fails, the getter returns a fallback such as -1, 0, false, an empty string or null. The
 * PlayerInfoTable and AdventureModeRankRewardTable accessors are thin wrappers that fetch a table
 * root by name and read one named attribute through these getters.
 */
using System;
using System.Collections.Generic;


public static partial class B1DataNodeHelper
{
	/// <summary>
	/// Follows _ParentNode links upward and returns the first node that has no parent; a node with
	/// no parent returns itself. TypeCheck uses the result's _Name to pick the table whose type
	/// declarations apply.
	/// </summary>
	static public B1DataNode GetRootNode(B1DataNode node)
	{
		B1DataNode pNode = node;

		// The loop ends only on a null parent, so the walk takes as many steps as the node is deep
		// in the tree.
		while (true)
		{
			if (pNode._ParentNode == null)
			{
				break;
			}

			pNode = pNode._ParentNode;
		}

		return pNode;
	}

	/// <summary>
	/// Turns one path segment's bracketed filter into a flat array of alternating names and values.
	/// Traced: for "Item[ Id=3, Lv=2]" the text between the first '[' and the first ']' is " Id=3,
	/// Lv=2". That splits on commas into " Id=3" and " Lv=2". Each piece loses its first character
	/// and is split on '=', giving {"Id","3","Lv","2"}. A segment without '[' returns null, which
	/// callers read as having no filter.
	/// </summary>
	static public string[] ParseQueryString(string QueryStr)
	{
		int Start = QueryStr.IndexOf('[');
		
		if (Start < 0)
		{
			return null;
		}
		int End = QueryStr.IndexOf(']');

		// The length End-1-Start keeps only the characters strictly between the brackets; for '['
		// at 4 and ']' at 16 that is 11 characters starting at 5.
		string Temp = QueryStr.Substring((Start + 1), ((End - 1) - Start));
		string[] Ret = Temp.Split(',');

		if (Ret != null)
		{
			// There are two slots per comma piece: the name at even index i*2 and the value at the
			// odd index i*2+1.
			string[] QueryList = new string[Ret.Length * 2];
			for (int i = 0; i < Ret.Length; i++)
			{
				// The first character of every comma piece is dropped whatever it is, so each
				// piece must carry one leading character before the name.
				string AttributeName = Ret[i].Substring(1, Ret[i].Length - 1);
				string[] QueryValueData = AttributeName.Split('=');
				if (QueryValueData != null)
				{
					// A piece without exactly one '=' leaves both its slots null instead of
					// shrinking the array, so the index pairing stays aligned for the pieces after
					// it.
					if (QueryValueData.Length == 2)
					{
						QueryList[(i * 2) + 0] = QueryValueData[0];
						QueryList[(i * 2) + 1] = QueryValueData[1];
					}
				}
			}

			return QueryList;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Walks a dotted path relative to RootNode, descending one child level per segment. A plain
	/// segment goes to the node's one-argument GetNode. A segment with a bracket filter goes to the
	/// node's GetNode together with the name/value array from ParseQueryString. The walk stops with
	/// null at the first segment that finds nothing, and a null RootNode also gives null.
	/// </summary>
	static public B1DataNode GetNode(B1DataNode RootNode, string str)
	{
		// The split on '.' happens before any bracket parsing, so a filter value containing '.'
		// would be cut across two segments.
		string[] strings = str.Split('.');
		if (RootNode != null)
		{
			B1DataNode pResultNode = RootNode;
			for (int i = 0; i < strings.Length; i++)
			{
				string[] QueryValues = ParseQueryString(strings[i]);
				// ParseQueryString gives null for a plain segment, and any non-null result has at
				// least two slots, so this tests whether a filter was written.
				bool IsQuery = QueryValues == null || QueryValues.Length < 2 ? false : true;

				// Only the text before '[' is the child name; the bracket part has already become
				// QueryValues.
				string inStr = (IsQuery == true) ? strings[i].Substring(0, strings[i].IndexOf('[')) : strings[i];

				pResultNode = (IsQuery == true) ? pResultNode.GetNode(inStr, QueryValues) : pResultNode.GetNode(inStr);

				// Returning at once keeps the next iteration from calling GetNode on a null node.
				if (pResultNode == null)
				{
					return null;
				}
			}

			return pResultNode;
		}

		return null;
	}

	/// <summary>
	/// Resolves an absolute path whose first segment names a root stored in
	/// B1DataContainer.Instance. For "PlayerInfoTable" there is no dot, so Pos is 0 and the root
	/// itself is returned. For "A.B.C", root A is fetched and "B.C" is walked by the two-argument
	/// overload.
	/// </summary>
	static public B1DataNode GetNode(string str)
	{
		string[] strings = str.Split('.');

		B1DataNode RootNode = null;

		// An empty first segment, as in ".B", leaves RootNode null, and the relative walk then
		// returns null.
		if (strings.Length > 0 && string.IsNullOrEmpty(strings[0]) == false)
        	RootNode = B1DataContainer.Instance.GetRootNode(strings[0]);
		// IndexOf gives -1 when there is no dot, so Pos becomes 0. Otherwise Pos is the index just
		// past the first dot, where the relative path begins.
		int Pos = str.IndexOf('.') + 1;
		if (Pos > 0)
			return GetNode(RootNode, str.Substring(Pos, str.Length - Pos));
		else
			return RootNode;
	}

	/// <summary>
	/// Same walk as the single-node version, except that the last segment is resolved with the
	/// node's GetNodes, so all its matches come back as a list. Earlier segments each still pick a
	/// single node, and a miss on any of them returns null. The final return is reached only for a
	/// null RootNode, because the loop always returns during its last iteration.
	/// </summary>
	static public List<B1DataNode> GetNodes(B1DataNode RootNode, string str)
	{
	    string[] strings = str.Split('.');
		if (RootNode != null)
		{
			B1DataNode pResultNode = RootNode;
			for (int i = 0; i < strings.Length; i++)
			{
				string[] QueryValues = ParseQueryString(strings[i]);
				bool IsQuery = QueryValues == null || QueryValues.Length < 2 ? false : true;

				string inStr = (IsQuery == true) ? strings[i].Substring(0, strings[i].IndexOf('[')) : strings[i];

				// For "Group.Row", Group is found as one node on the first pass, and the list for
				// Row is taken from it on the second.
				if(strings.Length-1 ==i)
				{
					return IsQuery == true ? pResultNode.GetNodes(inStr, QueryValues) : pResultNode.GetNodes(inStr);
				}

				// Intermediate segments narrow to one node, so if a middle segment matches several
				// children, only the node GetNode picks is followed.
				pResultNode = (IsQuery == true) ? pResultNode.GetNode(inStr, QueryValues) : pResultNode.GetNode(inStr);

				if (pResultNode == null)
				{
					return null;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Absolute form of GetNodes. Unlike GetNode(string), a path with no dot returns null rather
	/// than the root, because no segment is left to collect a list from.
	/// </summary>
	static public List<B1DataNode> GetNodes(string str)
	{
		string[] strings = str.Split('.');

		B1DataNode RootNode = null;

		if (strings.Length > 0 && string.IsNullOrEmpty(strings[0]) == false)
	        RootNode = B1DataContainer.Instance.GetRootNode(strings[0]);
		int Pos = str.IndexOf('.') + 1;
		if (Pos > 0)
			return GetNodes(RootNode, str.Substring(Pos, str.Length - Pos));
		else
			return null;
	}

	/// <summary>
	/// Confirms that node has the attribute and that the attribute's declared type equals Type. The
	/// declared type comes from B1DataContainer.Instance._NodeTypeMgr, looked up by the root
	/// table's _Name and the attribute's _Index. Types are therefore held per root table and
	/// attribute position, not per node. Every typed getter below calls this first and returns its
	/// fallback when it fails.
	/// </summary>
	static public bool TypeCheck(B1DataNode node, string AttributeName, B1Enums.DataType Type)
	{
		if (node == null)
		{
			return false;
		}

		// The root is needed because the type table is keyed by the root's name, even when node
		// sits deep in the tree.
		B1DataNode RootNode = GetRootNode(node);

		B1DataAttribute attri = node.GetAttribute(AttributeName);

		if (attri == null)
		{
			// Only a missing attribute is logged; a null node or a type mismatch returns false
			// silently.
			B1DebugHelper.LogError("DataNode TypeCheck Not Exist Attribute Error : Find[" + Type + "], [" + AttributeName + "]");
			return false;
		}

   		B1Enums.DataType nodeType = B1DataContainer.Instance._NodeTypeMgr.AttributeType(RootNode._Name, attri._Index);

		if (node.GetAttribute(AttributeName) != null && nodeType == Type)
        {
            return true;   
        }

		return false;
	}

	/// <summary>
	/// Returns -1 when the check fails or the stored text is empty, so a stored -1 cannot be told
	/// apart from a missing value. Convert.ToInt16 throws FormatException for non-numeric text and
	/// OverflowException outside -32768 to 32767.
	/// </summary>
	static public short GetShortAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_INT16))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToInt16(value);
			}
		}

		return -1;
	}

	/// <summary>
	/// Same pattern for DATA_INT32 with -1 as the fallback; "42" converts to 42. Most
	/// PlayerInfoTable accessors below go through this method and so inherit its -1 fallback.
	/// </summary>
	static public int GetIntAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_INT32))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToInt32(value);
			}
		}

		return -1;
	}

	/// <summary>
	/// Same pattern for DATA_INT64, again with -1 as the fallback.
	/// </summary>
	static public long GetLongAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_INT64))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToInt64(value);
			}
		}

		return -1;
	}

	/// <summary>
	/// The unsigned getters fall back to 0 instead of -1, so a result of 0 is ambiguous here.
	/// Negative text such as "-1" makes Convert.ToUInt16 throw OverflowException.
	/// </summary>
	static public ushort GetUShortAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U16))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToUInt16(value);
			}
		}

		return 0;
	}

	/// <summary>
	/// DATA_U32 version with 0 as the fallback. The LinkID accessors below pass its result straight
	/// on, so a missing link ID arrives as 0.
	/// </summary>
	static public uint GetUIntAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U32))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToUInt32(value);
			}
		}

		return 0;
	}

	/// <summary>
	/// DATA_U64 version with 0 as the fallback.
	/// </summary>
	static public ulong GetULongAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U64))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToUInt64(value);
			}
		}

		return 0;
	}

	/// <summary>
	/// Falls back to -1.0f. Convert.ToSingle(string) parses with the current culture, so the
	/// decimal separator it accepts depends on that culture.
	/// </summary>
	static public float GetFloatAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_FLOAT))
		{
			string value = node.GetAttribute(AttributeName)._Value;


			if (string.IsNullOrEmpty(value) == false)
			{
				return Convert.ToSingle(value);
			}
		}

		return -1.0f;
	}

	// String To UpperSameCheck
	static public bool GetBoolAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_BOOL))
		{
			// Upper-casing makes "true", "True" and "TRUE" equal. Only that word or "1" gives
			// true; "yes", "0", an empty string and a failed check all give false.
			string Result = node.GetAttribute(AttributeName)._Value.ToUpper();

			if (string.Equals(Result, "TRUE"))
			{
				return true;
			}
			else if (string.Equals(Result, "1"))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the stored text unconverted. A failed check gives string.Empty, which cannot be told
	/// apart from an empty stored value.
	/// </summary>
	static public string GetStringAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_STRING))
		{
			return node.GetAttribute(AttributeName)._Value;
		}

		return string.Empty;
	}

	/// <summary>
	/// Vector attributes store their elements in one string separated by '|', so "3|-5|8" becomes
	/// {3, -5, 8}. Each element goes through Convert.ToInt16, which throws on an element that is
	/// not a valid 16-bit number. A failed type check returns null.
	/// </summary>
	static public short[] GetShortArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_INT16_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');

			if (values == null || values.Length == 0)
			{
				return null;
			}
			
			short[] Result = new short[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToInt16(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// DATA_INT32_VECTOR version of the same split-and-convert loop; "10|20" becomes {10, 20}.
	/// </summary>
	static public int[] GetIntArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_INT32_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');

			if (values == null || values.Length == 0)
			{
				return null;
			}
			
			int[] Result = new int[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToInt32(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// DATA_INT64_VECTOR version of the same loop, converting each piece with Convert.ToInt64.
	/// </summary>
	static public long[] GetLongArrayAttribute(B1DataNode node, string AttributeName)
	{
	    if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_INT64_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');

			if (values == null || values.Length == 0)
			{
				return null;
			}
			
			long[] Result = new long[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToInt64(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// DATA_U16_VECTOR version; a negative element makes Convert.ToUInt16 throw OverflowException.
	/// </summary>
	static public ushort[] GetUShortArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U16_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');

			if (values == null || values.Length == 0)
			{
				return null;
			}
			
			ushort[] Result = new ushort[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToUInt16(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// DATA_U32_VECTOR version, where "7|9" gives {7, 9}. An empty stored value splits into a
	/// single empty piece, which is caught here and turned into null instead of being converted.
	/// </summary>
	static public uint[] GetUIntArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U32_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');

			if (values == null || (values.Length == 1 && string.IsNullOrEmpty(values[0])))
			{
				return null;
			}

			uint[] Result = new uint[values.Length];

			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToUInt32(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// Fills a caller-owned list instead of allocating an array. The list is cleared and refilled
	/// only when the value splits into something other than one empty piece. After a failed type
	/// check or on an empty value, the list comes back untouched, so its earlier contents survive
	/// and the caller cannot tell whether anything was read.
	/// </summary>
	static public void GetUIntArrayAttribute(B1DataNode node, string AttributeName, List<uint> outValueList)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U32_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');

			if (values == null || (values.Length == 1 && string.IsNullOrEmpty(values[0])))
			{
				return;
			}
			
			// Clearing comes after the emptiness test, so only a read that goes ahead replaces the
			// list's contents.
			outValueList.Clear();

			for (int i = 0; i < values.Length; ++i)
			{
				outValueList.Add(Convert.ToUInt32(values[i]));
			}
		}

		return;
	}

	/// <summary>
	/// DATA_U64_VECTOR version. The array length always equals the number of '|'-separated pieces,
	/// and each piece is converted with Convert.ToUInt64.
	/// </summary>
	static public ulong[] GetULongArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_U64_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');
			
			ulong[] Result = new ulong[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToUInt64(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// DATA_FLOAT_VECTOR version. Each piece is parsed by Convert.ToSingle with the current
	/// culture, so "1.5|2" gives {1.5f, 2f} only where '.' is the decimal separator.
	/// </summary>
	static public float[] GetFloatArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_FLOAT_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');
			
			float[] Result = new float[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToSingle(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// Elements are parsed by Convert.ToBoolean, which accepts only "true" or "false" in any letter
	/// case. Unlike GetBoolAttribute, an element "1" here throws FormatException.
	/// </summary>
	static public bool[] GetBoolArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_BOOL_VECTOR))
		{
			string[] values = node.GetAttribute(AttributeName)._Value.Split('|');
			
			bool[] Result = new bool[values.Length];
			
			for (int i = 0; i < values.Length; ++i)
			{
				Result[i] = Convert.ToBoolean(values[i]);
			}

			return Result;
		}

		return null;
	}

	/// <summary>
	/// Returns the '|'-separated pieces unconverted: "a|b" gives {"a","b"}, and an empty value
	/// gives one empty string, not null.
	/// </summary>
	static public string[] GetStringArrayAttribute(B1DataNode node, string AttributeName)
	{
		if (TypeCheck(node, AttributeName, B1Enums.DataType.DATA_STRING_VECTOR))
		{
			 string[] Result = node.GetAttribute(AttributeName)._Value.Split('|');

			return Result;
		}

		return null;
	}

	#region PlayerInfoTable
	/// <summary>
	/// The table path has no dot, so GetNode(string) returns the root itself. Each call looks it up
	/// again through B1DataContainer.Instance.
	/// </summary>
	static public B1DataNode GetPlayerInfoTable()
	{
		return B1DataNodeHelper.GetNode("PlayerInfoTable");
	}

	/// <summary>
	/// Each accessor in this region reads one named attribute of the table node and returns the
	/// typed getter's result unchanged. When the attribute is missing or declared with another
	/// type, int fields come back as -1, uint fields as 0, strings as empty and arrays as null.
	/// </summary>
	public static int GetPlayerInfoMaxLevel(B1DataNode playerInfoTableDataNode)
	{
		return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "MaxLevel");
	}

	public static int GetPlayerInfoShieldRechargeIntervalSec(B1DataNode playerInfoTableDataNode)
	{
		return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "ShieldRechargeIntervalSec");
	}

	/// <summary>
	/// The parameterless overloads fetch the table themselves on every call. The node-taking
	/// overloads let a caller fetch it once and read many fields.
	/// </summary>
	public static int GetPlayerInfoShieldRechargeIntervalSec()
	{
		B1DataNode playerInfoTableDataNode = GetPlayerInfoTable();
		return GetPlayerInfoShieldRechargeIntervalSec(playerInfoTableDataNode);
	}

	public static int GetPlayerInfoLevelUpShieldAddCount(B1DataNode playerInfoTableDataNode)
	{
		int levelUpShieldAddCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "LevelUpShieldAddCount");
	
		return levelUpShieldAddCount;
	}

	public static int GetPlayerInfoLevelUpShieldAddCount()
	{
		B1DataNode playerInfoTableDataNode = GetPlayerInfoTable();
		return GetPlayerInfoLevelUpShieldAddCount(playerInfoTableDataNode);
	}

	/// <summary>
	/// Reads the same ShieldLimitCount attribute as GetPlayerInfoShieldLimitCount, so the two
	/// always return the same value.
	/// </summary>
	public static int GetPlayerInfoShieldCapacity(B1DataNode playerInfoTableDataNode)
	{
		int shieldCapacity = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "ShieldLimitCount");

		return shieldCapacity;
	}

	/// <summary>
	/// Reads GoldLimitCount, the same attribute as GetPlayerInfoGoldLimitCount.
	/// </summary>
	public static int GetPlayerInfoGoldCapacity(B1DataNode playerInfoTableDataNode)
	{
		int goldCapacity = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "GoldLimitCount");

		return goldCapacity;
	}

	/// <summary>
	/// Reads CashLimitCount, the same attribute as GetPlayerInfoCashLimitCount.
	/// </summary>
	public static int GetPlayerInfoCashCapacity(B1DataNode playerInfoTableDataNode)
	{
		int cashCapacity = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "CashLimitCount");

		return cashCapacity;
	}

	public static int GetPlayerInfoStartInvenExtendLevel(B1DataNode playerInfoTableDataNode)
	{
		int startInvenExtendLevel = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "StartItemInvenExtendLevel");

		return startInvenExtendLevel;
	}

	/// <summary>
	/// Returns null when the attribute is missing, is not a DATA_U32_VECTOR, or is empty.
	/// </summary>
	public static uint[] GetPlayerInfoStartInvenItemTableIdList(B1DataNode playerInfoTableDataNode)
	{
		return B1DataNodeHelper.GetUIntArrayAttribute(playerInfoTableDataNode, "StartInvenItemTableIdList");
	}

	/// <summary>
	/// Read as a DATA_INT32_VECTOR separately from the id list, so the two arrays are not checked
	/// against each other for length.
	/// </summary>
	public static int[] GetPlayerInfoStartInvenItemCountList(B1DataNode playerInfoTableDataNode)
	{
		return B1DataNodeHelper.GetIntArrayAttribute(playerInfoTableDataNode, "StartInvenItemCountList");
	}

	public static int GetPlayerInfoStartGold(B1DataNode playerInfoTableDataNode)
	{
		int startGold = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "StartGold");

		return startGold;
	}

	public static int GetPlayerInfoStartCash(B1DataNode playerInfoTableDataNode)
	{
		int startCash = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "StartCash");

		return startCash;
	}

	/// <summary>
	/// A missing or empty list gives null, which has to be handled before indexing.
	/// </summary>
	public static uint[] GetPlayerInfoStartCharacterIDList(B1DataNode playerInfoTableDataNode)
	{
		uint[] startCharacterIDList = B1DataNodeHelper.GetUIntArrayAttribute(playerInfoTableDataNode, "StartCharacterIDList");

		return startCharacterIDList;
	}

    public static uint[] GetPlayerInfoStartTeamCharacterIDList(B1DataNode playerInfoTableDataNode)
	{
		uint[] startTeamCharacterIDList = B1DataNodeHelper.GetUIntArrayAttribute(playerInfoTableDataNode, "StartTeamCharacterIDList");

		return startTeamCharacterIDList;
	}

	public static int GetPlayerInfoShieldLimitCount()
	{
		B1DataNode playerInfoTableDataNode = GetPlayerInfoTable();
		return GetPlayerInfoShieldLimitCount(playerInfoTableDataNode);
	}
	

	public static int GetPlayerInfoShieldLimitCount(B1DataNode playerInfoTableDataNode)
	{
		int shieldLimitCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "ShieldLimitCount");
		
		return shieldLimitCount;
	}

	public static uint GetPlayerInfoTableShieldItemTableId(B1DataNode playerInfoTableDataNode)
	{
		uint shieldItemTableId = B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "ShieldItemTableId");
		
		return shieldItemTableId;
	}


	public static int GetPlayerInfoGoldLimitCount()
	{
		B1DataNode playerInfoTableDataNode = GetPlayerInfoTable();
		return GetPlayerInfoGoldLimitCount(playerInfoTableDataNode);
	}
	
	public static int GetPlayerInfoGoldLimitCount(B1DataNode playerInfoTableDataNode)
	{
		int goldLimitCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "GoldLimitCount");
		
		return goldLimitCount;
	}

	public static uint GetPlayerInfoTablePlayerExpItemTableId(B1DataNode playerInfoTableDataNode)
	{
		uint playerExpItemTableId = B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "PlayerExpItemTableId");
		
		return playerExpItemTableId;
	}

	public static uint GetPlayerInfoTableGoldItemTableId(B1DataNode playerInfoTableDataNode)
	{
		uint goldItemTableId = B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "GoldItemTableId");
		
		return goldItemTableId;
	}

	public static int GetPlayerInfoCashLimitCount()
	{
		B1DataNode playerInfoTableDataNode = GetPlayerInfoTable();
		return GetPlayerInfoCashLimitCount(playerInfoTableDataNode);
	}
	
	public static int GetPlayerInfoCashLimitCount(B1DataNode playerInfoTableDataNode)
	{
		int cashLimitCou			= B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "CashLimitCount");
		
		return cashLimitCou;
	}

	public static uint GetPlayerInfoTableCashItemTableId(B1DataNode playerInfoTableDataNode)
	{
		uint cashItemTableId = B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "CashItemTableId");
		
		return cashItemTableId;
	}

	/// <summary>
	/// Reads the AdsGoldBaseCount attribute, returning -1 when it is absent.
	/// </summary>
	public static int GetPlayerInfoTableAdsGoldBaseCount(B1DataNode playerInfoTableDataNode)
	{
		int adsGoldCountPerPlayerLevel = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AdsGoldBaseCount");
		
		return adsGoldCountPerPlayerLevel;
	}

	public static int GetPlayerInfoTableAdsGoldCountPerPlayerLevel(B1DataNode playerInfoTableDataNode)
	{
		int adsGoldCountPerPlayerLevel = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AdsGoldCountPerPlayerLevel");
		
		return adsGoldCountPerPlayerLevel;
	}

	public static int GetPlayerInfoTableAdsCashCount(B1DataNode playerInfoTableDataNode)
	{
		int adsCashCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AdsCashCount");
			
		return adsCashCount;
	}

	public static int GetPlayerInfoTableAdsShieldCount(B1DataNode playerInfoTableDataNode)
	{
		int adsShieldCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AdsShieldCount");
			
		return adsShieldCount;
	}

	public static int GetPlayerInfoTableAdsArcStoneCount(B1DataNode playerInfoTableDataNode)
	{
		int adsArcStoneCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AdsArcStoneCount");
			
		return adsArcStoneCount;
	}

	/// <summary>
	/// Reads the attribute RevivalCashCount.
	/// </summary>
	public static int GetPlayerInfoRivivalCashCount(B1DataNode playerInfoTableDataNode)
	{
		int revivalCashCount = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "RevivalCashCount");

		return revivalCashCount;
	}

	public static int GetPlayerInfoHPRecoveryPercent(B1DataNode playerInfoTableDataNode)
	{
		int hpRecoveryPercent = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "HPRecoveryPercent");

		return hpRecoveryPercent;
	}
    
     public static int GetPlayerInfoTableSkillPointMax(B1DataNode playerInfoTableDataNode)
    {
		int skillPointMax = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "SkillPointMax");
	
		return skillPointMax;
	}
    
    public static int GetPlayerInfoTableSkillPointRechargeIntervalSec(B1DataNode playerInfoTableDataNode)
    {
		int skillPointRechargeIntervalSec = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "SkillPointRechargeIntervalSec");

		return skillPointRechargeIntervalSec;
	}
    
	public static string GetPlayerInfoTableSkillPointDesc(B1DataNode playerInfoTableDataNode)
	{
     	// Text accessors of this kind read a uint link ID with GetUIntAttribute, pass it to
     	// GetSystemMessage and return that result. A missing or mistyped ID is passed on as 0.
     	string skillPointDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointDescLinkID"));
				
		return skillPointDesc;
    }
	
    public static int GetPlayerInfoTableSkillPointPriceCash(B1DataNode playerInfoTableDataNode)
    {
		int skillPointPriceCash = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "SkillPointPriceCash");

		return skillPointPriceCash;
    }

	public static string GetPlayerInfoTableSkillPointShortageDesc(B1DataNode playerInfoTableDataNode)
	{
     	string skillPointShortageDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointShortageDescLinkID"));

    	return skillPointShortageDesc;
    }

  
	public static string GetPlayerInfoTableSkillPointRechargeDesc(B1DataNode playerInfoTableDataNode)
	{
     	string skillPointRechargeDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointRechargeDescLinkID"));

    	return skillPointRechargeDesc;
    }

	/// <summary>
	/// Icon names are stored directly as DATA_STRING and returned without any message lookup.
	/// </summary>
	public static string GetPlayerInfoTableSkillPointCashRechargeIconName(B1DataNode playerInfoTableDataNode)
	{
		string skillPointCashRechargeIconName = B1DataNodeHelper.GetStringAttribute(playerInfoTableDataNode, "SkillPointCashRechargeIconName");
				
		return skillPointCashRechargeIconName;
    }
	
    public static string GetPlayerInfoTableSkillPointCashRechargeTitle(B1DataNode playerInfoTableDataNode)
    {
     	string skillPointCashRechargeTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointCashRechargeTitleLinkID"));

		return skillPointCashRechargeTitle;
    }

	public static string GetPlayerInfoTableSkillPointCashRechargeDesc(B1DataNode playerInfoTableDataNode)
	{
     	string skillPointCashRechargeDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointCashRechargeDescLinkID"));

    	return skillPointCashRechargeDesc;
    }

	public static string GetPlayerInfoTableSkillPointAdsRechargeIconName(B1DataNode playerInfoTableDataNode)
	{
		string skillPointAdsRechargeIconName = B1DataNodeHelper.GetStringAttribute(playerInfoTableDataNode, "SkillPointAdsRechargeIconName");
				
		return skillPointAdsRechargeIconName;
    }
	
    public static string GetPlayerInfoTableSkillPointAdsRechargeTitle(B1DataNode playerInfoTableDataNode)
    {
     	string skillPointAdsRechargeTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointAdsRechargeTitleLinkID"));

		return skillPointAdsRechargeTitle;
    }

	public static string GetPlayerInfoTableSkillPointAdsRechargeDesc(B1DataNode playerInfoTableDataNode)
	{
     	string skillPointAdsRechargeDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "SkillPointAdsRechargeDescLinkID"));

    	return skillPointAdsRechargeDesc;
    }


	/// <summary>
	/// Mode unlock levels are plain DATA_INT32 values, and -1 comes back when one is unset.
	/// </summary>
	public static int GetPlayerInfoTableInfinityModeOpenPlayerLevel(B1DataNode playerInfoTableDataNode)
	{
		return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "InfinityModeOpenPlayerLevel");
    }

	public static int GetPlayerInfoTableConquestModeOpenPlayerLevel(B1DataNode playerInfoTableDataNode)
    {
		return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "ConquestModeOpenPlayerLevel");
	}

	public static int GetPlayerInfoTableDailyModeOpenPlayerLevel(B1DataNode playerInfoTableDataNode)
	{
     	return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "DailyModeOpenPlayerLevel");
    }

    /// <summary>
    /// Unlike the text accessors, this returns the raw link ID without calling GetSystemMessage, so
    /// resolving it is left to the caller.
    /// </summary>
    public static uint GetPlayerInfoTableGameModeOpenDescLinkId(B1DataNode playerInfoTableDataNode)
    {
		return B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "GameModeOpenDescLinkID");
    }

	public static int GetPlayerInfoTableAutoSkillBuffTimeSecAds(B1DataNode playerInfoTableDataNode)
	{
		int autoSkillBuffTimeSecAds	= B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AutoSkillBuffTimeSecAds");

		return autoSkillBuffTimeSecAds;
	}

	public static int GetPlayerInfoTableAutoSkillBuffTimeSecCash(B1DataNode playerInfoTableDataNode)
	{
		int autoSkillBuffTimeSecCash = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AutoSkillBuffTimeSecCash");

		return autoSkillBuffTimeSecCash;
	}

	/// <summary>
	/// Popup titles and descriptions resolve their LinkID through GetSystemMessage, the same way as
	/// the skill point texts.
	/// </summary>
	public static string GetPlayerInfoTableAutoSkillBuffPopupTitle(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffPopupTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffPopupTitleLinkID"));

		return autoSkillBuffPopupTitle;
	}
		
	public static string GetPlayerInfoTableAutoSkillBuffPopupDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffPopupDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffPopupDescLinkID"));

    	return autoSkillBuffPopupDesc;
    }

	public static int GetPlayerInfoTableAutoSkillBuffRechargePriceCash(B1DataNode playerInfoTableDataNode)
    {
		return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargePriceCash");
	}
		
	public static string GetPlayerInfoTableAutoSkillBuffRechargeCashIconName(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffRechargeCashIconName = B1DataNodeHelper.GetStringAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargeCashIconName");

		return autoSkillBuffRechargeCashIconName;
	}

	public static string GetPlayerInfoTableAutoSkillBuffRechargeAdsTitle(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffRechargeAdsTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargeAdsTitleLinkID"));

    	return autoSkillBuffRechargeAdsTitle;
    }

	public static string GetPlayerInfoTableAutoSkillBuffRechargeCashTitle(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffRechargeCashTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargeCashTitleLinkID"));

		return autoSkillBuffRechargeCashTitle;
	}

	public static string GetPlayerInfoTableAutoSkillBuffRechargeAdsIconName(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffRechargeAdsIconName = B1DataNodeHelper.GetStringAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargeAdsIconName");

		return autoSkillBuffRechargeAdsIconName;
	}

	public static string GetPlayerInfoTableAutoSkillBuffRechargeAdsDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffRechargeAdsDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargeAdsDescLinkID"));

    	return autoSkillBuffRechargeAdsDesc;
    }

	public static string GetPlayerInfoTableAutoSkillBuffRechargeResultDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffRechargeResultDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffRechargeResultDescLinkID"));

		return autoSkillBuffRechargeResultDesc;
	}

	public static string GetPlayerInfoTableAutoSkillBuffAleadyDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoSkillBuffAleadyDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoSkillBuffAleadyDescLinkID"));

    	return autoSkillBuffAleadyDesc;
    }

	public static string GetPlayerInfoTableInGameAutoTitle(B1DataNode playerInfoTableDataNode)
	{
     	string AutoTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "InGameAutoTitleLinkID"));
    	
		return AutoTitle;
	}

	public static string GetPlayerInfoTableInGameAutoPlusTitle(B1DataNode playerInfoTableDataNode)
	{
     	string AutoPlusTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "InGameAutoPlusTitleLinkID"));

    	return AutoPlusTitle;
    }

	/// <summary>
	/// Buff durations for the ad and cash variants are separate int attributes, each falling back
	/// to -1.
	/// </summary>
	public static int GetPlayerInfoTableAutoReplayBuffTimeSecAds(B1DataNode playerInfoTableDataNode)
	{
		int autoReplayBuffTimeSecAds = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AutoReplayBuffTimeSecAds");

		return autoReplayBuffTimeSecAds;
	}
		
	public static int GetPlayerInfoTableAutoReplayBuffTimeSecCash(B1DataNode playerInfoTableDataNode)
	{
		int autoReplayBuffTimeSecCash = B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AutoReplayBuffTimeSecCash");

		return autoReplayBuffTimeSecCash;
	}
	    
	public static string GetPlayerInfoTableAutoReplayBuffPopupTitle(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffPopupTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffPopupTitleLinkID"));

		return autoReplayBuffPopupTitle;
	}
		
	public static string GetPlayerInfoTableAutoReplayBuffPopupDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffPopupDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffPopupDescLinkID"));

    	return autoReplayBuffPopupDesc;
    }

	public static int GetPlayerInfoTableAutoReplayBuffRechargePriceCash(B1DataNode playerInfoTableDataNode)
	{
		return B1DataNodeHelper.GetIntAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargePriceCash");
    }
		
	public static string GetPlayerInfoTableAutoReplayBuffRechargeCashIconName(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffRechargeCashIconName = B1DataNodeHelper.GetStringAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargeCashIconName");

		return autoReplayBuffRechargeCashIconName;
	}

	public static string GetPlayerInfoTableAutoReplayBuffRechargeAdsTitle(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffRechargeAdsTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargeAdsTitleLinkID"));

    	return autoReplayBuffRechargeAdsTitle;
    }

	public static string GetPlayerInfoTableAutoReplayBuffRechargeCashTitle(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffRechargeCashTitle = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargeCashTitleLinkID"));

		return autoReplayBuffRechargeCashTitle;
	}

	public static string GetPlayerInfoTableAutoReplayBuffRechargeAdsIconName(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffRechargeAdsIconName = B1DataNodeHelper.GetStringAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargeAdsIconName");

		return autoReplayBuffRechargeAdsIconName;
	}

	public static string GetPlayerInfoTableAutoReplayBuffRechargeAdsDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffRechargeAdsDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargeAdsDescLinkID"));

    	return autoReplayBuffRechargeAdsDesc;
    }

	public static string GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffRechargeResultDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffRechargeResultDescLinkID"));
    
		return autoReplayBuffRechargeResultDesc;
	}

	public static string GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNode playerInfoTableDataNode)
	{
     	string autoReplayBuffAleadyDesc = GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(playerInfoTableDataNode, "AutoReplayBuffAleadyDescLinkID"));

    	return autoReplayBuffAleadyDesc;
    }
	#endregion


	#region AdventureModeRankRewardTable
	/// <summary>
	/// Same root lookup as GetPlayerInfoTable, repeated on every call.
	/// </summary>
	static public B1DataNode GetAdventureModeRankRewardTable()
	{
		return B1DataNodeHelper.GetNode("AdventureModeRankRewardTable");
	}

	/// <summary>
	/// Scans the table's children by index, in order, and returns the first whose AreaIndex and
	/// DifficultyIndex both equal the arguments, or null when none does. DifficultyIndex is read
	/// only for children whose area already matches. A child without AreaIndex reads as -1, so it
	/// can match only a request for area -1.
	/// </summary>
	static public B1DataNode GetAdventureModeRankRewardTableRankRewardNode(int areaIndex, int difficultyIndex)
	{
		B1DataNode adventureModeRankRewardTableDataNode = GetAdventureModeRankRewardTable();
		
		// Each call fetches the table again and scans its children from the start, so the cost
		// grows with the number of rows.
		int childNodeCount = adventureModeRankRewardTableDataNode.GetChildNodeCount();
		
		for (int i = 0; i < childNodeCount; ++i)
		{
			B1DataNode rankRewardNode = adventureModeRankRewardTableDataNode.GetNode(i);
			
			int areaIndexOfNode = GetAdventureModeRankRewardTableAreaIndex(rankRewardNode);
			
			if(areaIndexOfNode == areaIndex)
			{
				int difficultyIndexOfNode = GetAdventureModeRankRewardTableDifficultyIndex(rankRewardNode);

				if(difficultyIndexOfNode == difficultyIndex)
				{
					return rankRewardNode;
				}
			}
		}
		
		return null;
	}

	static public int GetAdventureModeRankRewardTableAreaIndex(B1DataNode rankRewardNode)
	{
		int areaIndex = B1DataNodeHelper.GetIntAttribute(rankRewardNode, "AreaIndex");
		
		return areaIndex;
	}
	
	static public int GetAdventureModeRankRewardTableDifficultyIndex(B1DataNode rankRewardNode)
	{
		int difficultyIndex = B1DataNodeHelper.GetIntAttribute(rankRewardNode, "DifficultyIndex");
		
		return difficultyIndex;
	}
	
	static public int GetAdventureModeRankRewardTableRewardBoxCount(B1DataNode rankRewardNode)
	{
		int rewardBoxCount = B1DataNodeHelper.GetIntAttribute(rankRewardNode, "RewardBoxCount");
		
		return rewardBoxCount;
	}

	/// <summary>
	/// Reward tiers are stored as the separate attributes RankCount0 to RankCount2, and rewardIndex
	/// picks one; for example, 1 reads RankCount1. An index outside 0 to 2 returns 0, while a
	/// missing attribute for a valid index returns -1.
	/// </summary>
	static public int GetAdventureModeRankRewardTableRankCount(B1DataNode rankRewardNode, int rewardIndex)
	{
		if (rewardIndex == 0)
		{
			int rankCount0 = B1DataNodeHelper.GetIntAttribute(rankRewardNode, "RankCount0");
			return rankCount0;
		}
		else if (rewardIndex == 1)
		{
			int rankCount1 = B1DataNodeHelper.GetIntAttribute(rankRewardNode, "RankCount1");
			return rankCount1;
		}
		else if (rewardIndex == 2)
		{
			int rankCount2 = B1DataNodeHelper.GetIntAttribute(rankRewardNode, "RankCount2");
			return rankCount2;
		}
		
		return 0;
	}

	/// <summary>
	/// Same three-tier mapping for the item id lists, so rewardIndex 2 reads
	/// RewardItemTableIdList2. An index outside 0 to 2 returns null, as does a missing or empty
	/// list.
	/// </summary>
	static public uint[] GetAdventureModeRankRewardTableRewardItemTableIdList(B1DataNode rankRewardNode, int rewardIndex)
	{
		if (rewardIndex == 0)
		{
			uint[] rewardItemTableIdList0 = B1DataNodeHelper.GetUIntArrayAttribute(rankRewardNode, "RewardItemTableIdList0");
			return rewardItemTableIdList0;
		}
		else if (rewardIndex == 1)
		{
			uint[] rewardItemTableIdList1 = B1DataNodeHelper.GetUIntArrayAttribute(rankRewardNode, "RewardItemTableIdList1");
			return rewardItemTableIdList1;
		}
		else if (rewardIndex == 2)
		{
			uint[] rewardItemTableIdList2 = B1DataNodeHelper.GetUIntArrayAttribute(rankRewardNode, "RewardItemTableIdList2");
			return rewardItemTableIdList2;
		}
		
		return null;
	}
	#endregion
}
