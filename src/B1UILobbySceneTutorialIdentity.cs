using UnityEngine;
using System;

/// <summary>
/// The tutorial overlay of the lobby. B1TutorialHelper binds the one control the player may tap
/// to OnTouchEvent, which calls the step it armed in CurrentTouchEventNotify.
/// </summary>
public class B1UILobbySceneTutorialIdentity : MonoBehaviour
{
	public GameObject PopupTutorialObject;
	public dfControl PopupTutorial;
	public dfControl TouchScreen;
	public dfControl Arrow_BottomDir;

	public dfControl TutorialPanel_Top;
	public dfLabel TutorialPanel_Top_Desc;
	public dfSprite TutorialPanel_Top_Portrait;
	public dfLabel TutorialPanel_Top_PortraitName;

	// The state of the current EnableClickEvent, undone by DisableClickEvent.
	[NonSerialized] public dfEventBinding CurrentEventBinding = null;
	[NonSerialized] public dfControl CurrentEventControl = null;
	[NonSerialized] public dfControl CurrentTouchBlockScreen = null;
	[NonSerialized] public Transform OriginParentControlTransform = null;
	[NonSerialized] public int OriginZOrder = -1;
	[NonSerialized] public Action CurrentTouchEventNotify = null;

	public void OnTouchEvent()
	{
		if (CurrentTouchEventNotify != null)
			CurrentTouchEventNotify();
	}
}
