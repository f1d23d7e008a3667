using UnityEngine;

/// <summary>
/// Aimed mover: each time it is (re)started it turns MoveDir toward the nearest target and then
/// flies straight like B1Move_Normal. Objects of the player's side aim at the nearest NPC, all
/// others at the nearest hero. With no target it keeps its current MoveDir.
/// </summary>
public class B1Move_Targeting : B1MoveBase
{
	public override void Restart()
	{
		AimAtTarget();
		base.Restart();
	}

	private void AimAtTarget()
	{
		B1Object nearest = FindNearestTarget();
		if (nearest == null)
		{
			return;
		}

		Vector3 dir = nearest.GetCachedTransform().position - GetCachedTransform().position;
		dir.z = 0f;
		if (dir.sqrMagnitude > float.Epsilon)
		{
			MoveDir = dir.normalized;
		}
	}
}
