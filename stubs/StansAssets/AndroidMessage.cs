// Stand-in for Stan's Assets Android Native (AndroidMessage): a native message with one (OK)
// button. Create prints its title and text (Debug.Log); on the next frame it answers with that
// button (ActionComplete(YES)) and goes away.
using System;
using UnityEngine;

public class AndroidMessage : MonoBehaviour
{
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidMessage Create(string title, string message)
	{
		return Create(title, message, AndroidDialogTheme.Holo);
	}

	public static AndroidMessage Create(string title, string message, AndroidDialogTheme theme)
	{
		Debug.Log("AndroidMessage: " + title + " | " + message + " [OK] -> OK");
		return new GameObject("AndroidMessage").AddComponent<AndroidMessage>();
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
