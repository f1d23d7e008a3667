using System;

/// <summary>
/// A move-speed change (a slow debuff) set on a component and copied into the mover's list
/// when it is applied: Variation is added to the speed factor for KeepTime seconds, or for good
/// when Infinite; a Stackable one is added beside those of the same id, another replaces them.
/// </summary>
[Serializable]
public class B1AbnormalMoveSpeed
{
	public float Variation;
	public float KeepTime;
	public bool Infinite;
	public bool Stackable;

	public B1AbnormalMoveSpeed()
	{
	}

	public B1AbnormalMoveSpeed(B1AbnormalMoveSpeed other)
	{
		this.Variation = other.Variation;
		this.KeepTime = other.KeepTime;
		this.Infinite = other.Infinite;
		this.Stackable = other.Stackable;
	}
}
