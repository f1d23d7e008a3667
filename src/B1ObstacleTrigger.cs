/*
 * NPC-type obstacle that reacts to the first qualifying hit by spawning a configured prefab at its
 * own level; unless invincible, it also marks itself destroyed and is pushed back. Release clears
 * the one-shot flag so a pooled instance can trigger again.
 */
using UnityEngine;
/// <summary>
/// 부딪히면 효과를 내는 obstacle(데미지가 없음)
/// 기존 B1ObstacleBase 에서 상속 받지 않음
/// </summary>
public class B1ObstacleTrigger : B1NPC
{
    /// <summary>
    /// Only attackers of this object type can set off the trigger.
    /// </summary>
    [SerializeField]
    private B1Enums.ObjectTypeDef _triggerFromObjType = B1Enums.ObjectTypeDef.OTD_NONE;

    [SerializeField]
    private string _triggerSpawnObjPrefabName;

    /// <summary>
    /// Absolute y of the spawned object; x comes from this obstacle.
    /// </summary>
    [SerializeField]
    private float _triggerSpawnObjPosY;

    private bool _triggered = false;

    public B1ObstacleTrigger()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
        if (_triggered)
        {
            return;
        }

        if (!Attacker.IsTypeOf(_triggerFromObjType))
        {
            return;
        }

        if (!IsVisible)
        { // Visible 하지 않은 경우, 공격하지 않음
            return;
        }

        if (!Invincible)
        {
            // True only when the attacker is a B1Bullet_Player.
            bool IsPlayerBullet = (null == Attacker) ? false : (null != Attacker as B1Bullet_Player) ? true : false;
            IsDestroy = true;
            // Bullets with IgnoreLOI push with full force; others are reduced by LevelOfImmunity
            // times 0.0001, clamped to 0..1, so immunity 2500 turns a force of 4 into 3.
            if (IsPlayerBullet && ((B1Bullet_Player)Attacker).IgnoreLOI)
            {
                MoveBack(nPushForce, Vector3.zero, null);
            }
            else if (null != Attacker)
            {
                MoveBack(nPushForce - (nPushForce * Mathf.Clamp(LevelOfImmunity * 0.0001f, 0f, 1f)), Vector3.zero, null);
            }
            if (null != Attacker)
            {
                B1ObjectHelper.stopMoveScripts(gameObject);
            }
        }

        // Runs even for an invincible obstacle, which skips only the destroy and push-back.
        OnTrigger();
    }

    public void OnTrigger()
    {
        // Without a prefab name the method returns before setting _triggered, so later hits can
        // still reach here.
        if (string.IsNullOrEmpty(_triggerSpawnObjPrefabName))
        {
            return;
        }

        // 자신의 Level 에 맞는 오브젝트 생성
        B1GlobalStaticValue.TempVector3 = this.aqm.position;
        B1GlobalStaticValue.TempVector3.y = _triggerSpawnObjPosY;
        GameObject triggerObj = B1ObjectManager.Instance.ObjectWithoutInitial(_triggerSpawnObjPrefabName, B1GlobalStaticValue.TempVector3, Quaternion.identity);

        if (null != triggerObj)
        {
            B1Object obj = B1ObjectHelper.GetSafeComponent<B1Object>(triggerObj);
            if (null != obj)
            {
                B1ObjectStatus objStatus = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(triggerObj);
                // Level is set before Initialize so the spawned object starts at this obstacle's
                // level.
                objStatus.Level = this.Level;
                objStatus.Initialize();
            }
        }

        _triggered = true;
    }

    public override void Release(B1Object pureObj)
    {
        _triggered = false;
        base.Release(pureObj);
    }
}
