using UnityEngine;

/// <summary>
/// The cheat popup of test builds. B1LobbyManager loads it only when LiveBuild is off.
/// </summary>
public class B1UIPopupCheatIdentity : MonoBehaviour
{
	public void OpenPopup()
	{
		gameObject.SetActive(true);
	}
}
