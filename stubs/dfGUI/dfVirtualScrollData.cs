// Stand-in for the dfGUI UI library (customised build): the tiles a dfScrollPanel made for a list.
using System.Collections.Generic;

public class dfVirtualScrollData<T>
{
	public List<IDFVirtualScrollingTile> Tiles = new List<IDFVirtualScrollingTile>();
}
