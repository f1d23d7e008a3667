/*
 * Obstacle that slows a non-invincible player who touches it by adding its slow debuff to both the
 * floor and the move controller.
 */
using UnityEngine;

public class B1Obstacle_Pupplepoison : B1ObstacleBase
{
    [SerializeField]
    private B1AbnormalMoveSpeed SlowDebuff = null;

    public B1Obstacle_Pupplepoison()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// This override does not call the base Hitted, so the obstacle loses no HP here; both targets
    /// get the same key 4001u.
    /// </summary>
    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
        if (this.SlowDebuff != null && Attacker.IsPlayer() &&
            !Attacker.Invincible)
        {
            if (B1ObjectHelper.gFloor != null)
                B1ObjectHelper.gFloor.AddAbnormal(4001u,
                                                  this.SlowDebuff);

            if (B1ObjectHelper.gMoveController != null)
                B1ObjectHelper.gMoveController.AddAbnormal(4001u,
                                                           this.SlowDebuff);
        }
    }
}
