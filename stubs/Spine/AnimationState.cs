// Stand-in for the Spine runtime (Spine.AnimationState): the tracks of a skeleton and what plays
// on each. Time is advanced by the owning SkeletonAnimation on the frame clock; a non-looping
// animation raises Complete once, when its duration has run.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		public event TrackEntryDelegate Complete;

		private readonly SkeletonData data;
		private readonly List<TrackEntry> tracks = new List<TrackEntry>();

		internal AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
		}

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null)
			{
				throw new System.ArgumentNullException("animation", "animation cannot be null.");
			}
			while (tracks.Count <= trackIndex)
			{
				tracks.Add(null);
			}
			TrackEntry entry = new TrackEntry(animation, loop);
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < tracks.Count)
			{
				tracks[trackIndex] = null;
			}
		}

		public bool Apply(Skeleton skeleton)
		{
			return true;
		}

		internal void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; ++i)
			{
				TrackEntry entry = tracks[i];
				if (entry == null)
				{
					continue;
				}
				entry.TrackTime += delta * entry.timeScale;
				if (!entry.Loop && !entry.CompleteRaised && entry.TrackTime >= entry.Animation.duration)
				{
					entry.CompleteRaised = true;
					if (Complete != null)
					{
						Complete(entry);
					}
				}
			}
		}
	}
}
