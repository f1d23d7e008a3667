// Stand-in for Stan's Assets iOS Native (ISN_Logger): writes a line to the log.
using UnityEngine;

public static class ISN_Logger
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}
}
