/*
 * Obstacle that takes damage like its base and hits back each player that strikes it, at most once
 * per 1/AtkSpeedPerSecond seconds per player.
 */
using UnityEngine;
using System.Collections.Generic;

public class B1ObstacleTriggerAttack : B1ObstacleBase
{
    /// <summary>
    /// Maps a player's GameID to the time its last counter-hit was due.
    /// </summary>
    private Dictionary<ulong, float> _trigerAttackDestPlayers = new Dictionary<ulong, float>();

    public B1ObstacleTriggerAttack()
        : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
        B1ObjectStatus rootParent = Attacker.RootParent as B1ObjectStatus;
        float Rate = B1GlobalHelper.ArmorToRatio(Armor, rootParent.Level);
        // Armor reduction happens before the invincibility check; HP is then floored, so HP 10
        // minus 3.4 damage leaves 6.
        nDamage -= Mathf.Max(1, Rate * nDamage);

        if (false == Invincible)
        {
            HP = Mathf.Max(0, Mathf.Floor(HP - nDamage));
        }

        if (0 >= HP)
        {
            IsDestroy = true;
            B1ObjectHelper.stopMoveScripts(gameObject);
        }
        else
        {
            Damage();
        }
        UpdateHealthBar();

        // 공격자가 Player 타입이고 공격 가능하면 데미지 입힘
        if (Attacker.IsPlayer() && Bullet != null)
        {
            if (!_trigerAttackDestPlayers.ContainsKey(Attacker.GameID))
            {
                // The counter-hit uses the first bullet's attack.
                Attacker.Hitted(Bullet[0].Atk, 0, this);

                _trigerAttackDestPlayers.Add(Attacker.GameID, Time.time);
            }
            else if (Time.time - _trigerAttackDestPlayers[Attacker.GameID] >= 1.0f / AtkSpeedPerSecond)
            {
                Attacker.Hitted(Bullet[0].Atk, 0, this);

                // With speed 2 the interval is 0.5: a first hit stored at 10.0 lets a hit at 10.6
                // qualify, which stores 10.5, so the next is allowed from 11.0.
                _trigerAttackDestPlayers[Attacker.GameID] += 1.0f / AtkSpeedPerSecond; // +=는 델타 틈을 줄인다.
            }
        }
    }
}
