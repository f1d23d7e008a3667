/*
 * Holds the combat stats of a game object: level, HP, attack, armor, invincibility and a list of
 * object types to ignore. It also declares virtual combat hooks that are left empty here for
 * subclasses. Awake takes MaxHP from the serialized HP, and Release copies MaxHP, Atk, Armor and
 * invincibility from a given B1ObjectStatus and refills HP. Update counts down timed invincibility
 * while the object is alive or playing its death script.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1ObjectStatus : B1Object
{
    [SerializeField]
    private int level = 1;

    [SerializeField]
    private float hP;

    [SerializeField]
    private float atk;

    [SerializeField]
    public float AtkSpeedPerSecond;

    [SerializeField]
    private float armorRatio;

    [SerializeField]
    private float armor;

    [SerializeField]
    private bool invincible;

    [SerializeField]
    private bool isDamageSpawnTarget;

    [SerializeField]
    private B1ObjectSpawn damage_EqualBandWidth;

    [SerializeField]
    private B1ObjectSpawn damage_UpBandWidth;

    [SerializeField]
    private List<B1Enums.ObjectTypeDef> IgnoreObjectType;

    protected int _startHP;

    /// <summary>
    /// Set from the serialized HP in Awake and copied in Release. It is the denominator of HPRate,
    /// so a MaxHP of 0 makes HPRate NaN or infinite under float division.
    /// </summary>
    protected float MaxHP;

    protected float linkMoveSpeed;

    /// <summary>
    /// Remaining invincible seconds. Update counts it down only while IsTimeoutInv and Invincible
    /// are both true.
    /// </summary>
    private float InvincibleTime;

    private bool IsTimeoutInv;

    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public float HP
    {
        get
        {
            return hP;
        }
        set
        {
            hP = value;
        }
    }

    public int StartHP
    {
        get
        {
            return _startHP;
        }
        set
        {
            _startHP = value;
        }
    }

    public float Atk
    {
        get
        {
            return atk;
        }
        set
        {
            atk = value;
        }
    }

    public float Armor
    {
        get
        {
            return armor;
        }
        set
        {
            armor = value;
        }
    }

    public bool Invincible
    {
        get
        {
            return invincible;
        }
        set
        {
            invincible = value;
        }
    }

    public bool IsDamageSpawnTarget
    {
        get
        {
            return isDamageSpawnTarget;
        }
    }

    public B1ObjectSpawn Damage_EqualBandWidth
    {
        get
        {
            return damage_EqualBandWidth;
        }
    }

    public B1ObjectSpawn Damage_UpBandWidth
    {
        get
        {
            return damage_UpBandWidth;
        }
    }

    public float LinkMoveSpeed
    {
        get
        {
            return linkMoveSpeed;
        }
        set
        {
            linkMoveSpeed = value;
        }
    }

    /// <summary>
    /// For example, 30 / 120 gives 0.25. The value goes negative when HP drops below 0.
    /// </summary>
    public float HPRate
    {
        get
        {
            return HP / MaxHP;
        }
    }

    public float GetMaxHP()
    {
        return MaxHP;
    }

    public int GetStartHP()
    {
        return _startHP;
    }

    /// <summary>
    /// A linear scan, where a null or empty list means no type is ignored.
    /// </summary>
    public bool IsIgnoreObjectType(B1Enums.ObjectTypeDef otd)
    {
        if (IgnoreObjectType != null && IgnoreObjectType.Count > 0)
        {
            for (int i = 0; i < IgnoreObjectType.Count; i++)
            {
                B1Enums.ObjectTypeDef objectTypeDef = IgnoreObjectType[i];
                if (objectTypeDef == otd)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Creates the list on first use and never adds a duplicate type.
    /// </summary>
    public void AddIgnoreObjectType(B1Enums.ObjectTypeDef otd)
    {
        if (IgnoreObjectType == null)
        {
            IgnoreObjectType = new List<B1Enums.ObjectTypeDef>();
        }
        if (!IgnoreObjectType.Contains(otd))
        {
            IgnoreObjectType.Add(otd);
        }
    }

    /// <summary>
    /// The setter only ever raises the value: setting 2 then 5 gives 5, but setting 5 then 2 keeps
    /// 5. Awake and Release write the field directly instead.
    /// </summary>
    public float _InvincibleTime
    {
        get
        {
            return InvincibleTime;
        }
        set
        {
            if (InvincibleTime < value)
            {
                InvincibleTime = value;
            }
        }
    }

    public bool _IsTimeoutInv
    {
        set
        {
            IsTimeoutInv = value;
        }
    }

    protected override void Awake()
    {
        // MaxHP is captured before base.Awake, from the HP set in the Inspector. An object that
        // starts invincible gets a very large duration.
        MaxHP = HP;
        if (Invincible)
        {
            InvincibleTime = 999999f;
        }
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        // When the countdown reaches 0, it is clamped and invincibility ends. While IsTimeoutInv
        // is false, invincibility stays as set.
        if (!IsDestroy || IsPlayingDeathScript)
        {
            if (IsTimeoutInv && Invincible)
            {
                InvincibleTime -= Time.deltaTime;
                if (InvincibleTime <= 0f)
                {
                    InvincibleTime = 0f;
                    Invincible = false;
                }
            }
        }
        base.Update();
    }

    public virtual bool DoAttack(B1ObjectStatus Target)
    {
        return true;
    }

    public virtual void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
    {
    }

    public virtual void Damage()
    {
    }

    public override bool Death()
    {
        return base.Death();
    }

    public virtual void MoveBack(float Distance, Vector3 Offset, GameObject pushObj, float PushTimePerCell = 0.2f)
    {
    }

    /// <summary>
    /// Preloads both damage spawn objects, when named, with no progress bar, before the base cache
    /// runs.
    /// </summary>
    public override void Cache()
    {
        bool showPregressBar = false;
        if (damage_EqualBandWidth != null && !string.IsNullOrEmpty(damage_EqualBandWidth.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(damage_EqualBandWidth.Obj, damage_EqualBandWidth.Path, showPregressBar, -1);
        }
        if (damage_UpBandWidth != null && !string.IsNullOrEmpty(damage_UpBandWidth.Obj))
        {
            B1ObjectHelper.gCacheManager.Load(damage_UpBandWidth.Obj, damage_UpBandWidth.Path, showPregressBar, -1);
        }
        base.Cache();
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// The cast requires pureObj to be a B1ObjectStatus, otherwise it throws InvalidCastException.
    /// HP is reset to the copied MaxHP rather than to pureObj's current HP, and linkMoveSpeed is
    /// cleared. All of this happens before base.Release.
    /// </summary>
    public override void Release(B1Object pureObj)
    {
        B1ObjectStatus obj = (B1ObjectStatus)pureObj;
        MaxHP = obj.MaxHP;
        hP = MaxHP;
        atk = obj.Atk;
        armor = obj.Armor;
        invincible = obj.Invincible;
        InvincibleTime = obj.InvincibleTime;
        linkMoveSpeed = 0f;
        base.Release(pureObj);
    }
}
