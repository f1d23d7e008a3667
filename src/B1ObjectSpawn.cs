using System;
using UnityEngine;

/// <summary>
/// A prefab reference edited in the Inspector: the cached object's name, the resource folder it
/// loads from, and the offset added to the position it is spawned at.
/// </summary>
[Serializable]
public class B1ObjectSpawn
{
	public string Obj;
	public B1Enums.RESOURCEPATH Path = B1Enums.RESOURCEPATH.PATH_NONE;
	public Vector3 Offset = Vector3.zero;
}
