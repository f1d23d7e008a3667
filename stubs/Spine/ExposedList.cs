// Stand-in for the Spine runtime (Spine.ExposedList<T>): a list whose backing array is the public
// Items field.
namespace Spine
{
	public class ExposedList<T>
	{
		public T[] Items = new T[0];

		internal void Add(T item)
		{
			T[] grown = new T[Items.Length + 1];
			Items.CopyTo(grown, 0);
			grown[Items.Length] = item;
			Items = grown;
		}
	}
}
