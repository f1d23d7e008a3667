using UnityEngine;

/// <summary>
/// The loading overlay shown while a scene is being loaded. It is never hidden again: the scene
/// change removes it.
/// </summary>
public class B1LoadingScreen : MonoBehaviour
{
	public dfControl LoadingPanel;

	public void LoadingStart()
	{
		gameObject.SetActive(true);
		LoadingPanel.IsVisible = true;
		LoadingPanel.BringToFront();
	}
}
