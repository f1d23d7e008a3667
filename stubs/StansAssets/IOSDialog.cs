// Stand-in for Stan's Assets iOS Native (IOSDialog): a native two-button dialog. Create prints its
// title and text (Debug.Log); on the next frame it answers with its first button
// (OnComplete(YES)) and goes away.
using System;
using UnityEngine;

public class IOSDialog : MonoBehaviour
{
	public event Action<IOSDialogResult> OnComplete;

	public static IOSDialog Create(string title, string message)
	{
		Debug.Log("IOSDialog: " + title + " | " + message + " [Yes] [No] -> Yes");
		return new GameObject("IOSDialog").AddComponent<IOSDialog>();
	}

	private void Update()
	{
		Destroy(gameObject);
		Action<IOSDialogResult> handler = OnComplete;
		OnComplete = null;
		if (handler != null)
		{
			handler(IOSDialogResult.YES);
		}
	}
}
