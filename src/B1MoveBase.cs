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
}
