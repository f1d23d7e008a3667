using UnityEngine;
using System;

/// <summary>
/// The tutorial overlay of the game scene. A tap on the touch screen calls touchScreenCallback, the
/// step that B1TutorialHelper armed.
/// </summary>
public class B1UIGameSceneTutorialIdentity : MonoBehaviour
{
	public dfControl PopupTutorial;
	public B1IntroScreen IntroScreen;
	public dfControl stageFade;

	public dfControl TutorialPanel_Top;
	public dfLabel TutorialPanel_Top_Desc;
	public dfLabel MiddleDesc;

	public dfControl TouchScreenControl;
	public dfControl BottomTouchScreenLabel;
	public dfControl Arrow_Skill;

	[NonSerialized] public Action touchScreenCallback = null;

	/// <summary>
	/// Shows the "touch the screen" hint and starts its tween.
	/// </summary>
	public void StartTouchFinger()
	{
		BottomTouchScreenLabel.IsVisible = true;
		B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(BottomTouchScreenLabel);
		if (tweenComponent != null)
			tweenComponent.Play();
	}

	public void OnClickTouchScreen()
	{
		if (touchScreenCallback != null)
			touchScreenCallback();
	}
}
