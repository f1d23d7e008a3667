/*
 * Runs a character's firing, health bar and damage, death and push reactions on top of
 * B1AttackComponent. The first Initialize finds the health bar sprites among child objects and
 * adds the action components, configured from the serialized fields. The Fire coroutine waits
 * until the skeleton's attack animation reaches FireRateCorrectionTime, then spawns one bullet for
 * the given index. It copies that Bullet entry's stats onto the bullet's B1ObjectStatus and calls
 * the PrevFire, PrevFireBulletInitialize and PostFire hooks around the spawn. Damage, Death and
 * MoveBack pass through to the added action components, and Release hides the health bar before
 * the base release runs.
 */
using System.Collections;
using UnityEngine;

public class B1CharacterBase : B1AttackComponent
{
    [SerializeField]
    private string reflectionAnimation;

    /// <summary>
    /// Seconds into the attack animation at which the bullet is spawned. Fire waits this long,
    /// divided by PlayBack, and then checks the track time against it.
    /// </summary>
    protected float FireRateCorrectionTime;

    protected B1CharacterActionDamage actionDamage;

    protected B1CharacterActionDeath actionDeath;

    protected B1CharacterActionPush actionPush;

    [SerializeField]
    private float damageRigidityTime = 0.05f;

    [SerializeField]
    private bool damageIsColor = true;

    [SerializeField]
    private Color damageColor = new Color(1f, 176f / 255f, 176f / 255f, 1f);

    [SerializeField]
    private float damageColorSpawnTime;

    [SerializeField]
    private float damageColorRetainTime = 0.2f;

    [SerializeField]
    private string deathAnimation = "Dead";

    [SerializeField]
    private float deathDestroyTime = -1f;

    [SerializeField]
    private B1ObjectSpawn death;

    [SerializeField]
    private float deathObjectSpawnTime;

    [SerializeField]
    protected string SpawnAnimation = "Spawn";

    [SerializeField]
    protected string MoveAnimation = "Walk";

    [SerializeField]
    protected float BodyAtkSpeedPerSecond;

    private SpriteRenderer healthOutline;

    private Transform healthOutlineTransform;

    private SpriteRenderer healthBar;

    private Transform healthBarTransform;

    private Vector3 healthScale;

    protected Transform _hpObjectTransform;

    protected float FireRate = 99999f;

    protected float PlayBack = 1f;

    protected float attackAnimDuration = 1f;

    private bool _oneTimeInit;

    /// <summary>
    /// -1 means no Fire coroutine is running. Fire sets it at the start and resets it at the end,
    /// and both PlayBackRate and GetCurrentFireIndex read it.
    /// </summary>
    private int nCurrIndex = -1;

    public int GetCurrentFireIndex()
    {
        return nCurrIndex;
    }

    public float GetBodyAtkSpeedPerSecond()
    {
        return BodyAtkSpeedPerSecond;
    }

    public float GetAtkSpeedPerSecond()
    {
        return AtkSpeedPerSecond;
    }

    /// <summary>
    /// The active bullet's PlayBackSpeed divided by its PlayBackSpeedMag entry, so 1.5 / 1 gives
    /// 1.5. It falls back to 1 when no Fire is running or the index lies outside Bullet.
    /// </summary>
    public float PlayBackRate
    {
        get
        {
            if (nCurrIndex > -1 && Bullet.Length > nCurrIndex)
            {
                return Bullet[nCurrIndex].PlayBackSpeed / PlayBackSpeedMag[nCurrIndex];
            }
            return 1f;
        }
    }

    /// <summary>
    /// The null checks mean each action component is added at most once, and the serialized tuning
    /// is copied into it only at that time. The death action is created only when a death animation
    /// name or a death spawn object is set.
    /// </summary>
    private void setupActionProperty()
    {
        if (actionDamage == null)
        {
            actionDamage = base.gameObject.AddComponent<B1CharacterActionDamage>();
            actionDamage.RigidityTime = damageRigidityTime;
            actionDamage.IsColor = damageIsColor;
            actionDamage.newColor = damageColor;
            actionDamage.ColorSpawnTime = damageColorSpawnTime;
            actionDamage.ColorRetainTime = damageColorRetainTime;
        }
        if ((!string.IsNullOrEmpty(deathAnimation) || death.Obj != null) && actionDeath == null)
        {
            actionDeath = base.gameObject.AddComponent<B1CharacterActionDeath>();
            actionDeath.Animation = deathAnimation;
            actionDeath.spawnObject = death.Obj;
            actionDeath.ObjectOffset = death.Offset;
            actionDeath.ObjectSpawnTime = deathObjectSpawnTime;
            actionDeath.DestroyTime = deathDestroyTime;
        }
    }

