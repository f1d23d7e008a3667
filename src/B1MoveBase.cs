using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the move scripts (B1Move_*, B1GuidedBase): while running, each Update moves the object
/// along MoveDir (world space) by MoveSpeed * Time.deltaTime. Stop halts it and Restart runs it
/// again; B1ObjectHelper stops, restarts and speeds up every move script of an object. When the
/// object goes back to the pool (disabled), the speed, direction and running state return to the
/// values it woke with, so speed added at firing does not pile up over reuse.
/// </summary>
public class B1MoveBase : MonoBehaviour
{
	public float MoveSpeed;
	public Vector3 MoveDir = Vector3.zero;

	protected bool _moving = true;

	private float _startMoveSpeed;
	private Vector3 _startMoveDir;
	private Transform _thisTransform;

	private static List<B1Object> _candidates = new List<B1Object>();

	public Transform GetCachedTransform()
	{
		if (_thisTransform == null)
		{
			_thisTransform = transform;
		}
		return _thisTransform;
	}

	public virtual void Stop()
	{
		_moving = false;
	}

	public virtual void Restart()
	{
		_moving = true;
	}

	protected virtual void Awake()
	{
		_thisTransform = transform;
		_startMoveSpeed = MoveSpeed;
		_startMoveDir = MoveDir;
	}

	protected virtual void OnDisable()
	{
		MoveSpeed = _startMoveSpeed;
		MoveDir = _startMoveDir;
		_moving = true;
	}

	protected virtual void Update()
	{
		if (!_moving)
		{
			return;
		}
		Move(MoveDir * (MoveSpeed * Time.deltaTime));
	}

	protected void Move(Vector3 delta)
	{
		GetCachedTransform().position = GetCachedTransform().position + delta;
	}

	/// <summary>
	/// The nearest living target on the plane (NPCs for an object of the player's side, heroes for
	/// any other), or null.
	/// </summary>
	protected B1Object FindNearestTarget()
	{
		B1Object self = GetComponent<B1Object>();
		if (self != null && (self.IsPlayer() || self.IsPlayerBullet()))
		{
			B1ObjectManager.Instance.getObjects(B1Enums.ObjectTypeDef.OTD_NPC, _candidates);
		}
		else
		{
			B1ObjectManager.Instance.getPlayers(_candidates);
		}

		Vector3 myPos = GetCachedTransform().position;
		B1Object nearest = null;
		float nearestDist = float.MaxValue;
		for (int i = 0; i < _candidates.Count; ++i)
		{
			B1Object obj = _candidates[i];
			if (obj == null || obj == self || obj.IsDestroy)
			{
				continue;
			}
			Vector3 d = obj.GetCachedTransform().position - myPos;
			d.z = 0f;
			if (d.sqrMagnitude < nearestDist)
			{
				nearestDist = d.sqrMagnitude;
				nearest = obj;
			}
		}
		return nearest;
	}
}
