/*
 * Obstacle that loads its stats for the current spawn level from the data table, shows an HP bar,
 * and fires bullets on a timer. Awake reads HP, Atk, attack speed and per-bullet settings and
 * finds the HP sprites. Initialize turns attack speed into FireRate and starts CheckedAttack,
 * which waits until the obstacle is below y 14 and then starts Attack. Attack picks a bullet index
 * by weight every FireRate seconds and hands it to Fire, which spawns and configures the bullet.
 * Hitted applies armor and updates the bar, and Release restores attack speed from the pooled
 * source object.
 */
using UnityEngine;
using System.Collections;

public class B1ObstacleBase : B1AttackComponent
{
    /// <summary>
    /// The data node for this obstacle at the spawn level; when it is null the stats are left
    /// untouched.
    /// </summary>
    B1DataNode LevelNode = null;
    /// <summary>
    /// Per-bullet weights used to choose which bullet to fire, copied from the table's AtkRatio.
    /// </summary>
    ushort[] BulletRatio = null;

    /// <summary>
    /// Seconds between shots; stays at this large value until Initialize sees a positive attack
    /// speed, for example 2 per second gives 0.5.
    /// </summary>
    float FireRate = 99999.0f;

    UnityEngine.SpriteRenderer healthOutline = null;
    UnityEngine.SpriteRenderer healthBar = null;
    /// <summary>
    /// Full-HP scale of the bar, captured in Awake; the bar's x scale is this times HPRate.
    /// </summary>
    Vector3 healthScale;

    public float GetAtkSpeedPerSecond()
    {
        return AtkSpeedPerSecond;
    }

    IEnumerator CheckedAttack()
    {
        while (true)
        {
            // Checked once per frame; firing begins only after the obstacle has moved below y 14.
            if (transform.position.y < 14.0f)
            {
                StartCoroutine("Attack");
                break;
            }

            yield return B1GlobalStaticValue.frameWait;
        }
    }

    IEnumerator Attack()
    {
        while (true)
        {
            // The wait comes first, so the first shot happens one FireRate after the loop starts.
            yield return new WaitForSeconds(FireRate);
            if (IsDestroy)
            {
                break;
            }

            if (null == Bullet)
            {
                break;
            }

            int nIndex = 0;
            // With zero or one weight, bullet 0 is used; otherwise a weighted pick is made, and -1
            // stops the loop for good.
            if (null != BulletRatio && 1 < BulletRatio.Length)
            {
                nIndex = B1GlobalHelper.SelectIndexByProbability(BulletRatio);
                if (-1 == nIndex)
                {
                    break;
                }
            }

            // An index past the bullet array is skipped without ending the loop.
            if (Bullet.Length > nIndex)
            {
                StartCoroutine(Fire(nIndex));
            }
        }
    }

    IEnumerator Fire(int nIndex)
    {
        PrevFire();

        if (!IsDestroy)
        {
            Vector3 Pos = Vector3.zero;
            if (Bullet.Length > nIndex)
            {
                Pos = Bullet[nIndex].Data.Offset;
                if (!string.IsNullOrEmpty(Bullet[nIndex].Data.Obj))
                {
                    GameObject bullet = B1ObjectManager.Instance.ObjectWithoutInitial(Bullet[nIndex].Data.Obj, transform.position + Pos, Quaternion.identity);
                    if (null != bullet)
                    {
                        float fRange = Bullet[nIndex].Range;
                        // Only a positive range attaches a B1Destroy_Range with that range.
                        if (0f < fRange)
                        {
                            var destroyer = bullet.AddComponent<B1Destroy_Range>();
                            destroyer.Range = fRange;
                            destroyer.Initialize();
                        }
                        B1ObjectHelper.speedMoveScripts(bullet, Bullet[nIndex].MoveSpeed);

                        // Obstacle-type bullets inherit level and parent, get the parentAlarm
                        // command and their own attack; PostFire is called only for them.
                        B1ObstacleBase obs = B1ObjectHelper.GetSafeComponent<B1ObstacleBase>(bullet);
                        if (null != obs)
                        {
                            obs.Level = Level;
                            obs.Parent = this;
                            obs.HandlerCommand("parentAlarm");
                            obs.Atk = Bullet[nIndex].Atk;
                            // Attached bullets are parented to this transform and registered as
                            // children, so they move with the obstacle.
                            if (obs.Attach)
                            {
                                bullet.transform.parent = transform;
                                if (null != obs)
                                {
                                    AddChlid(obs);
                                }
                            }

                            PostFire(bullet);
                        }
                    }
                }
            }
        }
        yield return null;
    }

    public void UpdateHealthBar()
    {
        if (healthBar != null)
        {
            healthBar.GetComponent<Renderer>().enabled = !IsDestroy;
            // Example: x scale 2 and HPRate 0.25 give 0.5, and negative rates are clamped to 0;
            // both renderers are hidden once destroyed.
            healthBar.transform.localScale = new Vector3(healthScale.x * Mathf.Max(HPRate, 0), healthScale.y, healthScale.z);

            if (healthOutline != null)
            {
                healthOutline.GetComponent<Renderer>().enabled = !IsDestroy;
            }
        }
    }

