/*
 * Serializable data holder pairing an Angle with a Frame; it has no logic.
 */
using UnityEngine;

[System.Serializable]
public class SkillChimeraInfo
{
	public float Angle;
	public float Frame;
}
