/*
 * Skill that drops bullets one at a time onto preset destinations chosen in random order. Cache
 * preloads the bullet prefab, and Initialize shuffles destination indices and starts Fire. Fire
 * waits StartFireFrame/30 seconds, then spawns a bullet at the next shuffled destination every
 * FireRate seconds until BulletCount shots are used up. Each bullet takes this skill's parent and
 * attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 폭격 지원
public class B1Skill_BombingSupport : B1ObjectStatus
{
    [SerializeField]
    public B1ObjectSpawn Bullet;
    [SerializeField]
    Vector2[] Destinations;
    [SerializeField]
    public float FireRate = 0.5f;
    int RemainBulletCount;
    [SerializeField]
    public int BulletCount;
    /// <summary>
    /// Divided by 30 to get the delay before the first shot: 5 gives about 0.167 seconds.
    /// </summary>
    public float StartFireFrame = 5;
    /// <summary>
    /// Reused across pooled uses: entries are overwritten and only appended when the list is too
    /// short.
    /// </summary>
    internal List<int> DestIndexCadidates = new List<int>();
    internal Vector3 _destPosTemp = Vector3.zero;

    public B1Skill_BombingSupport()
        : base()
    { }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Cache()
    {
        if (null != Bullet && !string.IsNullOrEmpty(Bullet.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(Bullet.Obj, Bullet.Path, false);
        }
        base.Cache();
    }

    /// <summary>
    /// Fills the candidates with 0..n-1 and partly shuffles the first BulletCount entries, so the
    /// targets differ. Random.Range with ints excludes its upper bound, so Count lets any entry be
    /// picked as a swap source.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // Starting Fire before the shuffle works because Fire's first step is a wait, so the list
        // is ready before any shot.
        StartCoroutine("Fire");

        for (int i = 0; i < this.Destinations.Length; i++)
        {
            if (this.DestIndexCadidates.Count <= i)
            {
                this.DestIndexCadidates.Add(i);
            }
            else
            {
                this.DestIndexCadidates[i] = i;
            }
        }
        int count = 0;
        for (int i = 0; i < this.BulletCount; i++)
        {
            if (this.DestIndexCadidates.Count <= i)
                break;
            int r = Random.Range(0, this.DestIndexCadidates.Count);
            int temp = this.DestIndexCadidates[i];
            this.DestIndexCadidates[i] = this.DestIndexCadidates[r];
            this.DestIndexCadidates[r] = temp;
            count++;
        }

        // The shot counter is reset here and in Release.
        RemainBulletCount = BulletCount;
    }

    public override void Release(B1Object pureObj)
    {
        RemainBulletCount = BulletCount;

        base.Release(pureObj);
    }

    IEnumerator Fire()
    {
        yield return new WaitForSeconds(StartFireFrame / 30.0f);
        int destIndex = 0;

        while (true)
        {
            if (0 >= RemainBulletCount)
            {
                break;
            }

            if (null != Bullet && !string.IsNullOrEmpty(Bullet.Obj))
            {
                // Destinations can run out before shots do: BulletCount 5 with 3 destinations
                // spawns 3 bullets but still loops 5 times.
                if (destIndex < this.DestIndexCadidates.Count)
                {
                    // The Vector2 destination becomes a Vector3 with z 0, then takes this object's
                    // z.
                    B1GlobalStaticValue.TempVector3 = Destinations[this.DestIndexCadidates[destIndex]];
                    B1GlobalStaticValue.TempVector3.z = transform.position.z;
                    this._destPosTemp = B1GlobalStaticValue.TempVector3;

                    GameObject bulletObj = B1ObjectManager.Instance.InitialObject(Bullet.Obj, B1GlobalStaticValue.TempVector3, Quaternion.identity);
                    destIndex++;
                    if (null != bulletObj)
                    {
                        B1ObjectStatus bulletStatus = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(bulletObj);
                        if (null != bulletStatus)
                        {
                            // Bullets belong to this skill's parent, not to the skill itself, and
                            // reuse its attack value.
                            bulletStatus.Parent = Parent;
                            bulletStatus.Atk = Atk;

                            // The bullet spawns at the destination and is then placed at
                            // _destPosTemp, which holds that same destination.
                            bulletStatus.GetCachedTransform().position = this._destPosTemp;
                        }
                    }
                }
            }

            // Counted even when nothing was spawned, so a missing prefab still ends the loop after
            // BulletCount passes.
            RemainBulletCount--;

            // Breaking here skips the wait after the last shot.
            if (0 >= RemainBulletCount)
            {
                break;
            }

            yield return new WaitForSeconds(FireRate);
        }
    }
}
