using System.Collections.Generic;

/// <summary>
/// A hero's bullet. It carries the firing hero's critical, boss and armour-ignore numbers (set by
/// B1Player.PostFire), which B1NPC.Hitted reads. Each frame it tests its box against every entered
/// NPC, obstacle and shootable NPC bullet (one with HP) with the B1CollisionHelper box rules. A
/// target that reflects turns the bullet away instead (B1BulletBase.IsReflection); any other takes
/// Hitted(Atk, PushForce, this). Hit timing and spending are as for B1Bullet_NPC: with no
/// AtkSpeedPerSecond the first hit spends the bullet.
/// </summary>
public class B1Bullet_Player : B1BulletBase
{
	public float BossAtkIncRatio;
	public float CriticalRatio;
	public float CriticalDamageRatio;
	public float armorIgnorePercent;

	/// <summary>
	/// Extra critical chance and damage against a countable non-boss NPC whose HP percentage is at
	/// least HPRatioForAddCritical.
	/// </summary>
	public bool AddCriticalByHPRatioOverEnable;
	public float HPRatioForAddCritical;
	public float AddCriticalRatioByHPRatio;
	public float AddCriticalDmgRatioByHPRatio;

	/// <summary>
	/// Pushes with full force, ignoring the target's level of immunity.
	/// </summary>
	public bool IgnoreLOI;

	/// <summary>
	/// A skill's bullet (set in its prefab): its hits count as skill damage.
	/// </summary>
	public bool IsSkill;

	private B1Player _ownerPlayer;

	private Dictionary<ulong, float> _hitTime = new Dictionary<ulong, float>();

	private static List<B1Object> _targets = new List<B1Object>();

	public void SetOwnerPlayer(B1Player player)
	{
		_ownerPlayer = player;
	}

	protected override void Awake()
	{
		Type = B1Enums.ObjectTypeDef.OTD_BULLET_PLAYER;
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		// A reflected bullet carries the mask bit and no longer hits anyone.
		if (IsPlayerBullet() && !IsDestroy && IsVisible && IsEnter && gameObject.activeInHierarchy)
		{
			CheckHit();
		}
	}

	private void CheckHit()
	{
		B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC, _targets);
		B1ObjectManager.Instance.getObjectsNotClear(B1Enums.ObjectTypeDef.OTD_OBSTACLE, B1Enums.ObjectTypeDef.OTD_BULLET_NPC, _targets);

		for (int i = 0; i < _targets.Count; ++i)
		{
			B1ObjectStatus target = _targets[i] as B1ObjectStatus;
			if (target == null || target.IsDestroy)
			{
				continue;
			}

			// NPC bullets can be shot down only when they were given HP.
			if (target.IsNPCBullet() && target.GetMaxHP() <= 0f)
			{
				continue;
			}

			if (!B1AttackComponent.IsCollision(this, target) || !B1Bullet_NPC.CanHit(this, _hitTime, target))
			{
				continue;
			}

			if (IsReflection(target))
			{
				break;
			}

			target.Hitted(Atk, PushForce, this);
			B1ObjectHelper.SpawnDamageObject(this, target);

			if (B1GlobalHelper.ScoreObject != null)
			{
				B1GlobalHelper.ScoreObject.AddDamageTotal(_ownerPlayer != null ? _ownerPlayer : RootParent, target, (int)Atk, IsSkill);
			}

			if (B1Bullet_NPC.SpendOnHit(this))
			{
				break;
			}
		}
	}

	public override void Initialize()
	{
		_hitTime.Clear();
		base.Initialize();
	}

	public override void Release(B1Object pureObj)
	{
		_hitTime.Clear();
		_ownerPlayer = null;
		Type = B1Enums.ObjectTypeDef.OTD_BULLET_PLAYER;
		base.Release(pureObj);
	}
}
