// Stand-in for the dfGUI UI library: dfTextbox keeps the text typed into it.
using UnityEngine;

public class dfTextbox : dfInteractiveBase
{
	[SerializeField] protected string text = "";

	public string Text { get { return text; } set { text = value; } }
}
