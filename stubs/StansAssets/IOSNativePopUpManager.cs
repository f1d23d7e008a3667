// Stand-in for Stan's Assets iOS Native (IOSNativePopUpManager): a native message box; it prints
// its title and text (Debug.Log) and is closed with its OK button.
using UnityEngine;

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
		Debug.Log("IOSMessage: " + title + " | " + message + " [OK] -> OK");
	}
}
