using UnityEngine;
using System;

/// <summary>
/// The story screen shown before the tutorial battles. A tap on the screen ends it and calls the
/// callback given to IntroStart.
/// </summary>
public class B1IntroScreen : MonoBehaviour
{
	public dfControl introBackground;

	private Action _onComplete = null;

	public void IntroStart(int introIndex, Action onComplete)
	{
		_onComplete = onComplete;

		gameObject.SetActive(true);
		introBackground.IsVisible = true;
		introBackground.BringToFront();
	}

	public void OnClickScreen()
	{
		if (!introBackground.IsVisible)
			return;

		introBackground.IsVisible = false;

		// The callback is taken before it is called, so a callback that starts another intro keeps
		// its own.
		Action onComplete = _onComplete;
		_onComplete = null;
		if (onComplete != null)
			onComplete();
	}
}
