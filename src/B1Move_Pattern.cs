using UnityEngine;

/// <summary>
/// Moves the object along its pattern: from the position it had when (re)started, toward each of
/// Points in turn at MoveSpeed units per second, starting over after the last point when Loop is
/// set. Stop halts it where it is and Restart resumes it; the pattern starts over from the current
/// position each time the object is enabled.
/// </summary>
public class B1Move_Pattern : B1Move_Pattern_Base
{
	private bool _moving = true;
	private int _index;
	private Vector3 _origin;
	private Transform _thisTransform;

	public void Stop()
	{
		_moving = false;
	}

	public void Restart()
	{
		_moving = true;
	}

	private void Awake()
	{
		_thisTransform = transform;
		_origin = _thisTransform.position;
	}

	private void OnEnable()
	{
		_origin = _thisTransform.position;
		_index = 0;
		_moving = true;
	}

	private void Update()
	{
		if (!_moving || Points == null || _index >= Points.Length)
		{
			return;
		}

		Vector3 target = _origin + Points[_index];
		Vector3 pos = _thisTransform.position;
		target.z = pos.z;
		Vector3 toTarget = target - pos;
		float dist = toTarget.magnitude;
		float step = MoveSpeed * Time.deltaTime;
		bool reached = dist <= step;
		_thisTransform.position = reached ? target : pos + toTarget * (step / dist);

		if (reached)
		{
			++_index;
			if (_index >= Points.Length && Loop)
			{
				_index = 0;
			}
		}
	}
}
