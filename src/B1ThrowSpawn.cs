using UnityEngine;

/// <summary>
/// A throw that brings something to life where it lands: it flies like B1ExplodeThrow to
/// Destinationprop (releasing the target decal on landing) and there spawns SpawnObject at the
/// spot plus its Offset, at the level of the NPC that threw it.
/// </summary>
public class B1ThrowSpawn : B1ExplodeThrow
{
	[SerializeField]
	private B1ObjectSpawn SpawnObject;

	protected override void Awake()
	{
		base.Awake();
		if (SpawnObject != null && !string.IsNullOrEmpty(SpawnObject.Obj) && B1ObjectHelper.gCacheManager != null)
		{
			B1ObjectHelper.gCacheManager.Load(SpawnObject.Obj, SpawnObject.Path, false, -1);
		}
	}

	protected override void OnLand(Vector3 landPos)
	{
		if (SpawnObject == null || string.IsNullOrEmpty(SpawnObject.Obj))
		{
			return;
		}

		GameObject obj = B1ObjectManager.Instance.ObjectWithoutInitial(SpawnObject.Obj, landPos + SpawnObject.Offset, Quaternion.identity);
		if (obj == null)
		{
			return;
		}

		B1Object spawned = B1ObjectHelper.GetSafeComponent<B1Object>(obj);
		if (spawned == null)
		{
			return;
		}

		B1ObjectStatus spawnedStatus = spawned as B1ObjectStatus;
		B1Object owner = GetComponent<B1Object>();
		B1ObjectStatus thrower = (owner != null) ? owner.RootParent as B1ObjectStatus : null;
		if (spawnedStatus != null && thrower != null)
		{
			spawnedStatus.Level = thrower.Level;
		}
		spawned.Initialize();
	}
}
