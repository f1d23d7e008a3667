// Plain stand-in for the ad service (not named) that the game wraps for rewarded videos: nothing
// is shown; Show reports Finished one frame later.
using System;
using System.Collections;
using UnityEngine;

public class B1AdsManager : MonoSingleton<B1AdsManager>
{
	public enum ShowResult
	{
		Finished,
		Skipped,
		Failed
	}

	public void Initialize(float screenHeight)
	{
	}

	// The callers' second argument is accepted and does not change the stand-in.
	public void Show(Action<ShowResult> callback, bool option = false)
	{
		Debug.Log("Ad: rewarded video watched to the end (stand-in)");
		StartCoroutine(ReportFinished(callback));
	}

	private IEnumerator ReportFinished(Action<ShowResult> callback)
	{
		yield return null;
		if (callback != null)
		{
			callback(ShowResult.Finished);
		}
	}
}
