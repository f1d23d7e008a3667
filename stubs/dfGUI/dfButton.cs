// Stand-in for the dfGUI UI library: dfButton keeps its text and pressed sprite.
using UnityEngine;

public class dfButton : dfInteractiveBase
{
	[SerializeField] protected string text = "";
	[SerializeField] protected string pressedSprite;

	public string Text { get { return text; } set { text = value; } }
	public string PressedSprite { get { return pressedSprite; } set { pressedSprite = value; } }
}
