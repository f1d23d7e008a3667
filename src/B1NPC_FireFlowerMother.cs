/*
 * Lobs a projectile at a random point and marks that point with a decal first. PrevFire picks the
 * point inside a box bounded horizontally by two fixed limits and vertically from a fixed bottom
 * up to a height relative to the NPC, and spawns the decal there. PostFire hands the point and the
 * newest decal to the fired throw bullet. Decals are kept until the NPC is destroyed or released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class B1NPC_FireFlowerMother : B1NPC
{
    [SerializeField]
    private B1ObjectSpawn TargetDecal;

    [SerializeField]
    private float leftMinX;

    [SerializeField]
    private float rightMaxX;

    [SerializeField]
    private float offsetTopMaxY;

    [SerializeField]
    private float bottomMinY;

    private Vector2 _decalPos = Vector2.zero;
    private int nIndex = -1;

    List<GameObject> Ins_TargetDecal = new List<GameObject>();

    /// <summary>
    /// Returns every decal to the pool and empties the list.
    /// </summary>
    void RemoveDecal()
    {
        for (int i = 0; i < Ins_TargetDecal.Count; ++i)
        {
            GameObject obj = Ins_TargetDecal[i];
            B1ObjectManager.Instance.ReleaseObject(obj);
        }
        Ins_TargetDecal.Clear();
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
        if (IsDestroy)
        {
            RemoveDecal();
        }

        base.Update();
    }

    public override void Cache()
    {
        if (TargetDecal != null && !string.IsNullOrEmpty(TargetDecal.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(TargetDecal.Obj, TargetDecal.Path, false);
        }

        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Release(B1Object pureObj)
    {
        nIndex = -1;
        RemoveDecal();

        base.Release(pureObj);
    }

    public override void PrevFire()
    {
        float randX = UnityEngine.Random.Range(leftMinX, rightMaxX);
        // The top of the range follows the NPC's current height plus the offset, and is then
        // capped at 14.
        float randY = UnityEngine.Random.Range(bottomMinY, GetCachedTransform().position.y + offsetTopMaxY);

        randY = Mathf.Min(randY, 14.0f);

        _decalPos.x = randX;
        _decalPos.y = randY;

        if (TargetDecal != null && !string.IsNullOrEmpty(TargetDecal.Obj))
        {
            {
                // Converting the 2D point to a Vector3 leaves z at 0, so the decal sits on the
                // plane.
                B1GlobalStaticValue.TempVector3 = _decalPos;
                B1GlobalStaticValue.TempVector3.z = 0;

                GameObject obj = B1ObjectManager.Instance.InitialObject(TargetDecal.Obj, B1GlobalStaticValue.TempVector3, Quaternion.identity);
                if (null != obj)
                {
                    Ins_TargetDecal.Add(obj);
                }
            }
        }
    }

    public override void PostFire(GameObject bullet)
    {
        B1ThrowSpawn throwSpawn = B1ObjectHelper.GetSafeComponent<B1ThrowSpawn>(bullet);
        if (null != throwSpawn)
        {
            throwSpawn.Destinationprop = _decalPos;
            // Uses the newest decal, or none if no spawn has succeeded.
            throwSpawn.TargetDecalprop = Ins_TargetDecal.Count == 0 ? null : Ins_TargetDecal[Ins_TargetDecal.Count - 1];
        }
    }
}
