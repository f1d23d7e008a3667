using System;
using UnityEngine;

/// <summary>
/// A weapon's attacks, one index per attack: the animation, the bullet prefab and its offset,
/// the fire ratio and the delay after the attack (frames of 1/30 s).
/// </summary>
[Serializable]
public class B1BulletBaseStat
{
	public string[] AttackAnimation = new string[0];
	public string[] BulletObject = new string[0];
	public ushort[] BulletRatio = new ushort[0];
	public Vector3[] BulletOffset = new Vector3[0];
	public int[] FireRateCorrectionFrame = new int[0];
}
