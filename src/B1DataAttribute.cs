/*
 * Holds a fixed name, value and index, set only by the constructors; the copy constructor reads
 * another instance's properties.
 */
using System;
using UnityEngine;

public class B1DataAttribute
{
	public B1DataAttribute(B1DataAttribute other)
	{
		this.Index = other._Index;
		this.Name = other._Name;
		this.Value = other._Value;
	}

	public B1DataAttribute(string _Name, string _Value, int _Index)
	{
		this.Index = _Index;
		this.Name = _Name;
		this.Value = _Value;
	}

	public int _Index
	{
		get
		{
			return this.Index;
		}
	}

	public string _Name
	{
		get
		{
			return this.Name;
		}
	}

	public string _Value
	{
		get
		{
			return this.Value;
		}
	}

	/// <summary>
	/// Matches on name only, with an ordinal comparison; two null names count as equal.
	/// </summary>
	public bool Equals(string _Name)
	{
		return string.Equals(this.Name, _Name);
	}

	public void Log()
	{
	}

	private int Index;

	private string Name;

	private string Value;
}
