/*
 * Places the NPC at the fixed SpawnPos on initialization. When its "spawnComplete" handler runs,
 * it spawns a decal as a child of the NPC and starts the decal's growth; the "actionDeath" handler
 * ends that growth. Both handlers are registered in Awake.
 */
using UnityEngine;

public class B1NPC_Void_FireFlower : B1NPC
{
    [SerializeField] private Vector3 SpawnPos;

    [SerializeField] private B1ObjectSpawn Decal;

    private B1GrowupBase DecalGrowup;

    private void SpawnComplete()
    {
        if (Decal != null && !string.IsNullOrEmpty(Decal.Obj))
        {
            GameObject decal = B1ObjectManager.Instance.ObjectWithoutInitial(Decal.Obj, transform.position + Decal.Offset, Quaternion.identity);
            if (decal != null)
            {
                // Parenting makes the decal move with this NPC.
                decal.transform.parent = transform;

                DecalGrowup = B1ObjectHelper.GetSafeComponent<B1GrowupBase>(decal);
                if (DecalGrowup != null)
                {
                    DecalGrowup.Initialize();
                    DecalGrowup.OnSetup();
                }
            }
        }
    }

    private void ActionDeath()
    {
        if (DecalGrowup != null)
        {
            DecalGrowup.OnEnd();
            // Clearing the reference makes any repeated call do nothing.
            DecalGrowup = null;
        }
    }

	#region Override Methods
	protected override void Awake()
	{
		base.Awake();
        Handler.Add("spawnComplete", SpawnComplete);
        Handler.Add("actionDeath", ActionDeath);
        d_OutOfRange.RangeOffsetY = 6f; // 소환되는 도중에 몬스터가 사라지는일을 방지하기 위해.
    }
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	protected override void Update()
	{
		base.Update();
	}
	#endregion
	
	#region Overrided Object ( IPoolObjectUser )
	public override void Cache()
	{
        if (Decal != null && !string.IsNullOrEmpty(Decal.Obj))
            B1ObjectHelper.gCacheManager.Load(Decal.Obj, Decal.Path, false);

		base.Cache();
	}
	public override void Initialize()
	{
        // Set before base.Initialize so the inherited initialization starts from SpawnPos.
        transform.position = SpawnPos;

		base.Initialize();
	}
	public override void Release(B1Object pureObj)
	{
		base.Release(pureObj);
	}
	#endregion
}
