// Stand-in for the dfGUI UI library (customised build): dfGUIManager, the root of a UI. It keeps the
// GUI height and maps GUI points (pixels from the top-left, y down) to world points and back: the
// GUI is FixedHeight pixels high, 2 world units high, centred on the manager's position.
using UnityEngine;

public class dfGUIManager : MonoBehaviour
{
	[SerializeField] protected int fixedHeight = 1060;

	public int FixedHeight { get { return fixedHeight; } set { fixedHeight = value; } }

	public Vector2 GetScreenSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	// Fits a control (before AddPrefab) to the screen: the stand-in lays nothing out.
	public void ResolutionPerform(dfControl control)
	{
	}

	public Vector2 GUIToWorldPoint(dfControl control, float rx, float ry)
	{
		Vector2 p = GUIPosition(control);
		return GUIPointToWorld(p.x + control.Width * rx, p.y + control.Height * ry);
	}

	public Vector3 GUICenterToWorldPoint(dfControl control)
	{
		return GUICenterToWorldPoint(control, Vector2.zero);
	}

	// The offset is in GUI pixels, y pointing up.
	public Vector3 GUICenterToWorldPoint(dfControl control, Vector2 offset)
	{
		Vector2 p = GUIPosition(control);
		return GUIPointToWorld(p.x + control.Width * 0.5f + offset.x, p.y + control.Height * 0.5f - offset.y);
	}

	public Vector3 GUIBottomCenterToWorldPoint(dfControl control)
	{
		Vector2 p = GUIPosition(control);
		return GUIPointToWorld(p.x + control.Width * 0.5f, p.y + control.Height);
	}

	public Vector2 WorldPointToGUI(Vector3 worldPoint)
	{
		float unit = 2f / fixedHeight;
		Vector3 d = worldPoint - transform.position;
		return new Vector2(d.x / unit + GUIWidth() * 0.5f, fixedHeight * 0.5f - d.y / unit);
	}

	private float GUIWidth()
	{
		return fixedHeight * (float)Screen.width / Screen.height;
	}

	// The control's top-left corner, from the RelativePositions of it and its parents.
	private static Vector2 GUIPosition(dfControl control)
	{
		Vector2 p = Vector2.zero;
		for (dfControl c = control; c != null; c = c.Parent)
			p += (Vector2)c.RelativePosition;
		return p;
	}

	private Vector3 GUIPointToWorld(float x, float y)
	{
		float unit = 2f / fixedHeight;
		return transform.position + new Vector3((x - GUIWidth() * 0.5f) * unit, (fixedHeight * 0.5f - y) * unit, 0f);
	}

	// The manager of a control that has none above it: the first live one, else a new one.
	public static dfGUIManager Fallback()
	{
		Object[] all = Object.FindObjectsOfType(typeof(dfGUIManager));
		if (all.Length > 0)
			return (dfGUIManager)all[0];
		return new GameObject("dfGUIManager").AddComponent<dfGUIManager>();
	}
}
