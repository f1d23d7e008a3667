// Stand-in for the dfGUI UI library: dfAnchorStyle, the anchor flags the game sets.
using System;

[Flags]
public enum dfAnchorStyle
{
	None = 0,
	CenterHorizontal = 0x40,
	CenterVertical = 0x80
}