    /// <summary>
    /// Records the index and calls PrevFire, then waits. After that it polls every frame until
    /// track 0's time modulo attackAnimDuration reaches FireRateCorrectionTime minus a small
    /// tolerance. For example, with duration 1 and correction 0.5, a track time of 1.3 gives 0.3
    /// and keeps waiting, while 1.49 gives 0.49 and fires. It spawns at most one bullet, then
    /// breaks, and the loop also stops once IsDestroy is set.
    /// </summary>
    protected IEnumerator Fire(int nIndex)
    {
        nCurrIndex = nIndex;
        PrevFire();
        yield return new WaitForSeconds(FireRateCorrectionTime / PlayBack);
        while (!IsDestroy)
        {
            float nTrackTime = Skel.state.GetCurrent(0).TrackTime;
            if (nTrackTime % attackAnimDuration < FireRateCorrectionTime - 0.020833334f)
            {
                yield return B1GlobalStaticValue.frameWait;
                continue;
            }
            Vector3 vOffset = Vector3.zero;
            // If the index lies outside Bullet or the entry has no object name, nothing spawns,
            // but nCurrIndex is still reset afterwards.
            if (Bullet.Length > nIndex)
            {
                vOffset = Bullet[nIndex].Data.Offset;
                if (!string.IsNullOrEmpty(Bullet[nIndex].Data.Obj))
                {
                    // The bullet spawns at aqm plus the entry's offset, using this object's
                    // rotation. It is fetched without initialization, so status.Initialize is
                    // called below only after the stats are copied.
                    GameObject bullet = B1ObjectManager.Instance.ObjectWithoutInitial(Bullet[nIndex].Data.Obj, aqm.position + vOffset, base.transform.rotation);
                    if (bullet != null)
                    {
                        float nRange = Bullet[nIndex].Range;
                        // A positive Range makes sure a B1Destroy_Range is present, adding one if
                        // needed, and initializes it with that range. A zero or negative Range
                        // leaves the bullet without one.
                        if (nRange > 0f)
                        {
                            B1Destroy_Range B1Dr = bullet.GetComponent<B1Destroy_Range>();
                            if (B1Dr == null)
                            {
                                B1Dr = bullet.AddComponent<B1Destroy_Range>();
                            }
                            B1Dr.Range = nRange;
                            B1Dr.Initialize();
                        }
                        B1ObjectHelper.speedMoveScripts(bullet, Bullet[nIndex].MoveSpeed);
                        B1ObjectStatus status = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(bullet);
                        if (status != null)
                        {
                            // The parent link, level, attack and speed must be set before
                            // status.Initialize runs below, so that initialization sees them.
                            status.Parent = this;
                            status.HandlerCommand("parentAlarm");
                            status.Level = Level;
                            status.AtkSpeedPerSecond = Bullet[nIndex].AtkSpeed;
                            status.Atk = Bullet[nIndex].Atk;
                            B1BulletBase bullet2 = status as B1BulletBase;
                            if (bullet2 != null)
                            {
                                bullet2.PushForce = Bullet[nIndex].PushForce;
                                bullet2.PushForceRatio = Bullet[nIndex].PushForceRatio;
                                // Scales the bullet's own AnimationSpeed by the same ratio that
                                // PlayBackRate reports.
                                bullet2.BulletPlayBackSpeed = bullet2.AnimationSpeed * (Bullet[nIndex].PlayBackSpeed / PlayBackSpeedMag[nIndex]);
                            }
                            PrevFireBulletInitialize(status);
                            status.Initialize();
                            // An attached bullet is reparented under aqm so it follows it. It is
                            // then stored as AttachObject and registered as a child.
                            if (status.Attach)
                            {
                                status.GetCachedTransform().parent = aqm;
                                AttachObject = bullet;
                                if (status != null)
                                {
                                    AddChlid(status);
                                }
                            }
                            PostFire(bullet);
                        }
                    }
                }
            }
            break;
        }
        // Resetting to -1 makes PlayBackRate return 1 again.
        nCurrIndex = -1;
    }

