/*
 * Selecting the group hides and caches every child B1LevelOwner. CheckStart then polls each frame
 * until the group's y position reaches 12 or below and starts LoopStart, which waits Term seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelLoopGroupInfo
{
	public GameObject LevelOwner;
	public int Ratio;
}

/// <summary>
/// Class : B1LevelLoopGroup
/// </summary>
public class B1LevelLoopGroup : MonoBehaviour
{
	public List<LevelOwnerGroupInfo> LevelOwners = new List<LevelOwnerGroupInfo>();
	public float Term = 0;
	private WaitForSeconds termWait;
	#region Awake
	void Awake()
	{
		// With Term at 0, termWait stays null, and yielding null in LoopStart resumes on the next
		// frame.
		if(Term > float.Epsilon)
			termWait = new WaitForSeconds(Term);
	}
	#endregion

	#region Public Method
	/// <summary>
	/// Selects this instance.
	/// </summary>
	public void Select()
	{
		B1LevelOwner[] childLevelOwners = GetComponentsInChildren<B1LevelOwner>();
		
		// Hide runs before Cache for each owner, deactivating its children before their spawn
		// resources are loaded.
		foreach ( B1LevelOwner childLevelOwner in childLevelOwners )
		{
			childLevelOwner.Hide();
			childLevelOwner.Cache();
		}

		StartCoroutine("CheckStart");
	}

	/// <summary>
	/// Checks the start.
	/// </summary>
	private IEnumerator CheckStart()
	{
		while (true)
		{
			if ( transform.position.y <= 12.0f )
			{
				StartCoroutine("LoopStart");

				yield break;
			}

			yield return B1GlobalStaticValue.frameWait;
		}
	}

	/// <summary>
	/// Children the start.
	/// </summary>
	private IEnumerator LoopStart()
	{
        yield return termWait;
	}
	#endregion Public Method
}
