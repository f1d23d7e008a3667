// Stand-in for the dfGUI UI library: dfFontBase, a font asset; only its size is read.
using UnityEngine;

public class dfFontBase : ScriptableObject
{
	[SerializeField] protected int fontSize = 28;

	public int FontSize { get { return fontSize; } }
}
