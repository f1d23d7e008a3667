// Stand-in for Stan's Assets Android Native (AndroidDialog): a native two-button dialog. Create
// prints its title and text (Debug.Log); on the next frame it answers with its first button
// (ActionComplete(YES)) and goes away.
using System;
using UnityEngine;

public class AndroidDialog : MonoBehaviour
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no, AndroidDialogTheme theme)
	{
		Debug.Log("AndroidDialog: " + title + " | " + message + " [" + yes + "] [" + no + "] -> " + yes);
		return new GameObject("AndroidDialog").AddComponent<AndroidDialog>();
	}

	private void Update()
	{
		Destroy(gameObject);
		Action<AndroidDialogResult> handler = ActionComplete;
		ActionComplete = null;
		if (handler != null)
		{
			handler(AndroidDialogResult.YES);
		}
	}
}
