// Stand-in for the dfGUI UI library (customised build): dfScrollPanel keeps its scroll position and
// makes one tile per list item from its VirtualScrollingTile template (Virtualize).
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

	// Drops the tiles made by Virtualize.
	public void Reset()
	{
		foreach (GameObject go in tileObjects)
		{
			if (go != null)
				Object.DestroyImmediate(go);
		}
		tileObjects.Clear();
		virtualScrollData = null;
	}

	public void Virtualize<T>(IList<T> backingList)
	{
		Reset();
		dfVirtualScrollData<T> data = new dfVirtualScrollData<T>();
		virtualScrollData = data;
		if (virtualScrollingTile == null)
			return;
		GameObject template = virtualScrollingTile.gameObject;
		template.SetActive(false);
		for (int i = 0; i < backingList.Count; i++)
		{
			GameObject go = (GameObject)Object.Instantiate(template);
			go.transform.parent = transform;
			go.SetActive(true);
			tileObjects.Add(go);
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
