// Stand-in for the dfGUI UI library (customised build): a tile of a virtually scrolled dfScrollPanel.
public interface IDFVirtualScrollingTile
{
	int VirtualScrollItemIndex { get; set; }
	void OnScrollPanelItemVirtualize(object backingListItem);
	dfControl GetDfPanel();
}
