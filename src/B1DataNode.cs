using System.Collections.Generic;

/// <summary>
/// A node of the table tree that B1DataContainer builds from a CSV file: a name, its parent, its
/// child nodes in the order they were added and its attributes (name, text value, column index).
/// The root of a table has no parent and is named after the table.
/// </summary>
public class B1DataNode
{
	public B1DataNode()
	{
		this.Name = string.Empty;
	}

	public B1DataNode(string _Name, B1DataNode _ParentNode)
	{
		this.Name = _Name;
		this.ParentNode = _ParentNode;
	}

	public string _Name
	{
		get
		{
			return this.Name;
		}
	}

	public B1DataNode _ParentNode
	{
		get
		{
			return this.ParentNode;
		}
	}

	/// <summary>
	/// Adds a child named _Name after the children already there and returns it.
	/// </summary>
	public B1DataNode AddNode(string _Name)
	{
		B1DataNode node = new B1DataNode(_Name, this);
		this.ChildNodes.Add(node);
		return node;
	}

	public void AddAttribute(string _Name, string _Value, int _Index)
	{
		this.Attributes.Add(new B1DataAttribute(_Name, _Value, _Index));
	}

	/// <summary>
	/// The first attribute added under that name, or null. A name added twice (rows written onto
	/// one node, as PlayerInfoTable does) keeps its first value.
	/// </summary>
	public B1DataAttribute GetAttribute(string _Name)
	{
		for (int i = 0; i < this.Attributes.Count; ++i)
		{
			if (this.Attributes[i].Equals(_Name))
			{
				return this.Attributes[i];
			}
		}
		return null;
	}

	public int GetChildNodeCount()
	{
		return this.ChildNodes.Count;
	}

	/// <summary>
	/// The child at a 0-based position, or null when the position is outside the children.
	/// </summary>
	public B1DataNode GetNode(int _Index)
	{
		if (_Index < 0 || _Index >= this.ChildNodes.Count)
		{
			return null;
		}
		return this.ChildNodes[_Index];
	}

	/// <summary>
	/// The first child named _Name, or null.
	/// </summary>
	public B1DataNode GetNode(string _Name)
	{
		return GetNode(_Name, null);
	}

	/// <summary>
	/// The first child named _Name that passes every filter of _Query, or null. _Query holds
	/// name/value pairs side by side as B1DataNodeHelper.ParseQueryString returns them.
	/// </summary>
	public B1DataNode GetNode(string _Name, string[] _Query)
	{
		for (int i = 0; i < this.ChildNodes.Count; ++i)
		{
			if (IsMatch(this.ChildNodes[i], _Name, _Query))
			{
				return this.ChildNodes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Every child named _Name, in order; an empty list when none is.
	/// </summary>
	public List<B1DataNode> GetNodes(string _Name)
	{
		return GetNodes(_Name, null);
	}

	/// <summary>
	/// Every child named _Name that passes every filter of _Query, in order; an empty list when
	/// none does.
	/// </summary>
	public List<B1DataNode> GetNodes(string _Name, string[] _Query)
	{
		List<B1DataNode> nodes = new List<B1DataNode>();
		for (int i = 0; i < this.ChildNodes.Count; ++i)
		{
			if (IsMatch(this.ChildNodes[i], _Name, _Query))
			{
				nodes.Add(this.ChildNodes[i]);
			}
		}
		return nodes;
	}

	/// <summary>
	/// The name must be equal; each filter pair (slot 2i the attribute name, slot 2i+1 the value)
	/// needs an attribute of that name whose text equals the value, ordinally. A null query, or a
	/// pair left null by a malformed entry, filters nothing. Blanks around a filter's attribute
	/// name and one leading '@' (the attribute mark of "[@ID=3]"; ParseQueryString drops the first
	/// character of each entry, so a second entry written ", @Lv=2" still carries it) are ignored.
	/// </summary>
	static bool IsMatch(B1DataNode node, string _Name, string[] _Query)
	{
		if (string.Equals(node.Name, _Name) == false)
		{
			return false;
		}

		if (_Query == null)
		{
			return true;
		}

		for (int i = 0; i + 1 < _Query.Length; i += 2)
		{
			string attributeName = _Query[i];
			string attributeValue = _Query[i + 1];
			if (attributeName == null || attributeValue == null)
			{
				continue;
			}

			attributeName = attributeName.Trim();
			if (attributeName.StartsWith("@"))
			{
				attributeName = attributeName.Substring(1);
			}

			B1DataAttribute attribute = node.GetAttribute(attributeName);
			if (attribute == null || string.Equals(attribute._Value, attributeValue) == false)
			{
				return false;
			}
		}

		return true;
	}

	private string Name;

	private B1DataNode ParentNode;

	private List<B1DataNode> ChildNodes = new List<B1DataNode>();

	private List<B1DataAttribute> Attributes = new List<B1DataAttribute>();
}
