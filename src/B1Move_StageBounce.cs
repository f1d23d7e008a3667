using UnityEngine;

/// <summary>
/// Mover that bounces inside the stage: it moves along MoveDir like B1Move_Normal until it is
/// fully inside the stage area (x 0..8, y 0..14, B1GlobalStaticValue bounds), and from then on it
/// turns back (mirrors MoveDir) whenever it reaches an edge.
/// </summary>
public class B1Move_StageBounce : B1MoveBase
{
	private bool _startedBounce;

	/// <summary>
	/// True once the object has come inside the stage and bounces on its edges.
	/// </summary>
	public bool IsStartedBounce()
	{
		return _startedBounce;
	}

	protected override void OnDisable()
	{
		_startedBounce = false;
		base.OnDisable();
	}

	protected override void Update()
	{
		base.Update();

		if (!_moving)
		{
			return;
		}

		Vector3 p = GetCachedTransform().position;
		if (!_startedBounce)
		{
			if (!B1GlobalStaticValue.CollisionHorizonal(p.x) && !B1GlobalStaticValue.CollisionVertical(p.y))
			{
				_startedBounce = true;
			}
			return;
		}

		if ((B1GlobalStaticValue.CollisionLeft(p.x) && MoveDir.x < 0f) || (B1GlobalStaticValue.CollisionRight(p.x) && MoveDir.x > 0f))
		{
			MoveDir.x = -MoveDir.x;
		}
		if ((B1GlobalStaticValue.CollisionDown(p.y) && MoveDir.y < 0f) || (B1GlobalStaticValue.CollisionUp(p.y) && MoveDir.y > 0f))
		{
			MoveDir.y = -MoveDir.y;
		}
	}
}
