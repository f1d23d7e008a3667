/*
 * Boss NPC that, on Initialize, waits DimensionSpawnTime seconds and then spawns the Dimension
 * object at the fixed world position DimensionSpawnPos, registering it as a child object. Release
 * returns that object to the object manager and clears the reference, so a reused boss spawns it
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
Boss Monster : Skeleton King
*/
public class B1NPC_Skeleton_King : B1NPC
{
    public string Dimension;
    public float DimensionSpawnTime;
    public Vector3 DimensionSpawnPos;
    private GameObject DimensionIns;

    // Use this for initialization
    protected override void Awake ()
    {
        base.Awake ();
    }

    // Use this for initialization
    protected override void OnEnable ()
    {
        base.OnEnable ();
    }

    // Update is called once per frame
    protected override void Update ()
    {
        base.Update ();
    }
    public override void Cache ()
    {
        if(!string.IsNullOrEmpty(Dimension))
        {
            B1ObjectHelper.gCacheManager.Load(Dimension, B1Enums.RESOURCEPATH.PATH_NPC);
        }
        base.Cache ();
    }

    public override void Initialize ()
    {
        // Once DimensionIns exists, later Initialize calls do not spawn a second one.
        if (Dimension != null && DimensionIns == null)
        {
            StartCoroutine ("SpawnDimension");
        }

        base.Initialize ();
    }

    public override void Release (B1Object pureObj)
    {
        if(DimensionIns != null)
        {
            B1ObjectManager.Instance.ReleaseObject(DimensionIns);
            DimensionIns = null;
        }

        base.Release (pureObj);
    }

    IEnumerator SpawnDimension()
    {
        yield return new WaitForSeconds(DimensionSpawnTime);
        // The position is absolute, not relative to the boss.
        DimensionIns = B1ObjectManager.Instance.InitialObject(Dimension, DimensionSpawnPos, Quaternion.identity);

        if (DimensionIns != null)
        {
            AddChlid(B1ObjectHelper.GetSafeComponent<B1Object>(DimensionIns));
        }
    }
}
