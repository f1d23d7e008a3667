// Stand-in for the Spine runtime (Spine.Unity.SkeletonAnimation): a skeleton renderer with an
// AnimationState. AnimationName plays on track 0 (looping as `loop` says); the engine calls
// Update() each frame, which runs the tracks on the frame clock (Time.deltaTime * timeScale), so a
// non-looping animation raises AnimationState.Complete after its one-second duration.
// A prefab file may set `_animationName`, `loop` and `timeScale`; the animation named there starts
// when the state is first used.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer
	{
		[SerializeField]
		private string _animationName;

		public bool loop;

		public float timeScale = 1f;

		[NonSerialized]
		private AnimationState _state;

		public AnimationState state
		{
			get
			{
				if (_state == null)
				{
					_state = new AnimationState(skeletonDataAsset.GetSkeletonData(false));
					if (!string.IsNullOrEmpty(_animationName))
					{
						_state.SetAnimation(0, _animationName, loop);
					}
				}
				return _state;
			}
		}

		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
			set
			{
				// Setting the name that already plays on track 0 with the same loop flag leaves it
				// running instead of restarting it.
				TrackEntry entry = state.GetCurrent(0);
				if (entry != null && entry.Animation.Name == value && entry.Loop == loop)
				{
					return;
				}
				_animationName = value;
				if (string.IsNullOrEmpty(value))
				{
					state.ClearTrack(0);
				}
				else
				{
					state.SetAnimation(0, value, loop);
				}
			}
		}

		public void Update()
		{
			Update(Time.deltaTime);
		}

		public void Update(float deltaTime)
		{
			state.Update(deltaTime * timeScale);
		}
	}
}
