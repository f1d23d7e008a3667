// Stand-in for the dfGUI UI library: dfTweenComponentBase; a tween keeps whether it plays, nothing moves.
using UnityEngine;

public class dfTweenComponentBase : MonoBehaviour
{
	[System.NonSerialized] protected dfTweenState state = dfTweenState.Stopped;

	public void Play()
	{
		state = dfTweenState.Playing;
	}

	public void Reset()
	{
		state = dfTweenState.Stopped;
	}
}
