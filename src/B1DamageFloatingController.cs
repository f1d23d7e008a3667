/*
 * Plays a scale-and-fade animation on a dfLabel from two keyframe tables. Play marks the state
 * Started and shows the label. The next Update resets elapsed time, switches to Playing and then
 * interpolates every frame. Each table is searched for the pair of keys around the elapsed time
 * and lerped linearly. When neither table still has a key ahead, Update stops, hides the label if
 * _hideOnEnd is set, and raises CompletedNotification. Keys must be in ascending time order,
 * because the search stops at the first key later than the elapsed time.
 */
using UnityEngine;
using System;

/// <summary>
/// 데미지 띄우는 스크립트. Update 를 재사용하도록 수정. 
/// </summary>
public class B1DamageFloatingController : MonoBehaviour
{
	/// <summary>
	/// time is seconds since playback began; value is a uniform factor written to localScale x and
	/// y, with z kept at 1.
	/// </summary>
	[Serializable]
	public class B1TextScaleKey
	{
		public float time;
		public float value;
	}

	/// <summary>
	/// value is written straight to the label's Opacity.
	/// </summary>
	[Serializable]
	public class B1TextAlphaKey
	{
		public float time;
		public float value;
	}

	public delegate void Notification();
	public event Notification CompletedNotification;

	[SerializeField]
	private dfLabel _targetLabel = null;
	private Transform _targetLabelTransform = null;
	[SerializeField]
	private B1TextScaleKey[] _scaleKeys = null;
	[SerializeField]
	private B1TextAlphaKey[] _alphaKeys = null;

	private dfTweenState _tweenState;
	protected dfEasingFunctions.EasingFunction easingFunction;
	[SerializeField]
	private bool _hideOnEnd = true;
	
	private int _curTweenIndex = -1;
	private float _elapsedTime = 0.0f;

	public bool IsPlaying()
	{
		return this._tweenState == dfTweenState.Playing;
	}

	public void Play()
	{
		// Replaying mid-animation resets elapsed time first, so the animation restarts from its
		// first key.
		if (this._tweenState != dfTweenState.Stopped)
		{
			this.Stop();
		}

		// Re-enabling the component undoes Hide, which turns Update off.
		this.enabled = true;
		this._tweenState = dfTweenState.Started;
		this._targetLabel.gameObject.SetActive(true);
		this._targetLabel.IsVisible = true;
		this._targetLabel.Enable();
	}

	public void Stop()
	{
		this._tweenState = dfTweenState.Stopped;
		this._elapsedTime = 0f;
		this.easingFunction = null;
	}

	private void Update()
	{
		if (this._tweenState == dfTweenState.Stopped)
		{
			return;
		}

		// Work pauses while the object is inactive, but the state is kept, so the animation
		// resumes where it left off.
		if (!this.enabled || !gameObject.activeSelf || !gameObject.activeInHierarchy)
		{
			return;
		}

		if (this._targetLabel == null)
		{
			throw new NullReferenceException("Tween target is NULL");
		}

        if (this._tweenState == dfTweenState.Started)
		{
			// Elapsed time is reset here rather than in Play, so timing starts at the first frame
			// that actually updates.
			this._elapsedTime = 0.0f;
			this._tweenState = dfTweenState.Playing;
			
			
			if (this._targetLabelTransform == null)
			{
				this._targetLabelTransform = this._targetLabel.transform;
			}
		}

		this._elapsedTime += Time.deltaTime;

		bool isScaleComplete = true;
		// A table with fewer than two keys is ignored and counts as already complete.
		if(this._scaleKeys != null && this._scaleKeys.Length >= 2)
		{
			B1TextScaleKey targetBegin = null;
			B1TextScaleKey targetEnd = null;

			// begin becomes the last key at or before the elapsed time; end becomes the first key
			// after it. For example, with keys at 0, 0.2 and 0.5 and elapsed 0.3, begin is 0.2,
			// end is 0.5, and the fraction is 0.1/0.3 ≈ 0.33.
			for(int i = 0; i < this._scaleKeys.Length; ++i)
			{
				if(this._scaleKeys[i].time <= this._elapsedTime)
				{
					targetBegin = this._scaleKeys[i];
				}
				else
				{
					targetEnd = this._scaleKeys[i];
					break;
				}
			}

			// Only a bracketed time keeps the table incomplete. If elapsed is still before the
			// first key, no branch runs and the table counts as complete.
			if(targetBegin != null && targetEnd != null)
			{
				float scaleTime = targetEnd.time - targetBegin.time;
				float elapsedTime = this._elapsedTime - targetBegin.time;
				elapsedTime /= scaleTime;

				float curValue = targetBegin.value + ((targetEnd.value - targetBegin.value) * elapsedTime);

                B1GlobalStaticValue.TempVector3.x = curValue;
                B1GlobalStaticValue.TempVector3.y = curValue;
                B1GlobalStaticValue.TempVector3.z = 1.0f;

				this._targetLabelTransform.localScale = B1GlobalStaticValue.TempVector3;
				isScaleComplete = false;
			}
			else if(targetBegin != null)
			{
				float curValue = targetBegin.value;
                B1GlobalStaticValue.TempVector3.x = curValue;
                B1GlobalStaticValue.TempVector3.y = curValue;
                B1GlobalStaticValue.TempVector3.z = 1.0f;

                this._targetLabelTransform.localScale = B1GlobalStaticValue.TempVector3;
			}
		}

		bool isAlphaComplete = true;
		if(this._alphaKeys != null && this._alphaKeys.Length >= 2)
		{
			B1TextAlphaKey targetBegin = null;
			B1TextAlphaKey targetEnd = null;
			
			for(int i = 0; i < this._alphaKeys.Length; ++i)
			{
				if(this._alphaKeys[i].time <= this._elapsedTime)
				{
					targetBegin = this._alphaKeys[i];
				}
				else
				{
					targetEnd = this._alphaKeys[i];
					break;
				}
			}
			
			if(targetBegin != null && targetEnd != null)
			{
				float scaleTime = targetEnd.time - targetBegin.time;
				float elapsedTime = this._elapsedTime - targetBegin.time;
				elapsedTime /= scaleTime;
				
				float curValue = targetBegin.value + ((targetEnd.value - targetBegin.value) * elapsedTime);
				// Opacity is written only when it changes.
				if (this._targetLabel.Opacity != curValue)
				{
					this._targetLabel.Opacity = curValue;
				}
				
				isAlphaComplete = false;
			}
			else if(targetBegin != null)
			{
				float curValue = targetBegin.value;
				
				if(this._targetLabel.Opacity != curValue)
				{
					this._targetLabel.Opacity = curValue;
				}
			}
		}

        // Both tables must be finished before completion runs. Stop comes first, so a handler that
        // calls Play starts a fresh run.
        if (isScaleComplete && isAlphaComplete)
        {
            this.Stop();
			if (this._hideOnEnd)
			{
				this.Hide();
			}
            this.onCompleted();
        }
    }


	/// <summary>
	/// Each step here is the reverse of one in Play, and disabling the component also stops Update.
	/// </summary>
	protected void Hide()
	{
		this.enabled = false;
		this._targetLabel.IsVisible = false;
		this._targetLabel.Disable();
		this._targetLabel.gameObject.SetActive(false);
	}

	protected internal void onCompleted()
	{
		if (this.CompletedNotification != null)
			this.CompletedNotification();
	}
}
