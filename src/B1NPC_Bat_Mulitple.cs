/*
 * Marks several random spots from a fixed set of destinations and aims a multi-shot volley at
 * them. PrevFire shuffles the destination indices, takes the first TargetCount of them and spawns
 * a target decal at each. PostFire then gives the i-th bullet of the volley the i-th chosen
 * destination, the matching decal and the attack of the current fire index. PrevFire must run
 * before PostFire for the same volley, because PostFire reads the shuffled order and the newest
 * decals. Decals are pooled objects tracked in Ins_TargetDecal until the NPC is destroyed or
 * released.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class B1NPC_Bat_Mulitple : B1NPC
{
    [SerializeField]
    private B1ObjectSpawn TargetDecal;

    [SerializeField]
    private Vector2[] Destinations;

    [SerializeField]
    private int TargetCount = 4;

    /// <summary>
    /// Decals spawned by PrevFire, in order; PostFire reads the last TargetCount entries as the
    /// markers for the current volley.
    /// </summary>
    List<GameObject> Ins_TargetDecal = new List<GameObject>();

    /// <summary>
    /// Indices into Destinations, reused across volleys; after PrevFire its first TargetCount
    /// entries are the chosen destinations.
    /// </summary>
    List<int> DestIndexCadidates = new List<int>();

    /// <summary>
    /// Returns every tracked decal to the object manager and empties the list, so no marker
    /// outlives the NPC.
    /// </summary>
    void RemoveDecal()
    {
        for(int i = 0; i < Ins_TargetDecal.Count; ++i)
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
        // Clears the decals once the NPC is flagged destroyed, before the base update runs.
        if(IsDestroy)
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
        RemoveDecal();

        base.Release(pureObj);
    }

    public override void PrevFire()
    {
        // Resets the candidate list to 0..Length-1, growing it on the first call and overwriting
        // entries afterwards so the list is not rebuilt each volley.
        for (int i = 0; i < Destinations.Length; i++)
        {
            if (DestIndexCadidates.Count <= i)
            {
                DestIndexCadidates.Add(i);
            }
            else
            {
                DestIndexCadidates[i] = i;
            }
        }

        int validIndex = 0;

        // Partial Fisher-Yates shuffle: slot i swaps with a random slot from i onward, so the
        // first TargetCount slots hold distinct random destinations; the loop stops early when
        // there are fewer destinations than TargetCount.
        for (int i = 0; i < TargetCount; i++)
        {
            if(DestIndexCadidates.Count <= i)
            {
                break;
            }
            // The int overload of Random.Range excludes its max, so passing Count lets every
            // remaining candidate be drawn; with 4 candidates, randIndex is in [i, 3].
            int randIndex = UnityEngine.Random.Range(validIndex, DestIndexCadidates.Count);
            int temp = DestIndexCadidates[i];
            DestIndexCadidates[i] = DestIndexCadidates[randIndex];
            DestIndexCadidates[randIndex] = temp;
            validIndex++;
        }

        for (int i = 0; i < TargetCount; i++)
        {
            if(i < DestIndexCadidates.Count)
            {
                B1GlobalStaticValue.TempVector3.x = Destinations[DestIndexCadidates[i]].x;
                B1GlobalStaticValue.TempVector3.y = Destinations[DestIndexCadidates[i]].y;
                B1GlobalStaticValue.TempVector3.z = 0;

                // Spawns a decal at the chosen destination with z set to 0; failed spawns are
                // skipped, so the list can gain fewer than TargetCount new entries.
                GameObject obj = B1ObjectManager.Instance.InitialObject(TargetDecal.Obj, new Vector3(Destinations[DestIndexCadidates[i]].x, Destinations[DestIndexCadidates[i]].y, 0), Quaternion.identity);
                if (null != obj)
                {
                    Ins_TargetDecal.Add(obj);
                }
            }
        }
    }

    public override void PostFire(GameObject bullet)
    {
        B1Bullet_NPCMultiShot multiShot = B1ObjectHelper.GetSafeComponent<B1Bullet_NPCMultiShot>(bullet);
        if (null != multiShot)
        {
            // Assigns targets only when the volley has exactly one bullet per target and enough
            // destinations were shuffled; otherwise the bullets keep their own settings.
            if (TargetCount != multiShot.BulletGameObjs.Count || TargetCount > DestIndexCadidates.Count)
            {
                return;
            }
            for (int i = 0; i < multiShot.BulletGameObjs.Count; ++i)
            {
                if (i < DestIndexCadidates.Count)
                {
                    // Picks the newest decals: with 8 tracked decals and TargetCount 4, bullets
                    // 0..3 get decals 4..7.
                    int targetDecalIndex = Ins_TargetDecal.Count - TargetCount + i;

                    if (targetDecalIndex >= 0 &&
                        targetDecalIndex < Ins_TargetDecal.Count &&
                        GetCurrentFireIndex() < Bullet.Length
                    )
                    {
                        B1ExplodeThrow throwSpawn = B1ObjectHelper.GetSafeComponent<B1ExplodeThrow>(multiShot.BulletGameObjs[i]);
                        if (null != throwSpawn)
                        {
                            throwSpawn.Destinationprop = Destinations[DestIndexCadidates[i]];
                            throwSpawn.TargetDecalprop = Ins_TargetDecal[targetDecalIndex];
                            throwSpawn.Damage = Bullet[GetCurrentFireIndex()].Atk;
                        }
                    }
                }
            }
        }
    }
}
