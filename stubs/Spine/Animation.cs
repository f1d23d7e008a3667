// Stand-in for the Spine runtime (Spine.Animation): a named animation of the placeholder skeleton
// data. Every animation lasts one second (there is no real skeleton file to read a length from).
namespace Spine
{
	public class Animation
	{
		internal readonly string Name;

		// Both spellings occur in the code: the lower-case field and the Duration property.
		public float duration = 1f;

		public float Duration
		{
			get { return duration; }
		}

		internal Animation(string name)
		{
			Name = name;
		}
	}
}
