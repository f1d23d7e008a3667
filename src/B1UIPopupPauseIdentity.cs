using UnityEngine;

/// <summary>
/// The pause popup of the game scene. Its buttons are bound to B1GameController.
/// </summary>
public class B1UIPopupPauseIdentity : MonoBehaviour
{
	public dfControl PopupPanel;
	public dfLabel StageName;

	public dfLabel MissionRankDesc;
	public dfLabel AllMissionCompleteLabel;
	public dfControl MissionRankRewardPanel;
	public dfSprite MissionRankRewardIcon;
	public dfLabel MissionRankRewardCountLabel;

	/// <summary>
	/// There is one check per choice of each option, in pairs. Nothing in this class links the two
	/// checks of a pair.
	/// </summary>
	public dfControl ControlTypeVirtualPadCheck;
	public dfControl ControlTypeTouchPosRelativeCheck;
	public dfControl SkillButtonPosRightCheck;
	public dfControl SkillButtonPosLeftCheck;
	public dfControl JoystickPosFixOnCheck;
	public dfControl JoystickPosFixOffCheck;
	public dfControl JoystickPosFixBlind;
	public dfSlider JoystickSizeSlider;
	public dfControl JoystickSizeBlind;

	public dfControl GiveupButton;
}