    protected override void Awake()
    {
        Type = B1Enums.ObjectTypeDef.OTD_OBSTACLE;
        // Type and ObjectName are set first because the name builds the table query below.
        ObjectName = this.ToString();

        uint obstacleSpawnLevel = B1ObjectHelper.gLevelManager.GetCurrentObstacleSpawnLevel();
        // Selects the LevelNode whose Level equals the current obstacle spawn level, under the
        // Obstacle entry with this object's name.
        string strBuildIDx = B1StringHelper.StrBuilder.Append("ObstacleTable.Obstacle[@Name=").Append(ObjectName).Append("].LevelNode[@Level=").Append(obstacleSpawnLevel).Append("]").ToString();
        LevelNode = B1DataNodeHelper.GetNode(strBuildIDx);
        if (null != LevelNode)
        {
            HP = B1DataNodeHelper.GetFloatAttribute(LevelNode, "HP");
            Atk = B1DataNodeHelper.GetFloatAttribute(LevelNode, "Atk");

            AtkSpeedPerSecond = B1DataNodeHelper.GetFloatAttribute(LevelNode, "AtkSpeed");

            ushort[] AtkRatio = B1DataNodeHelper.GetUShortArrayAttribute(LevelNode, "AtkRatio");
            if (null != AtkRatio)
            {
                BulletRatio = new ushort[AtkRatio.Length];
                for (int i = 0; i < AtkRatio.Length; ++i)
                {
                    BulletRatio[i] = AtkRatio[i];
                }
            }

            if (null != Bullet && 0 < Bullet.Length)
            {
                float[] BulletAtk = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "BulletAtk");
                float[] Range = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "AtkRange");
                float[] BulletSpeed = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "BulletSpeed");
                if (null != BulletAtk && null != Range && null != BulletSpeed)
                {
                    // Per-bullet stats are applied only when the ratio, range, speed and bullet
                    // counts all match. This also requires BulletRatio to have been loaded.
                    if (null != BulletRatio &&
                        BulletRatio.Length == Range.Length &&
                        BulletRatio.Length == BulletSpeed.Length &&
                        BulletRatio.Length == Bullet.Length)
                    {
                        for (int j = 0; j < Bullet.Length; ++j)
                        {
                            Bullet[j].MoveSpeed = BulletSpeed[j];
                            Bullet[j].Ratio = BulletRatio[j];
                            Bullet[j].Range = Range[j];
                            Bullet[j].Atk = BulletAtk[j];
                        }
                    }
                }
            }
        }

        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform child = this.transform.GetChild(i);
            // Only the first child tagged HP is searched; its HPBar and HPOutline children are
            // stored and hidden until UpdateHealthBar shows them.
            if (string.Equals(child.tag, "HP"))
            {
                for (int j = 0; j < child.childCount; j++)
                {
                    if (string.Equals(child.GetChild(j).tag, "HPBar"))
                    {
                        healthBar = B1ObjectHelper.GetSafeComponent<UnityEngine.SpriteRenderer>(child.GetChild(j));
                        healthScale = healthBar.transform.localScale;
                        healthBar.GetComponent<Renderer>().enabled = false;
                    }
                    else if (string.Equals(child.GetChild(j).tag, "HPOutline"))
                    {
                        healthOutline = B1ObjectHelper.GetSafeComponent<UnityEngine.SpriteRenderer>(child.GetChild(j));
                        healthOutline.GetComponent<Renderer>().enabled = false;
                    }
                }
                break;
            }
        }

        // The base Awake runs after all stats and bar references are in place.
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

    public override void PrevFire()
    {
    }

    public override void PostFire(GameObject bullet)
    {


    }

    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
        if (false == Invincible)
        {
            // Armor is rated against the level of the attacker's root parent.
            B1ObjectStatus rootParent = Attacker.RootParent as B1ObjectStatus;
            float Rate = B1GlobalHelper.ArmorToRatio(Armor, rootParent.Level);
            // Subtracts at least 1: with a rate of 0.2, 10 damage loses 2 and deals 8, while 3
            // damage loses 1 and deals 2.
            nDamage -= Mathf.Max(1, Rate * nDamage);
            HP = Mathf.Max(0, HP - nDamage);
        }

        // Checked even while invincible, so an obstacle already at 0 HP is still marked destroyed
        // and its movement stopped.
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
    }

    public override void Cache()
    {
        base.Cache();
    }

    public override void Initialize()
    {
        if (AtkSpeedPerSecond > float.Epsilon)
        {
            // A speed of 0 or below leaves FireRate huge and starts no attack coroutine.
            FireRate = 1.0f / AtkSpeedPerSecond;
            StartCoroutine("CheckedAttack");
        }
        base.Initialize();
    }

    public override void Release(B1Object pureObj)
    {
        // Attack speed is restored from the pooled source object before the base release.
        AtkSpeedPerSecond = ((B1ObstacleBase)pureObj).AtkSpeedPerSecond;
        base.Release(pureObj);
    }
}
