// Stand-in for the Spine runtime (Spine.TrackEntry): one animation playing on a track, with its
// own time scale and the time it has run (TrackTime, which keeps growing after a non-looping
// animation has ended, as in the runtime).
namespace Spine
{
	public class TrackEntry
	{
		private readonly Animation animation;
		internal readonly bool Loop;
		internal bool CompleteRaised;
		private float trackTime;

		// Both spellings occur in the code: the lower-case field and the TimeScale property.
		public float timeScale = 1f;

		internal TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			Loop = loop;
		}

		public Animation Animation
		{
			get { return animation; }
		}

		public float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; }
		}

		public float TrackTime
		{
			get { return trackTime; }
			internal set { trackTime = value; }
		}
	}
}
