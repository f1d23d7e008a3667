using UnityEngine;

/// <summary>
/// A hero's active skill and its state, on the hero prefab: the skill object to spawn (Data), its
/// icon and SP cost for the slot UI, the cool time, and the ring around the hero that shows the
/// skill (a bar draining while the skill is active, filling while it recharges, and a spinning
/// effect when it is ready). B1Player.UseActiveSkill and UpdateSkillProgress run it.
/// </summary>
public class B1PlayerActiveSkill : MonoBehaviour
{
	public B1ObjectSpawn Data = new B1ObjectSpawn();

	public string SkillIconName;
	public int SkillSP;

	public float CoolTimeSec;
	public float rechargeRemainTime;

	public float skillActivatingTime = 1.0f;
	public float skillActivatingRemainTime;
	public bool skillActivating;

	public Transform skillActiveEffectTransform;
	public GameObject SkillProgressBG;
	public Transform SkillProgressFGTransform;
}
