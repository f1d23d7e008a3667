/*
 * Spawns a timed series of fire-pillar bullets at offsets around a target point. Initialize takes
 * the first qualifying NPC found in the object manager as that point. If no NPC qualifies, it uses
 * this object's x with y fixed at 7. It then starts one FireDelay coroutine per delay entry. Each
 * coroutine waits its prebuilt delay and spawns Bullet at the point plus that entry's offset,
 * passing on Parent and Atk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Skill_FireWall : B1ObjectStatus
{
    [SerializeField]
    B1ObjectSpawn Bullet;

    [SerializeField]
    public Vector2[] _destPosList;
    [SerializeField]
    public float[] _destDelayTimeSecList;

    [SerializeField]
    public float _destRange = 6.0f; // 발사되는 불기둥 영역.

    List<WaitForSeconds> _desctXDelayTimeWaitList = new List<WaitForSeconds>(6);

    Vector3 _lastPos = Vector3.zero;

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();

        int delayTimeSecCount = _destDelayTimeSecList.Length;
        _desctXDelayTimeWaitList.Clear();
        for (int i = 0; i < delayTimeSecCount; ++i)
            _desctXDelayTimeWaitList.Add(new WaitForSeconds(_destDelayTimeSecList[i]));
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

        _lastPos = GetCachedTransform().position;
        // Fallback target when no NPC qualifies: own x and z, with y set to 7.
        _lastPos.y = 7.0f; // Fixed Potion.

        Dictionary<ulong, B1Object> objectList = B1ObjectManager.Instance.getObjectList();
        Dictionary<ulong, B1Object>.Enumerator em = objectList.GetEnumerator();
        // The scan stops at the first match in the dictionary's enumeration order, which need not
        // be the nearest NPC.
        while (em.MoveNext() == true)
        {
            KeyValuePair<ulong, B1Object> kv = em.Current;
            B1Object obj = kv.Value;
            if (obj == null)
                continue;

            // Objects that have not entered, have no d_OutOfRange, are destroyed, are not NPCs or
            // are marked non-target are all skipped.
            if (obj.IsEnter == false)
                continue;

            if (obj.d_OutOfRange == null)
                continue;

            if (obj.IsDestroy == true)
                continue;

            if (obj.IsNPC() == false)
                continue;

            if (obj.GetTargetOrder() == B1Object.AutoTargetOrder.ATO_NonTarget)
                continue;

            Vector3 pos = obj.GetCachedTransform().position;
            // NPCs below y 0 are skipped, so they are never chosen as the target.
            if (pos.y < 0)
                continue;

            // A match replaces the whole fallback position, including the fixed y.
            _lastPos = pos;
            break;
        }

        int delayTimeSecCount = _destDelayTimeSecList.Length;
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
        // A null list ends the coroutine before it waits, so nothing is spawned.
        if (_desctXDelayTimeWaitList == null ||
            _destDelayTimeSecList == null ||
            _destPosList == null)
            yield break;

        if (delayWaitIndex >= _desctXDelayTimeWaitList.Count ||
            delayWaitIndex >= _destDelayTimeSecList.Length)
            yield break;

        yield return _desctXDelayTimeWaitList[delayWaitIndex];


        // The offset list is checked only after the wait, so a delay entry without a matching
        // offset waits and then spawns nothing.
        if (delayWaitIndex >= _destPosList.Length)
            yield break;

        Vector3 pos = new Vector3(_lastPos.x + _destPosList[delayWaitIndex].x,
                                  _lastPos.y + _destPosList[delayWaitIndex].y,
                                  GetCachedTransform().position.z);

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
