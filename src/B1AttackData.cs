using System;

/// <summary>
/// One attack of a character or obstacle (an entry of B1AttackComponent.Bullet): the bullet to
/// spawn (Data), its stats, its share of the fire ratio and the attack animation.
/// </summary>
[Serializable]
public class B1AttackData
{
	public B1ObjectSpawn Data = new B1ObjectSpawn();

	public float Atk;
	public float AtkSpeed;
	public float MoveSpeed;
	public float Range;
	public float PlayBackSpeed = 1.0f;
	public float PushForce;
	public float PushForceRatio = 100.0f;

	// Share of this attack among the owner's attacks.
	public ushort Ratio;

	// Delay added after the attack, in frames of 1/30 s.
	public int FireRateCorrectionFrame;

	public string AttackAnimation;
}
