/*
 * Declares an enum of update timings with one bit per value, and a plain asset-bundle resource
 * record.
 */
using UnityEngine;

public enum AreaUpdateTiming
{
	OnReciveMessage = 0x00000001,
	Awake = 0x00000002,
	OnEnable=0x00000004,
	Start=0x00000008,
	Update=0x00000010,
	FixedUpdate=0x00000020

}

public struct AssetBundleResourceInfo
{
	public int pathIndex;
	public string fileName;
	public int version;
}