    public bool IsReflection()
    {
        // True only when a reflection animation is configured and the skeleton is currently
        // playing exactly that animation.
        if (!string.IsNullOrEmpty(reflectionAnimation) && string.Equals(Skel.AnimationName, reflectionAnimation))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scales the bar's x by HPRate, clamped at 0, relative to the full scale captured in
    /// Initialize. For example, a scale x of 2 with HP 30 of 120 gives 0.5. The bar and outline are
    /// hidden once the object is destroyed, and the value is written through the shared static
    /// TempVector3.
    /// </summary>
    public void UpdateHealthBar()
    {
        if (healthBar != null)
        {
            B1GlobalStaticValue.TempVector3 = healthScale;
            B1GlobalStaticValue.TempVector3.x *= Mathf.Max(HPRate, 0f);
            healthBar.enabled = !IsDestroy;
            healthBarTransform.localScale = B1GlobalStaticValue.TempVector3;
            if (healthOutline != null)
            {
                healthOutline.enabled = !IsDestroy;
            }
        }
    }

    public void HideHealthBar()
    {
        if (healthBar != null)
        {
            healthBar.enabled = false;
        }
        if (healthOutline != null)
        {
            healthOutline.enabled = false;
        }
    }

    public void ShowHealthBar()
    {
        if (healthBar != null)
        {
            // The bar stays hidden at full health and shows only once HP differs from MaxHP.
            healthBar.enabled = ((HP != MaxHP) ? true : false);
        }
        if (healthOutline != null)
        {
            healthOutline.enabled = ((HP != MaxHP) ? true : false);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Falls back to a default death sound name when none is configured. This runs after
        // base.Awake.
        if (string.IsNullOrEmpty(DeathSoundName))
        {
            DeathSoundName = "MonsterDead";
        }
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

    /// <summary>
    /// If either side ignores the other's type, it returns true with no exchange. Otherwise each
    /// side is hit with the other's Atk and zero push, a damage object is spawned, and the result
    /// is whether this object still has HP above 0. Hitted is empty in this class, so any HP change
    /// comes from overrides.
    /// </summary>
    public override bool DoAttack(B1ObjectStatus Target)
    {
        if (Target.IsIgnoreObjectType(Type) || IsIgnoreObjectType(Target.Type))
        {
            return true;
        }
        Hitted(Target.Atk, 0f, Target);
        Target.Hitted(Atk, 0f, this);
        B1ObjectHelper.SpawnDamageObject(this, Target);
        return (HP > 0f) ? true : false;
    }

    public override void Damage()
    {
        if ((bool)actionDamage)
        {
            actionDamage.Activate();
        }

        HandlerCommand("Damaged");
    }

    /// <summary>
    /// When a death action exists, it is activated and IsPlayingDeathScript is set. The return
    /// value is true only in that case, even though the sound and both commands run either way.
    /// </summary>
    public override bool Death()
    {
        if ((bool)actionDeath)
        {
            actionDeath.Activate();
            IsPlayingDeathScript = true;
        }
        MonoSingleton<B1SoundManager>.Instance.PlaySound(DeathSoundName);
        HandlerCommand("actionDeath");
        HandlerCommand("checkKill");
        return (actionDeath != null) ? true : false;
    }

    /// <summary>
    /// Does nothing unless actionPush exists, and Initialize adds it only for NPC-type objects. The
    /// push object's name is passed on, or an empty string when pushObj is null.
    /// </summary>
    public override void MoveBack(float Distance, Vector3 Offset, GameObject pushObj, float PushTimePerCell = 0.2f)
    {
        if ((bool)actionPush)
        {
            actionPush.spawnObject = ((!(pushObj == null)) ? pushObj.name : string.Empty);
            actionPush.ObjectOffset = Offset;
            actionPush.Distance = Distance;
            actionPush.PushTimePerCell = PushTimePerCell;
            actionPush.Activate();
        }
    }

    public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
    }

    /// <summary>
    /// Preloads the death spawn object, if one is named, before the base cache runs.
    /// </summary>
    public override void Cache()
    {
        if (death != null && !string.IsNullOrEmpty(death.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(death.Obj, death.Path, false, -1);
        }
        base.Cache();
    }

    /// <summary>
    /// base.Initialize runs on every call, but the child scan and action setup run only the first
    /// time, guarded by _oneTimeInit. Only the first child tagged "HP" is used. Its "HPBar" and
    /// "HPOutline" children are captured and hidden, and healthScale stores the bar's full-width
    /// scale.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        if (_oneTimeInit)
        {
            return;
        }
        int childCount = GetCachedTransform().childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = GetCachedTransform().GetChild(i);
            if (!string.Equals(child.tag, "HP"))
            {
                continue;
            }
            _hpObjectTransform = child;
            for (int j = 0; j < child.childCount; j++)
            {
                if (string.Equals(child.GetChild(j).tag, "HPBar"))
                {
                    healthBar = B1ObjectHelper.GetSafeComponent<SpriteRenderer>(child.GetChild(j));
                    healthBarTransform = healthBar.transform;
                    healthScale = healthBarTransform.localScale;
                    healthBar.enabled = false;
                }
                else if (string.Equals(child.GetChild(j).tag, "HPOutline"))
                {
                    healthOutline = B1ObjectHelper.GetSafeComponent<SpriteRenderer>(child.GetChild(j));
                    healthOutline.enabled = false;
                    healthOutlineTransform = healthOutline.transform;
                }
            }
            break;
        }
        setupActionProperty();
        if (IsTypeOf(B1Enums.ObjectTypeDef.OTD_NPC) && actionPush == null)
        {
            actionPush = base.gameObject.AddComponent<B1CharacterActionPush>();
        }
        _oneTimeInit = true;
    }

    /// <summary>
    /// Hides the bar before base.Release resets the stats.
    /// </summary>
    public override void Release(B1Object pureObj)
    {
        HideHealthBar();
        base.Release(pureObj);
    }
}
