// Stand-in for Stan's Assets Android Native (AndroidNativeUtility): the device's API level (28,
// Android 9) and the system settings page, whose opening is recorded in the log.
using UnityEngine;

public static class AndroidNativeUtility
{
	public static int SDKLevel
	{
		get { return 28; }
	}

	public static void OpenSettingsPage(string action)
	{
		Debug.Log("Android settings page opened: " + action);
	}
}
