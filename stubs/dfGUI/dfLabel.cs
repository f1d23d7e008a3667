// Stand-in for the dfGUI UI library: dfLabel keeps its text and text scale.
using UnityEngine;

public class dfLabel : dfControl
{
	[SerializeField] protected string text = "";
	[SerializeField] protected float textScale = 1f;
	[SerializeField] protected dfFontBase font;

	public string Text { get { return text; } set { text = value; } }
	public float TextScale { get { return textScale; } set { textScale = value; } }

	// No font assets here: a label without one gets a plain font object.
	public dfFontBase Font
	{
		get
		{
			if (font == null)
				font = ScriptableObject.CreateInstance<dfFontBase>();
			return font;
		}
	}
}
