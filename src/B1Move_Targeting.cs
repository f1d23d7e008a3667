using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aimed mover: each time it is (re)started it turns MoveDir toward the nearest target and then
/// flies straight like B1Move_Normal. Objects of the player's side aim at the nearest NPC, all
/// others at the nearest hero. With no target it keeps its current MoveDir.
/// </summary>
public class B1Move_Targeting : B1MoveBase
{
	private static List<B1Object> _candidates = new List<B1Object>();

	public override void Restart()
	{
		AimAtTarget();
		base.Restart();
	}

	private void AimAtTarget()
	{
		B1Object self = GetComponent<B1Object>();
		bool playerSide = self != null && (self.IsPlayer() || self.IsPlayerBullet());

		if (playerSide)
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
			float dist = d.sqrMagnitude;
			if (dist < nearestDist)
			{
				nearestDist = dist;
				nearest = obj;
			}
		}

		if (nearest != null && nearestDist > float.Epsilon)
		{
			Vector3 dir = nearest.GetCachedTransform().position - myPos;
			dir.z = 0f;
			MoveDir = dir.normalized;
		}
	}
}
