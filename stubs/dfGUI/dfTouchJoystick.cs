// Stand-in for the dfGUI UI library (customised build): dfTouchJoystick keeps its settings; no
// finger is tracked, so it is never touched and its position stays at the centre.
using UnityEngine;

public class dfTouchJoystick : MonoBehaviour
{
	[SerializeField] protected dfControl thumbControl;
	[SerializeField] protected dfControl areaControl;
	[SerializeField] protected int radius = 30;
	[SerializeField] protected float flowFingerMaxRadius = 30f;
	[SerializeField] protected bool dynamicThumb;
	[SerializeField] protected bool hideThumb;
	[SerializeField] protected bool joystickAreaLeftCenter;

	public dfControl ThumbControl { get { return thumbControl; } }
	public dfControl AreaControl { get { return areaControl; } }
	public int Radius { get { return radius; } set { radius = value; } }
	public float FlowFingerMaxRadius { get { return flowFingerMaxRadius; } set { flowFingerMaxRadius = value; } }
	public bool DynamicThumb { get { return dynamicThumb; } set { dynamicThumb = value; } }
	public bool HideThumb { get { return hideThumb; } set { hideThumb = value; } }
	public bool JoystickAreaLeftCenter { get { return joystickAreaLeftCenter; } set { joystickAreaLeftCenter = value; } }

	[System.NonSerialized] private bool isStarted;

	public bool IsStarted { get { return isStarted; } }
	public bool touchDown { get { return false; } }

	public void Start()
	{
		isStarted = true;
	}

	public void recenter()
	{
	}

	public static Vector2 GetJoystickPosition(string joystickID)
	{
		return Vector2.zero;
	}
}
