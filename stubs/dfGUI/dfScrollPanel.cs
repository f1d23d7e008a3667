// Stand-in for the dfGUI UI library (customised build): dfScrollPanel keeps its scroll position and
// gives one tile per list item (Virtualize): the tiles it made before are filled again, more are made
// from its VirtualScrollingTile template, named after the template and the item's index.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class dfScrollPanel : dfControl
{
	[SerializeField] protected dfControl virtualScrollingTile;
	[SerializeField] protected RectOffset flowPadding = new RectOffset();
	[SerializeField] protected Vector2 scrollPosition;

	[System.NonSerialized] private object virtualScrollData;
	[System.NonSerialized] private List<GameObject> tileObjects = new List<GameObject>();

	public dfControl VirtualScrollingTile { get { return virtualScrollingTile; } }
	public RectOffset FlowPadding { get { return flowPadding; } }
	public Vector2 ScrollPositionUnLimiited { get { return scrollPosition; } set { scrollPosition = value; } }

	public void ScrollToTop()
	{
		scrollPosition = Vector2.zero;
	}

	// Back to the top; the tiles stay (objects the game put into them stay with them).
	public void Reset()
	{
		scrollPosition = Vector2.zero;
	}

	public void Virtualize<T>(IList<T> backingList)
	{
		dfVirtualScrollData<T> data = new dfVirtualScrollData<T>();
		virtualScrollData = data;
		tileObjects.RemoveAll(go => go == null);
		if (virtualScrollingTile == null)
			return;
		GameObject template = virtualScrollingTile.gameObject;
		template.SetActive(false);
		// Tiles past the end of the list are put away until a longer list needs them.
		for (int i = backingList.Count; i < tileObjects.Count; i++)
			tileObjects[i].SetActive(false);
		for (int i = 0; i < backingList.Count; i++)
		{
			if (i == tileObjects.Count)
			{
				GameObject made = (GameObject)Object.Instantiate(template);
				made.name = template.name + i;
				made.transform.parent = transform;
				tileObjects.Add(made);
			}
			GameObject go = tileObjects[i];
			go.SetActive(true);
			IDFVirtualScrollingTile tile = go.GetComponentsInChildren<MonoBehaviour>().OfType<IDFVirtualScrollingTile>().FirstOrDefault();
			if (tile == null)
				continue;
			data.Tiles.Add(tile);
			tile.VirtualScrollItemIndex = i;
			tile.OnScrollPanelItemVirtualize(backingList[i]);
		}
	}

	public dfVirtualScrollData<T> GetVirtualScrollData<T>()
	{
		return virtualScrollData as dfVirtualScrollData<T>;
	}
}
