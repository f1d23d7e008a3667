// Stand-in for the dfGUI UI library: dfSprite keeps the name of the sprite it shows.
using UnityEngine;

public class dfSprite : dfControl
{
	[SerializeField] protected string spriteName;

	public string SpriteName { get { return spriteName; } set { spriteName = value; } }
}
