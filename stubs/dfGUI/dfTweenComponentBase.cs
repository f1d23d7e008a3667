// Stand-in for the dfGUI UI library: dfTweenComponentBase; nothing moves.
using UnityEngine;

public class dfTweenComponentBase : MonoBehaviour
{
	public void Play()
	{
	}

	public void Reset()
	{
	}
}
