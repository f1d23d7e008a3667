using UnityEngine;

/// <summary>
/// The game's log calls, over UnityEngine.Debug. Log and LogWarning write only while
/// DebugLogEnabled is on (B1GameDebugOption.LogEnabled); LogError always writes.
/// </summary>
public static class B1DebugHelper
{
	public static bool DebugLogEnabled = B1GameDebugOption.LogEnabled();

	/// <summary>
	/// Takes the switch from the build options again (B1Login.Awake calls it at start).
	/// </summary>
	public static void Initialize()
	{
		DebugLogEnabled = B1GameDebugOption.LogEnabled();
	}

	public static void Log(object message)
	{
		if (DebugLogEnabled)
		{
			Debug.Log(message);
		}
	}

	public static void LogWarning(object message)
	{
		if (DebugLogEnabled)
		{
			Debug.LogWarning(message);
		}
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
