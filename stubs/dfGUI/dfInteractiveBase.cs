// Stand-in for the dfGUI UI library: dfInteractiveBase keeps the sprite names of its states.
using UnityEngine;

public class dfInteractiveBase : dfControl
{
	[SerializeField] protected string backgroundSprite;
	[SerializeField] protected string hoverSprite;
	[SerializeField] protected string focusSprite;
	[SerializeField] protected string disabledSprite;

	public string BackgroundSprite { get { return backgroundSprite; } set { backgroundSprite = value; } }
	public string HoverSprite { get { return hoverSprite; } set { hoverSprite = value; } }
	public string FocusSprite { get { return focusSprite; } set { focusSprite = value; } }
	public string DisabledSprite { get { return disabledSprite; } set { disabledSprite = value; } }
}
