/*
 * Skill that drops one bullet per configured delay, each at a fixed x/y offset from where the
 * skill stood when initialized. Awake caches one WaitForSeconds per delay. Initialize starts a
 * FireDelay coroutine for each one, so the shots land on their own timers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Skill_BuckshotBumb : B1ObjectStatus
{
    [SerializeField]
    B1ObjectSpawn Bullet;

    [SerializeField]
    public float[]	_destXList;
	[SerializeField]
	public float[] _destYList;
    [SerializeField]
    public float[] _destXDelayTimeSecList;
	
    /// <summary>
    /// One cached wait per entry of _destXDelayTimeSecList, built in Awake.
    /// </summary>
    private List<WaitForSeconds> _desctXDelayTimeWaitList = new List<WaitForSeconds>(12);

    private Vector3	_lastPos = Vector3.zero;

    public B1Skill_BuckshotBumb()
        :base()
    {}

    protected override void Awake()
    {
        base.Awake();

        this._desctXDelayTimeWaitList.Clear();
        for (int i = 0; i < this._destXDelayTimeSecList.Length; i++)
        {
            this._desctXDelayTimeWaitList.Add(new WaitForSeconds(this._destXDelayTimeSecList[i]));
        }
    }

    public override void Cache()
    {
        if (null != Bullet && !string.IsNullOrEmpty(Bullet.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(Bullet.Obj, Bullet.Path, false);
        }
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();

        // 유효성 체크
        if (null == Bullet || string.IsNullOrEmpty(Bullet.Obj))
        {
            return;
        }
        // Captured once, so bullets use the start position even if the skill moves later.
        this._lastPos = GetCachedTransform().position;

        for (int i = 0; i < this._destXDelayTimeSecList.Length; i++)
        {
            StartCoroutine(FireDelay(i));
        }
    }

    public override void Release(B1Object pureObj)
    {
        base.Release(pureObj);
    }

    IEnumerator FireDelay(int delayWaitIndex)
    {
        // The offset lists are read at the same index, so _destXList and _destYList need at least
        // as many entries as the delays.
        if (delayWaitIndex >= this._desctXDelayTimeWaitList.Count || delayWaitIndex >= this._destXDelayTimeSecList.Length)
        {
            yield break;
        }

        yield return this._desctXDelayTimeWaitList[delayWaitIndex];

        // Example: start (2, 3) with offsets 1 and -0.5 spawns at (3, 2.5).
        Vector3 pos = new Vector3(this._lastPos.x + this._destXList[delayWaitIndex], this._lastPos.y + this._destYList[delayWaitIndex], this._lastPos.z);

        GameObject bulletObj = B1ObjectManager.Instance.InitialObject(Bullet.Obj, pos, Quaternion.identity);
        if (null != bulletObj)
        {
            B1ObjectStatus bulletStatus = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(bulletObj);
            if (null != bulletStatus)
            {
                bulletStatus.Parent = Parent;
                bulletStatus.Atk = Atk;
            }
        }
    }
}
