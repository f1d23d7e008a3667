// Stand-in for the Spine runtime (Spine.SkeletonData): the blank placeholder data behind every
// skeleton. It starts with one animation ("animation") and answers FindAnimation for any other
// name with a new one-second animation, so the names the code asks for all exist.
namespace Spine
{
	public class SkeletonData
	{
		private readonly ExposedList<Animation> animations = new ExposedList<Animation>();

		internal SkeletonData()
		{
			animations.Add(new Animation("animation"));
		}

		public ExposedList<Animation> Animations
		{
			get { return animations; }
		}

		public Animation FindAnimation(string animationName)
		{
			if (string.IsNullOrEmpty(animationName))
			{
				return null;
			}
			Animation[] items = animations.Items;
			for (int i = 0; i < items.Length; ++i)
			{
				if (items[i].Name == animationName)
				{
					return items[i];
				}
			}
			Animation added = new Animation(animationName);
			animations.Add(added);
			return added;
		}
	}
}
