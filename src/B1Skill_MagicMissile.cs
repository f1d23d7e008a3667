/*
 * Launches a fan of guided missiles, one per angle in bulletAngle, all from this object's position
 * plus Bullet.Offset. Each missile is spawned through ObjectWithoutInitial. It receives Parent,
 * Atk, a base direction and a start direction rotated by its angle, and only then is it
 * initialized.
 */
using UnityEngine;

public class B1Skill_MagicMissile : B1ObjectStatus
{
    [SerializeField]
    B1ObjectSpawn Bullet;

    [SerializeField]
    Vector3 BaseDir = Vector3.up;

    /// <summary>
    /// Default fan: straight along BaseDir, then pairs at ±15° and ±30°, five missiles in all.
    /// </summary>
    [SerializeField]
    float[] bulletAngle = { 0.0f, 15.0f, -15.0f, 30.0f, -30.0f };

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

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
        Fire();
    }

    public override void Release(B1Object pureObj = null)
    {
        base.Release(pureObj);
    }
    #endregion Public Method

    void Fire()
    {
        if (bulletAngle == null)
            return;

        for (int i = 0; i < bulletAngle.Length; i++)
        {
            // The missile is created with ObjectWithoutInitial and initialized only after its
            // direction is set below.
            GameObject magicMissile = B1ObjectManager.Instance.ObjectWithoutInitial(Bullet.Obj,
              GetCachedTransform().position + Bullet.Offset, Quaternion.identity);

            if (magicMissile != null)
            {
                B1ObjectStatus bullet = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(magicMissile);

                if (bullet != null)
                {
                    bullet.Parent = Parent;
                    bullet.Atk = Atk;
                }

                B1GuidedBase magicMissileMove = B1ObjectHelper.GetSafeComponent<B1GuidedBase>(magicMissile);

                if (magicMissileMove != null)
                {
                    float angle = bulletAngle[i];
                    magicMissileMove.SetBaseDir(BaseDir);

                    // The angle turns BaseDir around the z axis, positive counter-clockwise: 15°
                    // from up gives about (−0.259, 0.966).
                    Vector3 moveDir = Quaternion.AngleAxis(angle, Vector3.forward) * BaseDir;

                    moveDir.Normalize();
                    magicMissileMove.SetMoveDir(moveDir);
                }
                bullet.Initialize();
            }
        }
    }
}
