/*
 * Shows warning decals at a random subset of fixed positions before an attack, then spawns objects
 * at those same positions when the attack fires. PrevFire refills the candidate list with the
 * indices of Destinations and partially shuffles it so that its first TargetCount entries are
 * distinct random picks, placing a decal at each one. PostFire reads the same leading entries, so
 * it must run after PrevFire to reuse those picks. The decals are handed back to the object
 * manager when the NPC is destroyed or released.
 */
using UnityEngine;
using System.Collections.Generic;

public class B1NPC_ObjSpawnToFixedRandomTarget : B1NPC
{
	[SerializeField] private B1ObjectSpawn SpawnObj;		// 실제 생성되는 오브젝트
	[SerializeField] private B1ObjectSpawn TargetDecal;	// 실제 생성 되기전 데칼 오브젝트
	[SerializeField] private Vector2[] Destinations;	// 데칼 그려지는위치 및 실제 생성위치
	[SerializeField] private int TargetCount = 4; // 미리 정해진 데칼 생성위치 중 몇개나 생성할것인지
	
	private List<GameObject> Ins_TargetDecal = new List<GameObject>();
	/// <summary>
	/// Reused across fires; after PrevFire its first TargetCount entries are the chosen destination
	/// indices that PostFire reads again.
	/// </summary>
	private List<int> DestIndexCadidates = new List<int>();

	private void RemoveDecal()
	{
		for (int j = 0; j < Ins_TargetDecal.Count; j++)
		{
			GameObject o = Ins_TargetDecal[j];
			B1ObjectManager.Instance.ReleaseObject(o);
		}
		Ins_TargetDecal.Clear();
	}
	
	#region Override Methods
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	protected override void Update()
	{
		if (IsDestroy)
		{
			// This runs on every frame while IsDestroy holds, but after the first call the list is
			// empty, so later calls release nothing.
			RemoveDecal();			
		}
		base.Update();
	}
	#endregion
	
	#region Overrided Object ( IPoolObjectUser )
	public override void Cache()
	{
		if (TargetDecal != null && !string.IsNullOrEmpty(TargetDecal.Obj))
			B1ObjectHelper.gCacheManager.Load(TargetDecal.Obj, TargetDecal.Path, false);
	
		if (SpawnObj != null && !string.IsNullOrEmpty(SpawnObj.Obj))
			B1ObjectHelper.gCacheManager.Load(SpawnObj.Obj, SpawnObj.Path, false);
		
		base.Cache();
	}
	public override void Initialize()
	{
		base.Initialize();
	}
	public override void Release(B1Object pureObj)
	{
		RemoveDecal();
		
		base.Release(pureObj);
	}
	public override void PrevFire() 
	{ 
		// Writes 0..Length-1 in place and grows the list only when it is too short, so no list is
		// allocated on each fire.
		for (int i = 0; i < Destinations.Length; ++i)
		{
			if (DestIndexCadidates.Count <= i)
				DestIndexCadidates.Add(i);
			else
				DestIndexCadidates[i] = i;
		}

		int rand = 0;
		// Partial shuffle: slot i swaps with an index from rand (equal to i) up to Count-1,
		// since the int overload of Random.Range excludes its max. The loop stops early when
		// TargetCount exceeds the candidate count.
		for (int i = 0; i < TargetCount; ++i)
		{
			if (DestIndexCadidates.Count <= i ) break;
			int pick = UnityEngine.Random.Range(rand, DestIndexCadidates.Count);

			int orig = DestIndexCadidates[i];
			DestIndexCadidates[i] = DestIndexCadidates[pick];
			DestIndexCadidates[pick] = orig;

			rand++;
		}

		// Example: with 6 destinations and TargetCount 4, each of the four shuffled indices gets
		// one decal; with TargetCount 8, only six decals are placed because of the bound check.
		for (int i = 0; i < TargetCount; ++i)
		{
			if (i < DestIndexCadidates.Count) 
			{
				B1GlobalStaticValue.TempVector3.x = Destinations[DestIndexCadidates[i]].x;
				B1GlobalStaticValue.TempVector3.y = Destinations[DestIndexCadidates[i]].y;
				B1GlobalStaticValue.TempVector3.z = 0;
				
				GameObject ins = B1ObjectManager.Instance.InitialObject(
					TargetDecal.Obj, 
					B1GlobalStaticValue.TempVector3, 
					Quaternion.identity
					);
				if (ins != null)
				{
					Ins_TargetDecal.Add(ins);
				}
			}
		}
	}
	public override void PostFire(GameObject bullet)
	{
		for (int i = 0; i < TargetCount; ++i)
		{
			if (DestIndexCadidates.Count <= i) break;

			B1GlobalStaticValue.TempVector3.x = Destinations[DestIndexCadidates[i]].x;
			B1GlobalStaticValue.TempVector3.y = Destinations[DestIndexCadidates[i]].y;
			B1GlobalStaticValue.TempVector3.z = 0;
			
			// Unlike the decals, these objects come from ObjectWithoutInitial and are initialized
			// below, after Level is copied from this NPC.
			GameObject ins = B1ObjectManager.Instance.ObjectWithoutInitial(
				SpawnObj.Obj, 
				B1GlobalStaticValue.TempVector3, 
				Quaternion.identity
				);
			// A failed spawn skips only this destination.
			if (ins == null) continue;
			
			B1ObjectStatus status = ins.GetComponent<B1ObjectStatus>();
			if (status != null)
			{
				status.Level = Level;
				status.Initialize();
			}
		}
	}
	#endregion
}
