using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class : B1LevelOwnerGroup
/// </summary>
public class B1LevelOwnerGroup : MonoBehaviour
{
	/// <summary>
	/// Select destroys this whole GameObject, so any child level owners go with it.
	/// </summary>
	public List<LevelOwnerGroupInfo> LevelOwners = new List<LevelOwnerGroupInfo>();

	#region Public Method
	/// <summary>
	/// Selects this instance.
	/// </summary>
	public void Select()
	{
		Destroy(this.gameObject);
	}
	#endregion Public Method
}
