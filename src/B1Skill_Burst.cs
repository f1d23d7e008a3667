/*
 * Skill that, after a short delay, spawns an effect and damages every non-invincible object of the
 * listed types within BurstRadius of its position. Initialize first lifts the skill by BurstY and
 * starts Burst. Burst waits BurstCollisionFrame/30 seconds, then tests each candidate by circle
 * against its bounding box, or by distance to its position when it has none. It records the damage
 * on the score object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Skill_Burst : B1ObjectStatus
{
    public float BurstRadius = 1.0f;
    /// <summary>
    /// Divided by 30 to get the delay: 10 gives about 0.33 seconds before the hit.
    /// </summary>
    public float BurstCollisionFrame = 10;
    public B1Enums.ObjectTypeDef[]	BurstTargets;
    public float	BurstY;

    public B1ObjectSpawn BurstObject;

    Transform _thisTransform;

    public B1Skill_Burst() 
        : base()
    {}

    protected override void Awake()
    {
        this._thisTransform = this.transform;

        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void Cache()
    {
        if (null != BurstObject && !string.IsNullOrEmpty(BurstObject.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(BurstObject.Obj, BurstObject.Path, false);
        }
        base.Cache();
    }

    public override void Initialize()
    {
        B1GlobalStaticValue.TempVector3.x = 0;
        B1GlobalStaticValue.TempVector3.y = this.BurstY;
        B1GlobalStaticValue.TempVector3.z = 0;

        // Only y changes: a skill created at y 5 with BurstY 1.5 moves to 6.5.
        Vector3 createdPos = this._thisTransform.position + B1GlobalStaticValue.TempVector3;
        this._thisTransform.position = createdPos;

        StartCoroutine("Burst");

        base.Initialize();
    }

    public override void Release(B1Object pureObj)
    {
        base.Release(pureObj);
    }

    IEnumerator Burst()
    {
        yield return new WaitForSeconds(BurstCollisionFrame / 30.0f);

        // Position is read after the wait, so any movement during it counts.
        Vector3 thisPosition = this._thisTransform.position;
        B1ObjectStatus Attacker = this;

        if (null != BurstObject && !string.IsNullOrEmpty(BurstObject.Obj))
        {
            GameObject bulletObj = B1ObjectManager.Instance.InitialObject(BurstObject.Obj, thisPosition, Quaternion.identity);
        }

        for (int i = 0; i < this.BurstTargets.Length; i++)
        {
            B1Enums.ObjectTypeDef BurstTarget = this.BurstTargets[i];
            B1GlobalStaticValue.TempVector2.x = thisPosition.x;
            B1GlobalStaticValue.TempVector2.y = thisPosition.y;
            // AtkPos is a copy, which matters because TempVector2 is reused below for each
            // candidate's position.
            Vector2 AtkPos = B1GlobalStaticValue.TempVector2;

            B1ObjectManager.Instance.getObjects(BurstTarget, B1GlobalStaticValue.TempObjectList);
            for (int j = 0; j < B1GlobalStaticValue.TempObjectList.Count; j++)
            {
                B1ObjectStatus Candidate = B1GlobalStaticValue.TempObjectList[j] as B1ObjectStatus;
                if (Candidate.Invincible)
                {
                    continue;
                }

                B1BoundingBox bbox = Candidate.getCurrentBoundingBox();
                if (null == bbox)
                {
                    B1GlobalStaticValue.TempVector2.x = Candidate.GetCachedTransform().position.x;
                    B1GlobalStaticValue.TempVector2.y = Candidate.GetCachedTransform().position.y;
                    // Without a box the test is point distance: with radius 1, a target 0.8 away
                    // is hit and one 1.2 away is not.
                    if ((AtkPos - B1GlobalStaticValue.TempVector2).magnitude <= this.BurstRadius)
                    {
                        Candidate.Hitted(Atk, 0, Attacker);
                        // Damage is recorded under the root parent as an integer, dropping any
                        // fraction of Atk.
                        B1GlobalHelper.ScoreObject.AddDamageTotal(this.RootParent, Candidate, (int)this.Atk);
                    }
                }
                else if (B1CollisionHelper.BoxToCircle(AtkPos, bbox, this.BurstRadius))
                {
                    Candidate.Hitted(Atk, 0, Attacker);
                    B1GlobalHelper.ScoreObject.AddDamageTotal(this.RootParent, Candidate, (int)this.Atk);
                }
            }
        }
    }
}
