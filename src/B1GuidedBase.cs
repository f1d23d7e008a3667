using UnityEngine;

/// <summary>
/// Guided (homing) mover: it starts along the direction given by SetMoveDir and each frame turns
/// MoveDir toward the nearest target by at most TurnSpeed degrees per second, moving at MoveSpeed.
/// A player-side object homes on NPCs, any other on heroes. Without a target it turns back toward
/// the base direction given by SetBaseDir. The transform is turned to face MoveDir.
/// </summary>
public class B1GuidedBase : B1MoveBase
{
	public float TurnSpeed = 180f;

	private Vector3 _baseDir = Vector3.up;

	public void SetBaseDir(Vector3 dir)
	{
		dir.z = 0f;
		_baseDir = dir.normalized;
	}

	public void SetMoveDir(Vector3 dir)
	{
		dir.z = 0f;
		MoveDir = dir.normalized;
		FaceMoveDir();
	}

	protected override void Update()
	{
		if (_moving)
		{
			Vector3 wanted = _baseDir;
			B1Object target = FindNearestTarget();
			if (target != null)
			{
				wanted = target.GetCachedTransform().position - GetCachedTransform().position;
				wanted.z = 0f;
			}

			if (wanted.sqrMagnitude > float.Epsilon)
			{
				// Turns by the shorter way, at most TurnSpeed * deltaTime degrees this frame.
				float cur = Mathf.Atan2(MoveDir.y, MoveDir.x) * Mathf.Rad2Deg;
				float diff = Mathf.Atan2(wanted.y, wanted.x) * Mathf.Rad2Deg - cur;
				while (diff > 180f) diff -= 360f;
				while (diff < -180f) diff += 360f;
				float step = TurnSpeed * Time.deltaTime;
				cur = (cur + Mathf.Clamp(diff, -step, step)) * Mathf.Deg2Rad;
				MoveDir = new Vector3(Mathf.Cos(cur), Mathf.Sin(cur), 0f);
				FaceMoveDir();
			}
		}

		base.Update();
	}

	private void FaceMoveDir()
	{
		if (MoveDir.sqrMagnitude > float.Epsilon)
		{
			// 0 degrees faces up (+y).
			GetCachedTransform().rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-MoveDir.x, MoveDir.y) * Mathf.Rad2Deg);
		}
	}
}
