using UnityEngine;

/// <summary>
/// A hero's auto-active skill, on the hero prefab: every chanceTimeSecMin..chanceTimeSecMax
/// seconds B1Player casts the DataList entry of the skill's current phase.
/// </summary>
public class B1PlayerAutoActiveSkill : MonoBehaviour
{
	public float chanceTimeSecMin;
	public float chanceTimeSecMax;

	public B1ObjectSpawn[] DataList = new B1ObjectSpawn[0];
}
