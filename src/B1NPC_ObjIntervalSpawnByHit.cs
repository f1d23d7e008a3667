/*
 * Spawns an object from the NPC's position when it is hit, under one of three rules. With the
 * unlimited flag every hit spawns. With the interval flag a hit spawns only if the interval has
 * passed since the last spawn. Otherwise a fixed number of spawns are spread over HP thresholds,
 * with the last one on death.
 */
using UnityEngine;

public class B1NPC_ObjIntervalSpawnByHit : B1NPC
{
    [SerializeField]
    private B1ObjectSpawn _spawnObj;

    /// <summary>
    /// Spawns left in threshold mode.
    /// </summary>
    private int _curSpawnObjCount;

    [SerializeField]
    private bool _unlimittedPoisonCountEnable;

    [SerializeField]
    private bool _spawnObjIntervalEnable;

    private float _spawnObjElapsedTimeSec;

    [SerializeField]
    private int _maxSpawnObjCount = 5;

    [SerializeField]
    private float _SpawnObjIntervalTimeSec = 1.0f;

    void SpawnObj(float pushForce)
    {
        if (_spawnObj != null && !string.IsNullOrEmpty(_spawnObj.Obj))
        {
            GameObject obj = B1ObjectManager.Instance.ObjectWithoutInitial(_spawnObj.Obj, transform.position + _spawnObj.Offset, Quaternion.identity);
            if (null != obj)
            {
                B1ObjectStatus objStatus = obj.GetComponent<B1ObjectStatus>();
                if (null != objStatus)
                {
                    objStatus.Level = Level;
                    objStatus.Initialize();
                }
            }
        }
    }

    void ActionDeath()
    {
    }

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
        if(_spawnObjIntervalEnable)
        {
            // Time accumulates only in interval mode.
            _spawnObjElapsedTimeSec += Time.deltaTime;
        }
        base.Update();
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
        _curSpawnObjCount = _maxSpawnObjCount;
        // Starting the elapsed time at the full interval lets the first hit spawn at once.
        _spawnObjElapsedTimeSec = _SpawnObjIntervalTimeSec;

        base.Initialize();
    }

    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
        base.Hitted(nDamage, nPushForce, Attacker);

        if(_unlimittedPoisonCountEnable)
        {
            SpawnObj(nPushForce);
        }
        else
        {
            if (_spawnObjIntervalEnable)
            {
                if(_spawnObjElapsedTimeSec >= _SpawnObjIntervalTimeSec)
                {
                    _spawnObjElapsedTimeSec = 0.0f;
                    SpawnObj(nPushForce);
                }
            }
            else
            {
                if (_curSpawnObjCount > 0)
                {
                    if (_curSpawnObjCount == 1)
                    {
                        if (HP <= 0)
                        {
                            SpawnObj(nPushForce);
                            _curSpawnObjCount--;
                        }
                    }
                    else
                    {
                        // Threshold for the next spawn: with max HP 100 and 5 spawns, counts 5, 4,
                        // 3 and 2 spawn below 80, 60, 40 and 20, and the last spawn waits for HP
                        // to reach 0. A hit that crosses several thresholds spawns once, and later
                        // hits catch up.
                        float FirstSpawnThresholdRatio = GetMaxHP() / _maxSpawnObjCount * (_curSpawnObjCount - 1);
                        if (HP < FirstSpawnThresholdRatio)
                        {
                            SpawnObj(nPushForce);
                            _curSpawnObjCount--;
                        }
                    }
                }
            }
        }
    }

    public override void Release(B1Object pureObj)
    {
        base.Release(pureObj);
    }
}
