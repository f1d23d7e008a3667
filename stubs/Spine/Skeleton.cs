// Stand-in for the Spine runtime (Spine.Skeleton): keeps the tint colour and the time the code
// sets. Nothing is posed or drawn, so setup pose, world transform and attachments change nothing.
namespace Spine
{
	public class Skeleton
	{
		private readonly SkeletonData data;
		private float r = 1f, g = 1f, b = 1f, a = 1f;
		private float time;

		internal Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		public SkeletonData Data
		{
			get { return data; }
		}

		public float R { get { return r; } set { r = value; } }
		public float G { get { return g; } set { g = value; } }
		public float B { get { return b; } set { b = value; } }
		public float A { get { return a; } set { a = value; } }

		public float Time
		{
			get { return time; }
			set { time = value; }
		}

		public void SetAttachment(string slotName, string attachmentName)
		{
		}

		public void SetToSetupPose()
		{
		}

		public void UpdateWorldTransform()
		{
		}
	}
}
