/*
 * Drops green poison blobs when the zombie is hit, under one of three modes chosen by flags. In
 * unlimited mode every hit drops one. In interval mode at most one drops per
 * _poisonSpawnIntervalTimeSec seconds. Otherwise blobs drop at HP thresholds that split max HP
 * into _maxPoisonCount steps. Each blob gets this zombie's level and the hit's push force before
 * it is initialized.
 */
using UnityEngine;

public class B1NPC_Zombie : B1NPC
{
    [SerializeField]
    private int _maxPoisonCount = 5;

    [SerializeField]
    private B1ObjectSpawn _greenPoisonObj; // 그린 독 방울.

    private int _curPoisonCount = 0;

    [SerializeField]
    private bool _unlimittedPoisonCountEnable = false;

    [SerializeField]
    private bool _poisonSpawnIntervalEnable = false;

    [SerializeField]
    private float _poisonSpawnIntervalTimeSec = 1f;
    private float _poisonSpawnElapsedTimeSec = 0f;

    private void SpawnGreenPoison(float pushForce)
    {
        if (_greenPoisonObj != null && !string.IsNullOrEmpty(_greenPoisonObj.Obj))
        {
            GameObject poison = B1ObjectManager.Instance.ObjectWithoutInitial(_greenPoisonObj.Obj, transform.position + _greenPoisonObj.Offset, Quaternion.identity);
            if (poison != null)
            {
                B1ZombiePoison Poison = B1ObjectHelper.GetSafeComponent<B1ZombiePoison>(poison);
                Poison.Level = Level;
                Poison.MoveBackPowerprop = pushForce;
                Poison.Initialize();
            }
        }
    }

    private void ActionDeath()
    {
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
        if (_poisonSpawnIntervalEnable)
            _poisonSpawnElapsedTimeSec += Time.deltaTime;

		base.Update();
	}
	#endregion
	
	#region Overrided Object ( IPoolObjectUser )
	public override void Cache()
	{
        if (_greenPoisonObj != null && !string.IsNullOrEmpty(_greenPoisonObj.Obj))
            B1ObjectHelper.gCacheManager.Load(_greenPoisonObj.Obj, _greenPoisonObj.Path, false);

		base.Cache();
	}
	public override void Initialize()
	{
        _curPoisonCount = _maxPoisonCount;

        // Starting the timer at the full interval lets the first hit in interval mode drop poison
        // at once.
        _poisonSpawnElapsedTimeSec = _poisonSpawnIntervalTimeSec;

		base.Initialize();
	}
	public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker) 
	{
		base.Hitted(nDamage, nPushForce, Attacker);

        // The unlimited flag is checked first, so it overrides interval mode when both are set.
        if (_unlimittedPoisonCountEnable)
        {
            SpawnGreenPoison(nPushForce);
        }
        else
        {
            if (_poisonSpawnIntervalEnable)
            {
                if (_poisonSpawnElapsedTimeSec >= _poisonSpawnIntervalTimeSec)
                {
                    _poisonSpawnElapsedTimeSec = 0f;
                    SpawnGreenPoison(nPushForce);
                }
            }
            else
            {
                if (_curPoisonCount > 0)
                {
                    if (_curPoisonCount == 1)
                    {
                        // The last blob is held back until the hit that brings HP to 0 or below.
                        if (HP <= 0)
                        {
                            SpawnGreenPoison(nPushForce);
                            _curPoisonCount--;
                        }
                    }
                    else
                    {
                        // With 5 blobs and max HP 100, the thresholds are 100, 80, 60 and 40, and
                        // the last blob drops on death. A hit that crosses several thresholds
                        // still drops only one blob; later hits catch up.
                        float splitHp = (GetMaxHP() / _maxPoisonCount) * _curPoisonCount;
                        if (HP < splitHp)
                        {
                            SpawnGreenPoison(nPushForce);
                            _curPoisonCount--;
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
	#endregion
}
