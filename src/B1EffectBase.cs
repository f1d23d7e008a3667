using UnityEngine;

/// <summary>
/// A spawned visual effect (hit sparks, buffs, revival, death ghosts): a pooled object of type
/// OTD_EFFECT whose skeleton plays at AnimationSpeed. How long it lives is set by the destroy
/// options of B1Object (time over, end of animation) or by whoever spawned it.
/// </summary>
public class B1EffectBase : B1Object
{
	[SerializeField]
	private float animationSpeed = 1.0f;

	public float AnimationSpeed
	{
		get { return animationSpeed; }
	}

	protected override void Awake()
	{
		Type = B1Enums.ObjectTypeDef.OTD_EFFECT;
		base.Awake();
		if (Skel != null)
		{
			Skel.timeScale = animationSpeed;
		}
	}

	public override void Initialize()
	{
		if (Skel != null)
		{
			Skel.timeScale = animationSpeed;
		}
		base.Initialize();
	}
}
