/*
 * Drops a pattern of bullet objects around the spot where the skill started. Awake prebuilds one
 * wait for each entry in _destXDelayTimeSecList. Initialize records the current position and
 * starts one FireDelay coroutine per delay entry. Each coroutine waits, then spawns Bullet at the
 * recorded position plus that entry's X/Y offset and passes on Parent and Atk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Skill_ExplosiveBlast : B1ObjectStatus
{
    [SerializeField]
    B1ObjectSpawn Bullet;

    [SerializeField]
    public float[] _destXList;
    [SerializeField]
    public float[] _destYList;
    [SerializeField]
    public float[] _destXDelayTimeSecList;

    /// <summary>
    /// These waits are built once in Awake and reused on every Initialize, so the delay list is
    /// fixed after Awake.
    /// </summary>
    List<WaitForSeconds> _desctXDelayTimeWaitList = new List<WaitForSeconds>(12);

    Vector3 _lastPos = Vector3.zero;

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();

        int delayTimeSecCount = _destXDelayTimeSecList.Length;
        _desctXDelayTimeWaitList.Clear();
        for (int i = 0; i < delayTimeSecCount; ++i)
            _desctXDelayTimeWaitList.Add(new WaitForSeconds(_destXDelayTimeSecList[i]));
    }
    #endregion MonoBehaviour

    #region Public Method
    public override void Cache()
    {
        if (Bullet != null && !string.IsNullOrEmpty(Bullet.Obj))
            B1ObjectHelper.gCacheManager.Load(Bullet.Obj, Bullet.Path);

        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();

        if (Bullet == null || string.IsNullOrEmpty(Bullet.Obj))
            return;

        // This position is taken once, so later movement of this object does not shift the
        // pattern.
        _lastPos = GetCachedTransform().position;

        int delayTimeSecCount = _destXDelayTimeSecList.Length;
        // All coroutines start together, so each delay is measured from Initialize, not from the
        // previous drop.
        for (int i = 0; i < delayTimeSecCount; ++i)
            StartCoroutine(FireDelay(i));
    }

    public override void Release(B1Object pureObj = null)
    {
        base.Release(pureObj);
    }
    #endregion Public Method

    #region IEnumerator
    IEnumerator FireDelay(int delayWaitIndex)
    {
        if (delayWaitIndex >= _desctXDelayTimeWaitList.Count ||
            delayWaitIndex >= _destXDelayTimeSecList.Length)
            yield break;

        yield return _desctXDelayTimeWaitList[delayWaitIndex];

        // _destXList and _destYList are read with the same index, so they need at least as many
        // entries as the delay list.
        Vector3 pos = new Vector3(_lastPos.x + _destXList[delayWaitIndex],
            _lastPos.y + _destYList[delayWaitIndex],
            _lastPos.z);

        GameObject obj = B1ObjectManager.Instance.InitialObject(Bullet.Obj, pos, Quaternion.identity);

        if (obj == null)
            yield break;

        B1ObjectStatus rootObj = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(obj);
        if (rootObj != null)
        {
            rootObj.Parent = Parent;
            rootObj.Atk = Atk;
        }
    }
    #endregion IEnumerator
}
