/*
 * Boss NPC that, before each shot, picks a random entry from Destinations and spawns a target
 * decal there. After firing, it gives an exploding projectile that destination, the newest decal
 * and the current bullet's attack. Spawned decals are tracked so they can be returned to the
 * object manager when the boss is destroyed or released.
 */
using UnityEngine;
using System.Collections.Generic;

/*
Boss Monster - Bat
*/
public class B1NPC_Bat : B1NPC
{
    [SerializeField]
    B1ObjectSpawn TargetDecal = null;
    [SerializeField]
    Vector2[] Destinations = null;

    /// <summary>
    /// Index into Destinations chosen by the last PrevFire; -1 means none has been chosen yet or
    /// Release has reset it.
    /// </summary>
    int nIndex = -1;
    List<GameObject> Ins_TargetDecal = new List<GameObject>();

    void RemoveDecal()
    {
        for (int i = 0; i < Ins_TargetDecal.Count; i++)
        {
            GameObject obj = Ins_TargetDecal[i];
            B1ObjectManager.Instance.ReleaseObject(obj);
        }
        Ins_TargetDecal.Clear();
    }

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
        if(IsDestroy == true)
        {
            // Decals are cleared on every frame while IsDestroy is set, so none outlive a
            // destroyed boss.
            RemoveDecal();
        }

        base.Update ();
    }
    public override void Cache ()
    {
        if(TargetDecal != null && !string.IsNullOrEmpty(TargetDecal.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(TargetDecal.Obj, TargetDecal.Path);
        }
        base.Cache ();
    }

    public override void Initialize ()
    {
        base.Initialize ();
    }

    public override void Release (B1Object pureObj)
    {
        nIndex = -1;
        RemoveDecal();
        base.Release (pureObj);
    }
    public override void PrevFire ()
    {
        if (Destinations.Length > 0)
        {
            nIndex = UnityEngine.Random.Range(0, Destinations.Length);
        }

        if (nIndex > -1 && TargetDecal != null && !string.IsNullOrEmpty(TargetDecal.Obj))
        {
            // The Vector2 destination is widened to a Vector3 with z forced to 0.
            B1GlobalStaticValue.TempVector3 = Destinations[nIndex];
            B1GlobalStaticValue.TempVector3.z = 0f;
            GameObject goTargetDecal = B1ObjectManager.Instance.InitialObject(TargetDecal.Obj, B1GlobalStaticValue.TempVector3, Quaternion.identity);
            if (goTargetDecal != null)
            {
                Ins_TargetDecal.Add(goTargetDecal);
            }
        }
    }
    public override void PostFire (GameObject bullet)
    {
        B1ExplodeThrow explodeProjectile = B1ObjectHelper.GetSafeComponent<B1ExplodeThrow>(bullet);
        if(explodeProjectile != null)
        {
            if(nIndex > -1)
            {
                explodeProjectile.Destinationprop = Destinations[nIndex];
            }
            // Only the most recently added decal goes to the projectile; earlier ones stay in the
            // list until RemoveDecal.
            explodeProjectile.TargetDecalprop = Ins_TargetDecal.Count == 0 ? null : Ins_TargetDecal[Ins_TargetDecal.Count - 1];
            explodeProjectile.Damage = Bullet[GetCurrentFireIndex()].Atk;
        }
    }
}
