// Stand-in for the dfGUI UI library: dfTweenVector3.
using UnityEngine;

public class dfTweenVector3 : dfTweenComponent<Vector3>
{
}
