/*
 * Provides the shared base for pooled game objects: type tests, a collision box taken from a
 * BoxCollider, parent and child links, and optional self-destroy components. Initialize runs each
 * time an instance is taken into use. It applies the rotation, plays the appear sound, parents the
 * object to the floor if landed, registers it with B1ObjectManager, attaches the configured
 * destroy components and starts IsInEnterBox. Update is where destruction happens: once IsDestroy
 * is set, it flags the children, detaches from the parent and releases the object unless Death
 * returns true. Release copies position, flags and animation from a template object so the
 * instance can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine.Unity;

[System.Serializable]
public class B1ObjectOptimizaOption
{
    /// <summary>
    /// Frame is a threshold and Count is what GetObjectCount returns once that threshold is met.
    /// </summary>
    public int Frame;
    public int Count;
}

public abstract class B1Object : B1EmptyObject
{
    public enum AutoTargetOrder
    {
        ATO_NonTarget,
        ATO_Priority1,
        ATO_Priority2,
        ATO_Priority3,
        ATO_Priority4_OnlyOne,
        ATO_Count,
    }

    /// <summary>
    /// box holds the collider's min and max offsets relative to the transform position, not world
    /// coordinates.
    /// </summary>
    private B1BoundingBox box = null;
    private bool isDestroy = false;
    private bool isEnter = false;
    protected List<B1Object> Child;
    private ulong gameID = 0;
    private SkeletonAnimation skel = null;

	private string skelInitAnimationName;
    private SpriteRenderer _spriteRenderer;

    protected B1Destroy_OutOfRange d_outOfRange = null;
    protected B1Destroy_TimeOver d_timeOver = null;
    protected B1Destroy_EndAnimation d_endAnimation = null;
    protected B1Destroy_OnParentDestroy d_onParentDestory = null;

    protected BoxCollider _boxCollider;
    protected CircleCollider2D _circleCollider2d;

    /// <summary>
    /// aqm caches transform. It is set in Awake and filled lazily by GetCachedTransform.
    /// </summary>
    protected Transform aqm;

    protected B1Object parent = null;

    [SerializeField]
    private B1ObjectOptimizaOption[] Option;
    
    [SerializeField]
    private int priority;
    [SerializeField]
    private bool isVisible = true;
    [SerializeField]
    private float rotationZ;
    [SerializeField]
    protected float spawnZ;
    [SerializeField]
    private bool isFixedZ;

    [SerializeField]
    private bool isDestroyTimeOver;
    [SerializeField]
    private float destroyTime;
    [SerializeField]
    private bool isDestroyEndAnimation;
    [SerializeField]
    private string destroyAnimationName;
    [SerializeField]
    private float destroyOffsetTime;
    [SerializeField]
    private bool realTimeCheck;
    [SerializeField]
    private bool isDestroyOutOfMap = true;
    [SerializeField]
    private bool isDestroyOnParentDestroy;
    [SerializeField]
    private bool attach;
    [SerializeField]
    private bool isOnlyOnceSameTarget;
    [SerializeField]
    private AutoTargetOrder _autoTargetOrder;

    // Sound
    [SerializeField]
    protected string AppearSoundName;
    [SerializeField]
    protected string DeathSoundName;

    protected string ObjectName;

    public bool OBBCollisionEnable;

    private bool _needCollisionboxUpdate;

    private B1Enums.ObjectTypeDef type = B1Enums.ObjectTypeDef.OTD_NONE;

    /// <summary>
    /// box2 is a single reused buffer, so each getCurrentBoundingBox call overwrites the last
    /// result.
    /// </summary>
    private B1BoundingBox box2 = new B1BoundingBox();

    // Handler Type
    protected Dictionary<string, Action> Handler = new Dictionary<string, Action>();

    // Bool Property
    private bool isPossibleMoveScript = true;
    [SerializeField]
    protected bool Landed = true;
    /// <summary>
    /// While this is true, Update skips both the destroy branch and the z pinning.
    /// </summary>
    protected bool IsPlayingDeathScript = false;

    /// <summary>
    /// _tempVetor is a scratch vector for z pinning that avoids building a new Vector3 each frame.
    /// </summary>
    internal Vector3 _tempVetor = Vector3.zero;

    public BoxCollider GetBoxCollider()
    {
        return _boxCollider;
    }

    public CircleCollider2D GetCircleCollider2D()
    {
        return _circleCollider2d;
    }

    public Transform GetCachedTransform()
    {
        if(aqm == null)
        {
            aqm = transform;
        }

        return aqm;
    }

    public AutoTargetOrder GetTargetOrder()
    {
        return _autoTargetOrder;
    }

    /// <summary>
    /// For example, with options {60,3},{30,2} and Frame 45, the first entry fails and the second
    /// returns 2. A null or unmatched table returns 1.
    /// </summary>
    public int GetObjectCount(int Frame)
    {
        if (Option != null)
        {
            for (int i = 0; i < Option.Length; ++i)
            {
                B1ObjectOptimizaOption o = Option[i];
                if (o.Frame <= Frame)
                {
                    return o.Count;
                }
            }
        }

        return 1;
    }

    public bool IsNPCName(string name)
    {
        // Substring match on ObjectName. An unset ObjectName never matches.
        return string.IsNullOrEmpty(ObjectName) ? false : (ObjectName.IndexOf(name) > -1);
    }

    public B1Enums.ObjectTypeDef Type
    {
        get { return type; }
        set { type = value; }
    }

    public SkeletonAnimation Skel
    {
        get { return skel; }
    }
    public SpriteRenderer GetSpriteRenderer()
    {
        return _spriteRenderer;
    }
    public B1BoundingBox Box
    {
        get { return box; }
        set { box = value; }
    }

    public B1Object Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public B1Object RootParent
    {
        // Recurses up the parent chain until it reaches a parent with no parent, and returns this
        // when there is no parent at all.
        get { return Parent != null ? (Parent.Parent != null ? Parent.RootParent : Parent) : this; }
    }

    public int Priority
    {
        get { return priority; }
    }

    public float minY
    {
        get
        {
            // World-space bottom edge of the box, or 0 when no box exists yet.
            return (box == null) ? 0f : transform.position.y + box.getMin().y;
        }
    }    

    /// <summary>
    /// Shifts the local box by the current position into the shared box2, so callers get the same
    /// instance each time. Returns null when there is no box.
    /// </summary>
    public B1BoundingBox getCurrentBoundingBox()
    {
        if (box == null || box2 == null)
            return null;
        Vector3 pos = GetCachedTransform().position;
        B1GlobalStaticValue.TempVector2 = pos;
        B1GlobalStaticValue.TempVector2.x += box.getMin().x;
        B1GlobalStaticValue.TempVector2.y += box.getMin().y;
        B1GlobalStaticValue.TempVector2_2 = pos;
        B1GlobalStaticValue.TempVector2_2.x += box.getMax().x;
        B1GlobalStaticValue.TempVector2_2.y += box.getMax().y;
        box2.setBox(B1GlobalStaticValue.TempVector2, B1GlobalStaticValue.TempVector2_2);
        return box2;
    }    

    public bool IsPossibleMoveScript
    {
        get { return isPossibleMoveScript; }
        set { isPossibleMoveScript = value; }
    }

    public bool IsFixedZ
    {
        get { return isFixedZ; }
        set { isFixedZ = value; }
    }

    public bool RealTimeCheck
    {
        get { return realTimeCheck; }
    }

    public bool IsDestroy
    {
        get { return isDestroy; }
        set { isDestroy = value; }
    }
    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }
    public bool IsEnter
    {
        get { return isEnter; }
        set { isEnter = value; }
    }
    public ulong GameID
    {
        get { return gameID; }
        set { gameID = value; }
    }

    public bool Attach
    {
        get { return attach; }
        set { attach = value; }
    }

    public bool IsOnlyOnceSameTarget
    {
        get { return isOnlyOnceSameTarget; }
    }

    public B1Destroy_OutOfRange d_OutOfRange
    {
        get { return d_outOfRange; }
    }
    public B1Destroy_TimeOver d_TimeOver
    {
        get { return d_timeOver; }
    }
    public B1Destroy_EndAnimation d_EndAnimation
    {
        get { return d_endAnimation; }
    }
    public B1Destroy_OnParentDestroy d_OnParentDestory
    {
        get { return d_onParentDestory; }
    }

    protected void LandedObject(bool IsLand)
    {
        Landed = IsLand;
        // A landed object becomes a child of the floor transform and moves with it; an unlanded
        // one is moved to the scene root.
        GetCachedTransform().parent = Landed
            ? B1ObjectHelper.FloorCachedTransform
            : null;
    }

    public void HandlerCommand(string key)
    {
        if (Handler.ContainsKey(key))
        {
            Handler[key]();
        }
    }

    /// <summary>
    /// Duplicates are not checked, so the same child can be added twice.
    /// </summary>
    public void AddChlid(B1Object obj)
    {
        if (Child == null)
        {
            Child = new List<B1Object>();
        }

        Child.Add(obj);
    }
    public void RemoveChild(B1Object obj)
    {
        // Only the first occurrence is removed.
        if (Child != null && Child.Contains(obj))
        {
            Child.Remove(obj);
        }
    }

    public bool IsTypeOf(B1Enums.ObjectTypeDef type)
    {
        return (Type == type) ? true : false;
    }

    public bool IsPlayer()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_PLAYER);
    }

    public bool IsPlayerBullet()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_BULLET_PLAYER);
    }

    public bool IsNPC()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_NPC);
    }

    public bool IsCharacter()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_PLAYER) || IsTypeOf(B1Enums.ObjectTypeDef.OTD_NPC);
    }

    public bool IsBullet()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_BULLET_PLAYER) || IsTypeOf(B1Enums.ObjectTypeDef.OTD_BULLET_NPC);
    }

    public bool IsNPCBullet()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_BULLET_NPC);
    }

    public bool IsObstacle()
    {
        return IsTypeOf(B1Enums.ObjectTypeDef.OTD_OBSTACLE);
    }

	public bool IsStructure()
	{
		return IsTypeOf (B1Enums.ObjectTypeDef.OTD_STRUCTURE);
	}

    public void SetNeedCollisionBoxUpdate(bool update)
    {
        _needCollisionboxUpdate = update;
    }

    public bool GetNeedCollisionBoxUpdate()
    {
        return _needCollisionboxUpdate;
    }

    /// <summary>
    /// Converts the collider's world bounds into offsets around the transform position. For
    /// example, bounds centre (5,3), size (2,4) and position (4,3) give cv (1,0), min (0,-2) and
    /// max (2,2). Without a BoxCollider, box is left as it was.
    /// </summary>
    public void UpdateCollisionBox()
    {
        if (_boxCollider != null)
        {
            if (box == null)
            {
                box = new B1BoundingBox();
            }
            Vector3 cv = _boxCollider.bounds.center - transform.position;
            B1GlobalStaticValue.TempVector2.x = -_boxCollider.bounds.size.x * 0.5f + cv.x;
            B1GlobalStaticValue.TempVector2.y = -_boxCollider.bounds.size.y * 0.5f + cv.y;
            B1GlobalStaticValue.TempVector2_2.x = _boxCollider.bounds.size.x * 0.5f + cv.x;
            B1GlobalStaticValue.TempVector2_2.y = _boxCollider.bounds.size.y * 0.5f + cv.y;
            box.setBox(B1GlobalStaticValue.TempVector2, B1GlobalStaticValue.TempVector2_2);
        }
    }

    protected override void Awake()
    {        
        aqm = transform;
        _boxCollider = GetComponent<BoxCollider>();
        _circleCollider2d = GetComponent<CircleCollider2D>();
            UpdateCollisionBox();
        skel = GetComponent<SkeletonAnimation>();
        if (skel == null)
        {
            // The SpriteRenderer is fetched only when there is no skeleton, so skeleton objects
            // keep it null.
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
        base.Awake();
    }

    protected override void OnEnable()
    {        
    }

    protected override void Update()
    {
        // Children are only flagged here; each one releases itself in its own Update.
        if (IsDestroy && !IsPlayingDeathScript)
        {
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }

            if (Child != null)
            {
                for (int i = 0; i < Child.Count; ++i)
                {
                    B1Object child = Child[i];
                    child.IsDestroy = true;
                }
            }

            // The object is returned to the floor before Death runs.
            LandedObject(true);

            // If Death returns true, the object stays alive, so the override must release or
            // finish it later.
            if (!Death())
            {
                B1ObjectManager.Instance.ReleaseObject(GameID);
            }
        }
        else
        {
            // Once the object has entered, z is forced back to spawnZ every frame when IsFixedZ is
            // set.
            if (IsFixedZ && IsEnter)
            {
                _tempVetor = transform.position;
                _tempVetor.z = spawnZ;
                transform.position = _tempVetor;
            }
        }

        // The box refresh is deferred to Update, so a request made mid-frame is applied once,
        // here.
        if (GetNeedCollisionBoxUpdate())
        {
            SetNeedCollisionBoxUpdate(false);
            UpdateCollisionBox();
        }
    }

    public override void Cache()
    {
        base.Cache();
    }

    public override void Initialize()
    {        
        base.Initialize();
        // The rotation is multiplied onto the current one, so it builds up unless Release has
        // first reset rotation from the template.
        GetCachedTransform().rotation *= Quaternion.Euler(0, 0, rotationZ);

        if (!string.IsNullOrEmpty(AppearSoundName))
            MonoSingleton<B1SoundManager>.Instance.PlaySound(AppearSoundName);

        LandedObject(Landed);

        B1ObjectManager.Instance.addObject(this);

        if (IsPlayer())
        {
            B1ObjectManager.Instance.addPlayer(this);
        }

        if (isDestroyOutOfMap)
        {
            // Destroy components are added once and reused. Their settings, such as DestroyTime
            // and AnimationName, are copied only when first created, so later changes to these
            // fields do not reach an existing component.
            if (d_outOfRange == null)
            {
                d_outOfRange = gameObject.AddComponent<B1Destroy_OutOfRange>();                
            }
        }

        if (isDestroyTimeOver)
        {
            if (d_timeOver == null)
            {
                d_timeOver = gameObject.AddComponent<B1Destroy_TimeOver>();
				d_timeOver.DestroyTime = destroyTime;
            }
            d_timeOver.Initialize();
        }

        if (isDestroyEndAnimation)
        {
            if (d_endAnimation == null)
            {
                d_endAnimation = gameObject.AddComponent<B1Destroy_EndAnimation>();
				d_endAnimation.AnimationName = destroyAnimationName;
                d_endAnimation.fOffsetTime = destroyOffsetTime;
            }
            d_endAnimation.Initialize();
        }

        if (isDestroyOnParentDestroy)
        {
            if (d_onParentDestory == null)
            {
                d_onParentDestory = gameObject.AddComponent<B1Destroy_OnParentDestroy>();
            }
            d_onParentDestory.Initialize();
        }

        if (skel != null && skel.Skeleton != null)
        {
            // Alpha is reset in case a previous life faded the object out.
            skel.Skeleton.A = 1.0f;
        }
        else
        {
            if(_spriteRenderer != null)
            {
                _spriteRenderer.color = Color.white;
            }
        }
		// TimeScale 이 바뀔 수 있으니 MoveScript 를 초기화 해줌
		B1ObjectHelper.reStartMoveScripts(gameObject);

		// Items skip the entry check; other objects that have not entered are hidden until they
		// do.
		if (!IsTypeOf(B1Enums.ObjectTypeDef.OTD_ITEM) && !IsEnter)
		{
			StartCoroutine("IsInEnterBox");
		}
    }

	/// <summary>
	/// Saves the visibility flag, hides the object, polls each frame until its current box enters
	/// the enter box, then restores the flag. NPCs get their animation controller set up only after
	/// entering.
	/// </summary>
	IEnumerator IsInEnterBox()
	{
		bool _isvisible = this.IsVisible;
		IsVisible = false;
		while (IsEnter == false)
		{
			IsEnter = B1CollisionHelper.EnterBoxToBox(getCurrentBoundingBox());
			yield return B1GlobalStaticValue.frameWait;
		}
		IsVisible = _isvisible;

		if (IsNPC())
		{
			(this as B1NPC).setupAnimationController();
		}
		
	}
    
	public override void Release(B1Object pureObj)
    {        
        // The object is detached from the floor first, so the template's position below is applied
        // in world space.
        LandedObject(false);
        Landed = pureObj.Landed;

        isVisible = pureObj.IsVisible;        
        isFixedZ = pureObj.IsFixedZ;
        isEnter = pureObj.IsEnter;
        Parent = null;
        Child = null;
        IsDestroy = false;
        IsPlayingDeathScript = false;
        gameID = 0;
        // Stopping all coroutines ends a pending IsInEnterBox before the state is overwritten.
        StopAllCoroutines();
        transform.position = pureObj.GetCachedTransform().position;
        transform.rotation = pureObj.GetCachedTransform().rotation;
        transform.localScale = pureObj.GetCachedTransform().localScale;

        if (skel != null)
        {
            SkeletonAnimation so = pureObj.Skel;
            skel.AnimationName = so.AnimationName;
            skel.skeleton.A = 1.0f;
            skel.skeleton.R = so.skeleton.R;
            skel.skeleton.G = so.skeleton.G;
            skel.skeleton.B = so.skeleton.B;
            skel.skeleton.Time = 0;
            if (so.AnimationName != null)
            {
                skel.state.SetAnimation(0, so.AnimationName, so.loop);
            }
            skel.state.Apply(skel.skeleton);
            skel.skeleton.SetToSetupPose();
            skel.skeleton.UpdateWorldTransform();
        }

        // Every child transform's object is handed back to B1ObjectManager as well.
        for(int i = 0; i < transform.childCount; ++i)
        {
            B1ObjectManager.Instance.ReleaseObject(transform.GetChild(i).gameObject);
        }

        base.Release(pureObj);
    }

    /// <summary>
    /// The base returns false, so Update releases the object at once. An override returning true
    /// keeps it alive for a death sequence.
    /// </summary>
    public virtual bool Death()
    {
        return false;
    }
}
