// Stand-in for the dfGUI UI library: dfInputManager; the control under the mouse is the one last
// tapped through dfControl.DoClick.
using UnityEngine;

public class dfInputManager : MonoBehaviour
{
	public static dfControl ControlUnderMouse { get; internal set; }
}
