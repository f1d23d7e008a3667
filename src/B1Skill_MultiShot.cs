/*
 * Fires a straight-line spread of bullets, one per angle in _bulletAngle, all starting at this
 * object's position plus Bullet.Offset. Each bullet receives Parent and Atk. It gets a
 * B1Move_Normal mover, adding one if none is present, and that mover is turned to its angle and
 * given a direction and _bulletSpeed.
 */
using UnityEngine;

public class B1Skill_MultiShot : B1ObjectStatus
{
    [SerializeField]
    B1ObjectSpawn Bullet;

    Vector3 _skillStartEffectPos = Vector3.zero;

    [SerializeField]
    Vector3 BaseDir = Vector3.up;

    [SerializeField]
    float _bulletSpeed = 1.0f; // 직선 이동속도.

    [SerializeField]
    float[] _bulletAngle = { 0.0f, 15.0f, -15.0f, 30.0f, -30.0f };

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
        // With a null or empty angle list, nothing is spawned.
        if (_bulletAngle == null ||
            _bulletAngle.Length == 0)
            return;

        for (int i = 0; i < _bulletAngle.Length; i++)
        {
            GameObject multishotObj = B1ObjectManager.Instance.InitialObject(Bullet.Obj, GetCachedTransform().position + Bullet.Offset,
                                                                    Quaternion.identity);

            if (multishotObj != null)
            {
                B1ObjectStatus multi = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(multishotObj);
                if (multi != null)
                {
                    multi.Parent = Parent;
                    multi.Atk = Atk;
                }

                B1Move_Normal multiMove = B1ObjectHelper.GetSafeComponent<B1Move_Normal>(multishotObj);
                // The mover is added at run time when the bullet prefab has none, so every spawned
                // bullet gets straight-line movement.
                if (multiMove == null)
                    multiMove = multishotObj.AddComponent<B1Move_Normal>();

                float angle = _bulletAngle[i];
                // The sprite's rotation and its move direction use the same angle around z, so the
                // bullet faces the way it flies: 30° turns BaseDir up to about (−0.5, 0.866).
                multiMove.GetCachedTransform().rotation = Quaternion.Euler(0, 0, angle);
                multiMove.MoveDir = (Vector3)(Quaternion.AngleAxis(angle, Vector3.forward) * BaseDir);
                multiMove.MoveSpeed = _bulletSpeed;
            }
        }
    }
}
