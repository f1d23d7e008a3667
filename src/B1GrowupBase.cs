using System.Collections;
using UnityEngine;

/// <summary>
/// A decal that grows and fades away: Initialize shrinks it to nothing, OnSetup grows it to the
/// scale it was made with over GrowupTime seconds, OnEnd shrinks it again over EndTime seconds and
/// returns it to the pool.
/// </summary>
public class B1GrowupBase : MonoBehaviour
{
	public float GrowupTime = 1.0f;
	public float EndTime = 0.3f;

	private Vector3 _fullScale = Vector3.one;
	private Transform _thisTransform;

	private void Awake()
	{
		_thisTransform = transform;
		_fullScale = _thisTransform.localScale;
	}

	public void Initialize()
	{
		StopAllCoroutines();
		_thisTransform.localScale = Vector3.zero;
	}

	public void OnSetup()
	{
		StopAllCoroutines();
		StartCoroutine(Scale(_thisTransform.localScale, _fullScale, GrowupTime, false));
	}

	public void OnEnd()
	{
		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(Scale(_thisTransform.localScale, Vector3.zero, EndTime, true));
		}
	}

	private IEnumerator Scale(Vector3 from, Vector3 to, float duration, bool release)
	{
		float time = 0f;
		while (time < duration)
		{
			_thisTransform.localScale = Vector3.Lerp(from, to, time / duration);
			yield return null;
			time += Time.deltaTime;
		}
		_thisTransform.localScale = to;

		if (release)
		{
			// Restores the made scale for the next use before going back to the pool.
			_thisTransform.localScale = _fullScale;
			B1ObjectManager.Instance.ReleaseObject(gameObject);
		}
	}
}
