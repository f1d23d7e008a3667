using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC's bullet (also beams, decals and links that NPCs hold out). Each frame it tests its box
/// against every living hero with the B1CollisionHelper box rules; a touched hero takes
/// Hitted(Atk, PushForce, this). A bullet with no AtkSpeedPerSecond is spent by its first hit and
/// goes back to the pool; one with AtkSpeedPerSecond stays and hits each hero again every
/// 1 / AtkSpeedPerSecond seconds while they touch; IsOnlyOnceSameTarget limits it to one hit a hero.
/// </summary>
public class B1Bullet_NPC : B1BulletBase
{
	/// <summary>
	/// Short-range (melee-like) attacks are reduced by the hero's short-distance damage option,
	/// the others by the long-distance one.
	/// </summary>
	[SerializeField]
	private bool isShortDistanceBullet;

	private Dictionary<ulong, float> _hitTime = new Dictionary<ulong, float>();

	private static List<B1Object> _targets = new List<B1Object>();

	public bool IsShortDistanceBullet
	{
		get { return isShortDistanceBullet; }
	}

	protected override void Awake()
	{
		Type = B1Enums.ObjectTypeDef.OTD_BULLET_NPC;
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		// A reflected bullet carries the mask bit and no longer hits anyone.
		if (IsNPCBullet() && !IsDestroy && IsVisible && IsEnter && gameObject.activeInHierarchy)
		{
			CheckHit();
		}
	}

	private void CheckHit()
	{
		B1ObjectManager.Instance.getPlayers(_targets);
		for (int i = 0; i < _targets.Count; ++i)
		{
			B1ObjectStatus target = _targets[i] as B1ObjectStatus;
			if (target == null || target.IsDestroy || !target.IsVisible)
			{
				continue;
			}

			if (!B1AttackComponent.IsCollision(this, target) || !CanHit(this, _hitTime, target))
			{
				continue;
			}

			target.Hitted(Atk, PushForce, this);
			B1ObjectHelper.SpawnDamageObject(this, target);

			if (SpendOnHit(this))
			{
				break;
			}
		}
	}

	/// <summary>
	/// The hit timing above, for this and B1Bullet_Player: true when the bullet may hit the target
	/// now, and the hit is then noted in hitTime.
	/// </summary>
	internal static bool CanHit(B1BulletBase bullet, Dictionary<ulong, float> hitTime, B1Object target)
	{
		float lastTime;
		if (hitTime.TryGetValue(target.GameID, out lastTime))
		{
			if (bullet.IsOnlyOnceSameTarget || bullet.AtkSpeedPerSecond <= float.Epsilon)
			{
				return false;
			}
			if (Time.time - lastTime < 1f / bullet.AtkSpeedPerSecond)
			{
				return false;
			}
		}
		hitTime[target.GameID] = Time.time;
		return true;
	}

	/// <summary>
	/// After a hit, a bullet with no AtkSpeedPerSecond is spent and stops; true when it was.
	/// </summary>
	internal static bool SpendOnHit(B1BulletBase bullet)
	{
		if (bullet.AtkSpeedPerSecond <= float.Epsilon && !bullet.IsOnlyOnceSameTarget)
		{
			bullet.IsDestroy = true;
			B1ObjectHelper.stopMoveScripts(bullet.gameObject);
			return true;
		}
		return false;
	}

	public override void Initialize()
	{
		_hitTime.Clear();
		base.Initialize();
	}

	public override void Release(B1Object pureObj)
	{
		_hitTime.Clear();
		Type = B1Enums.ObjectTypeDef.OTD_BULLET_NPC;
		base.Release(pureObj);
	}
}
