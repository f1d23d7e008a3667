using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attack layer shared by characters (B1CharacterBase) and obstacles (B1ObstacleBase): the attack
/// table (Bullet), the playback speeds that table started with, the animation controller, the fire
/// hooks, and the hero's body contact.
/// Contact: each frame a living, entered, visible hero tests its box against every entered NPC and
/// obstacle with the B1CollisionHelper box rules and calls DoAttack on each it touches, so damage
/// runs both ways through Hitted (B1Player.DoAttack keeps the per-target rhythm). In the same pass
/// the hero starts the pickup of landed items that lie within its pickup radius.
/// </summary>
public class B1AttackComponent : B1ObjectStatus
{
	[SerializeField]
	protected B1AttackData[] Bullet;

	/// <summary>
	/// The PlayBackSpeed each Bullet entry had when the object woke, indexed like Bullet; a speed
	/// of 0 counts as 1 so it can be divided by.
	/// </summary>
	protected float[] PlayBackSpeedMag;

	/// <summary>
	/// The last fired bullet that stays attached to this object.
	/// </summary>
	protected GameObject AttachObject;

	protected B1AnimationController animController;

	protected Transform _thisTransform;

	protected Transform cachedTransform;

	private static List<B1Object> _targets = new List<B1Object>();

	/// <summary>
	/// True when the two objects' boxes touch. An object with OBBCollisionEnable tests its own
	/// (local) box turned with its transform; otherwise both current boxes are compared with
	/// BoxToBox.
	/// </summary>
	public static bool IsCollision(B1Object a, B1Object b)
	{
		if (a.OBBCollisionEnable && a.Box != null)
		{
			return B1CollisionHelper.OBBToBox(a.Box, a.GetCachedTransform(), b.getCurrentBoundingBox());
		}
		if (b.OBBCollisionEnable && b.Box != null)
		{
			return B1CollisionHelper.OBBToBox(b.Box, b.GetCachedTransform(), a.getCurrentBoundingBox());
		}
		return B1CollisionHelper.BoxToBox(a.getCurrentBoundingBox(), b.getCurrentBoundingBox());
	}

	public virtual void PrevFire()
	{
	}

	public virtual void PostFire(GameObject bullet)
	{
	}

	/// <summary>
	/// Called for each fired bullet after its stats are set and before its Initialize.
	/// </summary>
	protected virtual void PrevFireBulletInitialize(B1ObjectStatus bullet)
	{
	}

	protected override void Awake()
	{
		_thisTransform = transform;
		cachedTransform = _thisTransform;

		// B1NPC runs Awake twice, so an existing controller is looked up before one is added.
		animController = GetComponent<B1AnimationController>();
		if (animController == null)
		{
			animController = gameObject.AddComponent<B1AnimationController>();
		}

		if (Bullet != null && (PlayBackSpeedMag == null || PlayBackSpeedMag.Length != Bullet.Length))
		{
			PlayBackSpeedMag = new float[Bullet.Length];
			for (int i = 0; i < Bullet.Length; ++i)
			{
				PlayBackSpeedMag[i] = (Bullet[i] != null && Bullet[i].PlayBackSpeed > float.Epsilon) ? Bullet[i].PlayBackSpeed : 1f;
			}
		}

		base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		// Only heroes start contact, so each hero-enemy pair is handled once a frame.
		if (IsPlayer() && !IsDestroy && IsVisible && IsEnter && gameObject.activeInHierarchy)
		{
			TouchTargets();
			ObtainItems();
		}
	}

	private void TouchTargets()
	{
		B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC, _targets);
		B1ObjectManager.Instance.getObjectsNotClear(B1Enums.ObjectTypeDef.OTD_OBSTACLE, B1Enums.ObjectTypeDef.OTD_OBSTACLE, _targets);

		for (int i = 0; i < _targets.Count; ++i)
		{
			B1ObjectStatus target = _targets[i] as B1ObjectStatus;
			if (target == null || target == this || target.IsDestroy)
			{
				continue;
			}

			if (IsCollision(this, target))
			{
				DoAttack(target);
				if (IsDestroy)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Landed items within the pickup radius of this hero's box start flying to it; the item's own
	/// tracking applies it on arrival. The radius is the controller's base radius grown by the
	/// hero's pickup bonus, or the magnet radius when that is larger, times the stage-end multiplier.
	/// </summary>
	private void ObtainItems()
	{
		B1Player player = this as B1Player;
		B1PlayerController controller = B1ObjectHelper.gPlayerController;
		B1BoundingBox box = getCurrentBoundingBox();
		if (player == null || controller == null || box == null)
		{
			return;
		}

		float radius = controller.GetItemObtainRadiusOrigin();
		if (player.sceneCharData != null && player.sceneCharData.charData != null)
		{
			radius *= 1f + player.sceneCharData.charData.TotalDropItemObtainRadiusIncPercent * 0.01f;
		}
		radius = Mathf.Max(radius, controller.MagnetItemObtainRadius) * controller.StageEndObtainBonusRadiusMulti;

		B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_ITEM, _targets);
		for (int i = 0; i < _targets.Count; ++i)
		{
			B1ItemBase item = _targets[i] as B1ItemBase;
			if (item == null || item.TrankingDest != null)
			{
				continue;
			}

			Vector3 p = item.GetCachedTransform().position;
			if (B1CollisionHelper.BoxToCircle(new Vector2(p.x, p.y), box, radius))
			{
				item.TrankingDest = player;
				item.StartCoroutine("TrackingPlayer");
			}
		}
	}

	public override void Cache()
	{
		if (Bullet != null)
		{
			for (int i = 0; i < Bullet.Length; ++i)
			{
				if (Bullet[i] != null && Bullet[i].Data != null && !string.IsNullOrEmpty(Bullet[i].Data.Obj))
				{
					B1ObjectHelper.gCacheManager.Load(Bullet[i].Data.Obj, Bullet[i].Data.Path, false, -1);
				}
			}
		}
		base.Cache();
	}

	public override void Release(B1Object pureObj)
	{
		AttachObject = null;
		base.Release(pureObj);
	}
}
