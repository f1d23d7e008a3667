// Stand-in for the Spine runtime (Spine.Unity.SkeletonRenderer): the component that owns a
// skeleton made from its skeleton asset. Nothing is drawn; the skeleton keeps what the code sets.
// The skeleton is made on first use, so a copy made by Instantiate gets a skeleton of its own.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();

		[NonSerialized]
		private Skeleton _skeleton;

		public Skeleton skeleton
		{
			get
			{
				if (_skeleton == null)
				{
					_skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
				}
				return _skeleton;
			}
		}

		public Skeleton Skeleton
		{
			get { return skeleton; }
		}
	}
}
