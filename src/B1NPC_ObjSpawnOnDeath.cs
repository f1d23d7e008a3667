/*
 * When a hit leaves the NPC with no HP, spawns _spawnCount throw-spawn objects at its position
 * plus an offset, each with the NPC's level and the hit's push force.
 */
using UnityEngine;

public class B1NPC_ObjSpawnOnDeath : B1NPC
{
    [SerializeField]
    private B1ObjectSpawn _spawnObj;

    [SerializeField]
    private int _spawnCount = 5;

    void SpawnObj(float pushForce)
    {
        if (_spawnObj != null && !string.IsNullOrEmpty(_spawnObj.Obj))
        {
            for (int i = 0; i < _spawnCount; ++i)
            {
                GameObject obj = B1ObjectManager.Instance.ObjectWithoutInitial(_spawnObj.Obj, transform.position + _spawnObj.Offset, Quaternion.identity);
                if (null != obj)
                {
                    B1NPC_ThrowSpawn throwSpawn = B1ObjectHelper.GetSafeComponent<B1NPC_ThrowSpawn>(obj);
                    if (null != throwSpawn)
                    {
                        // Sets the level before Initialize so the object initialises at this NPC's
                        // level.
                        throwSpawn.Level = Level;
                        throwSpawn.Initialize();

                        // Applied after Initialize, carrying the killing hit's push force to each
                        // spawned object.
                        throwSpawn.MoveBackPowerprop = pushForce;
                    }
                }
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Cache()
    {
        if (_spawnObj != null && !string.IsNullOrEmpty(_spawnObj.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(_spawnObj.Obj, _spawnObj.Path, false);
        }

        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
        base.Hitted(nDamage, nPushForce, Attacker);
        // Checked after base.Hitted has applied the damage.
        if(HP <= 0.0f)
        {
            SpawnObj(nPushForce);
        }
    }

    public override void Release(B1Object pureObj)
    {
        base.Release(pureObj);
    }
}
