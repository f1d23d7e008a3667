/*
 * Charges for EnergyCollectTime, then releases one slash object. CollectEnergy asks the player
 * controller to make the root player invincible, with its effect, for the charge time. It then
 * spawns Bullet at this object's position plus Bullet.Offset and passes on Parent and Atk. A slash
 * flagged Attach is parented under RootParent's transform and registered as this skill's child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Skill_MoonSlash : B1ObjectStatus
{
    public B1ObjectSpawn Bullet = null; // Note : Slash 오브젝트.

    public float EnergyCollectTime = 3.0f; // 칼 발사 차징 시간
    public float PushForce = 10.0f; // LevlOfImmunity의 0의 경우 충격력 계수.
    public float PushDelayTime = 0.3f;
    public float AffectForceMinX = 0.1f; // X축중심에서 PushForce가 줄어드는 최소 계수.
    public float AffectForceMinY = 0.25f; // Y축중심에서 PushForce가 줄어드는 최소 계수

    public Vector2 _SlashCollisionMin = Vector2.zero;
    public Vector2 _SlashCollisionMax = Vector2.zero;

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
        if (Bullet != null && !string.IsNullOrEmpty(Bullet.Obj))
            B1ObjectHelper.gCacheManager.Load(Bullet.Obj, Bullet.Path);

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

    #region IEnumerator
    IEnumerator CollectEnergy()
    {
        B1Player player = RootParent as B1Player;
        // Invincibility and its effect are requested for exactly EnergyCollectTime, which is also
        // how long the wait below lasts.
        B1ObjectHelper.gPlayerController.Invincible(player, EnergyCollectTime, true);
        B1ObjectHelper.gPlayerController.InvincibleEffect(player, EnergyCollectTime);

        yield return new WaitForSeconds(EnergyCollectTime);

        if (Bullet != null && !string.IsNullOrEmpty(Bullet.Obj))
        {
            // The spawn position is read after the wait, so it follows where this object is by
            // then.
            GameObject obj = B1ObjectManager.Instance.InitialObject(Bullet.Obj, transform.position + Bullet.Offset, Quaternion.identity);

            if (obj != null)
            {
                B1ObjectStatus bullet = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(obj);

                if (bullet != null)
                {
                    bullet.Parent = Parent;
                    bullet.Atk = Atk;

                    // An attached slash follows RootParent's transform; AddChlid also registers it
                    // as a child of this skill.
                    if (bullet.Attach == true)
                    {
                        bullet.transform.parent = RootParent.transform;

                        if (bullet != null)
                            this.AddChlid(bullet);
                    }
                }
            }
        }
    }
    #endregion IEnumerator
}
