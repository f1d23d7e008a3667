// Stand-in for the Spine runtime (Spine.Unity.SkeletonDataAsset): the skeleton asset of a
// renderer. There are no skeleton files, so it holds the blank placeholder SkeletonData.
namespace Spine.Unity
{
	public class SkeletonDataAsset
	{
		private SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
			{
				skeletonData = new SkeletonData();
			}
			return skeletonData;
		}
	}
}
