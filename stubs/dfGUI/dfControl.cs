// Stand-in for the dfGUI UI library (Daikon Forge, customised build): dfControl, the base of every
// control. It keeps the state the game sets and reads; nothing is drawn (dfGUIDump lists it as text).
// Prefab files set the lowercase serialized fields (text, isVisible, size, relativePosition, ...).
using System;
using System.Linq;
using UnityEngine;

public class dfControl : MonoBehaviour
{
	public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);

	[field: NonSerialized]
	public event MouseEventHandler Click;

	[SerializeField] protected bool isVisible = true;
	[SerializeField] protected bool isEnabled = true;
	[SerializeField] protected Vector2 size;
	[SerializeField] protected Vector3 relativePosition;
	[SerializeField] protected Color32 color = new Color32(255, 255, 255, 255);
	[SerializeField] protected float opacity = 1f;
	[SerializeField] protected int zindex;
	[SerializeField] protected dfAnchorStyle anchor;

	// Shown when this control and every dfControl above it are visible.
	public bool IsVisible
	{
		get { dfControl p = Parent; return isVisible && (p == null || p.IsVisible); }
		set { isVisible = value; }
	}

	public bool GetIsVisibleRaw() { return isVisible; }
	public void Show() { IsVisible = true; }
	public void Hide() { IsVisible = false; }

	public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }
	public void Enable() { IsEnabled = true; }
	public void Disable() { IsEnabled = false; }

	public Vector2 Size { get { return size; } set { size = value; } }
	public float Width { get { return size.x; } }
	public float Height { get { return size.y; } }

	// RelativePosition is measured from the parent's top-left corner, y pointing down; Position is
	// the same point with y pointing up.
	public Vector3 RelativePosition { get { return relativePosition; } set { relativePosition = value; } }
	public Vector3 Position
	{
		get { return new Vector3(relativePosition.x, -relativePosition.y, relativePosition.z); }
		set { relativePosition = new Vector3(value.x, -value.y, value.z); }
	}

	public Color32 Color { get { return color; } set { color = value; } }
	public float Opacity { get { return opacity; } set { opacity = value; } }
	public dfAnchorStyle Anchor { get { return anchor; } set { anchor = value; } }

	public int ZOrder { get { return zindex; } set { zindex = value; } }

	public void BringToFront()
	{
		dfControl p = Parent;
		if (p == null)
			return;
		int top = p.Controls.Where(c => c != this).Select(c => c.ZOrder).DefaultIfEmpty(-1).Max();
		ZOrder = top + 1;
	}

	public dfControl Parent
	{
		get { Transform t = transform.parent; return t == null ? null : t.GetComponent<dfControl>(); }
	}

	// The child controls of active child objects, in ZOrder.
	public dfList<dfControl> Controls
	{
		get
		{
			dfList<dfControl> list = new dfList<dfControl>();
			list.AddRange(Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i))
				.Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<dfControl>())
				.Where(c => c != null).OrderBy(c => c.ZOrder));
			return list;
		}
	}

	public dfGUIManager GUIManager { get { return GetManager(); } }

	public dfGUIManager GetManager()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			dfGUIManager m = t.GetComponent<dfGUIManager>();
			if (m != null)
				return m;
		}
		return dfGUIManager.Fallback();
	}

	// A copy of the prefab is made a child of this control and its dfControl returned.
	public dfControl AddPrefab(GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = transform;
		return go.GetComponent<dfControl>();
	}

	public dfControl AddPrefab(GameObject prefab, Vector3 position, float width, float height)
	{
		dfControl c = AddPrefab(prefab);
		if (c != null)
		{
			c.RelativePosition = position;
			c.Size = new Vector2(width, height);
		}
		return c;
	}

	// Layout refresh: nothing is laid out here.
	public void Update()
	{
	}

	// Stand-in helper for the host and tests: a tap, raising Click as dfGUI does.
	public void DoClick()
	{
		dfInputManager.ControlUnderMouse = this;
		if (Click != null)
			Click(this, new dfMouseEventArgs());
	}
}
