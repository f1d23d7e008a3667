/*
 * Charges for EnergyCollectTime, then releases the Bullets entries in order, SlashTermTimeSec
 * apart. CollectEnergy requests invincibility and its effect for the root player during the
 * charge. Each spawned slash gets Parent and an equal, rounded-down share of Atk. A slash flagged
 * Attach is parented under RootParent and registered as this skill's child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Skill_MultiSlash : B1ObjectStatus
{
    public B1ObjectSpawn[] Bullets;

    public float EnergyCollectTime = 3.0f; // 칼 발사 차징 시간
    public float StopAttackDuration = 3.0f; // 공격 정지 시간
    public float PushForce = 10.0f; // LevlOfImmunity의 0의 경우 충격력 계수.
    public float PushDelayTime = 0.3f;
    public float AffectForceMinX = 0.1f; // X축중심에서 PushForce가 줄어드는 최소 계수.
    public float AffectForceMinY = 0.25f; // Y축중심에서 PushForce가 줄어드는 최소 계수
    public Vector2 _SlashCollisionMin = Vector2.zero;
    public Vector2 _SlashCollisionMax = Vector2.zero;
    public float SlashTermTimeSec = 0.75f;

    #region MonoBehaviour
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
        base.Update();
    }
    #endregion MonoBehaviour

    #region Public Method
    public override void Cache()
    {
        for (int i = 0; i < Bullets.Length; i++)
        {
            // Entries with an empty Obj are skipped here and at spawn time.
            if (!string.IsNullOrEmpty(Bullets[i].Obj))
                B1ObjectHelper.gCacheManager.Load(Bullets[i].Obj, Bullets[i].Path);
        }
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();

        StartCoroutine("CollectEnergy");
    }

    public override void Release(B1Object pureObj = null)
    {
        base.Release(pureObj);
    }
    #endregion Public Method

    IEnumerator CollectEnergy()
    {
        B1Player player = RootParent as B1Player;
        B1ObjectHelper.gPlayerController.Invincible(player, EnergyCollectTime, true);
        B1ObjectHelper.gPlayerController.InvincibleEffect(player, EnergyCollectTime);

        yield return new WaitForSeconds(EnergyCollectTime);

        for (int i = 0; i < Bullets.Length; i++)
        {
            if (!string.IsNullOrEmpty(Bullets[i].Obj))
            {
                GameObject obj = B1ObjectManager.Instance.InitialObject(Bullets[i].Obj, transform.position + Bullets[i].Offset, Quaternion.identity);

                if (obj != null)
                {
                    B1ObjectStatus bullet = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(obj);

                    if (bullet != null)
                    {
                        bullet.Parent = Parent;
                        // Atk is split evenly and floored: Atk 100 over 3 entries gives 33 per
                        // slash, 99 in total. Empty entries still count toward the divisor.
                        bullet.Atk = Mathf.Floor(Atk / Bullets.Length);

                        if (bullet.Attach == true)
                        {
                            bullet.GetCachedTransform().parent = RootParent.transform;
                            
                            if (bullet != null)
                                this.AddChlid(bullet);
                        }
                    }
                }
            }
            // This wait follows every entry, including skipped ones and the last. With the
            // defaults and 3 entries, slashes land at 3.0, 3.75 and 4.5 s, and the coroutine ends
            // at 5.25 s.
            yield return new WaitForSeconds(SlashTermTimeSec);
        }
    }
}
