using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throw of an NPC's bullet to a marked spot: from where the bullet is when its flight starts it
/// flies to Destinationprop in ThrowTime seconds along an arc ThrowHeight high, then lands there:
/// every hero whose box lies within ExplodeRadius of the spot takes Damage (Hitted, with the
/// bullet's own B1ObjectStatus as attacker), the optional ExplodeEffect is spawned, the target
/// decal (TargetDecalprop) and the bullet go back to the pool. The firing NPC sets the three
/// properties in its PostFire, after the bullet's Initialize.
/// </summary>
public class B1ExplodeThrow : MonoBehaviour
{
	[SerializeField]
	protected float ThrowTime = 1f;

	[SerializeField]
	protected float ThrowHeight = 2f;

	[SerializeField]
	protected float ExplodeRadius = 1f;

	[SerializeField]
	protected string ExplodeEffect;

	private bool _flying;
	private float _elapsed;
	private Vector3 _start;

	private static List<B1Object> _targets = new List<B1Object>();

	public Vector2 Destinationprop { get; set; }

	public GameObject TargetDecalprop { get; set; }

	public float Damage { get; set; }

	/// <summary>
	/// Loads what the landing spawns into the cache; this runs when the bullet's own pool is built.
	/// </summary>
	protected virtual void Awake()
	{
		if (!string.IsNullOrEmpty(ExplodeEffect) && B1ObjectHelper.gCacheManager != null)
		{
			B1ObjectHelper.gCacheManager.Load(ExplodeEffect, B1Enums.RESOURCEPATH.PATH_EFFECT, false, -1);
		}
	}

	private void OnEnable()
	{
		_flying = false;
		_elapsed = 0f;
	}

	private void OnDisable()
	{
		TargetDecalprop = null;
		Damage = 0f;
	}

	private void Update()
	{
		B1Object owner = GetComponent<B1Object>();
		if (owner != null && owner.IsDestroy)
		{
			return;
		}

		if (!_flying)
		{
			_flying = true;
			_elapsed = 0f;
			_start = transform.position;
		}

		_elapsed += Time.deltaTime;
		float t = (ThrowTime > float.Epsilon) ? Mathf.Clamp01(_elapsed / ThrowTime) : 1f;

		Vector3 pos = _start;
		pos.x = _start.x + (Destinationprop.x - _start.x) * t;
		pos.y = _start.y + (Destinationprop.y - _start.y) * t + ThrowHeight * 4f * t * (1f - t);
		transform.position = pos;

		if (t >= 1f)
		{
			Vector3 landPos = new Vector3(Destinationprop.x, Destinationprop.y, _start.z);
			transform.position = landPos;
			OnLand(landPos);

			if (TargetDecalprop != null)
			{
				B1ObjectManager.Instance.ReleaseObject(TargetDecalprop);
				TargetDecalprop = null;
			}
			B1ObjectManager.Instance.ReleaseObject(gameObject);
		}
	}

	/// <summary>
	/// What happens on landing; here the explosion.
	/// </summary>
	protected virtual void OnLand(Vector3 landPos)
	{
		B1ObjectStatus attacker = GetComponent<B1ObjectStatus>();
		if (attacker != null && Damage > 0f)
		{
			B1ObjectManager.Instance.getPlayers(_targets);
			for (int i = 0; i < _targets.Count; ++i)
			{
				B1ObjectStatus target = _targets[i] as B1ObjectStatus;
				if (target == null || target.IsDestroy)
				{
					continue;
				}
				if (B1CollisionHelper.BoxToCircle(new Vector2(landPos.x, landPos.y), target.getCurrentBoundingBox(), ExplodeRadius))
				{
					target.Hitted(Damage, 0f, attacker);
				}
			}
		}

		if (!string.IsNullOrEmpty(ExplodeEffect))
		{
			B1ObjectManager.Instance.InitialObject(ExplodeEffect, landPos, Quaternion.identity);
		}
	}
}
