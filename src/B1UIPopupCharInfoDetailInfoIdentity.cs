using UnityEngine;

/// <summary>
/// The detail info tab of the character info popup: class, main weapon and the four stat blocks.
/// </summary>
public class B1UIPopupCharInfoDetailInfoIdentity : MonoBehaviour
{
	public dfControl Panel;

	public dfLabel ClassTitle;
	public dfLabel ClassNameLabel;
	public dfLabel MainWeaponTypeTitle;
	public dfLabel MainWeaponTypeLabel;

	public dfLabel AtkTitle;
	public dfLabel AtkStatusNameLabel;
	public dfLabel AtkStatusCharLabel;

	public dfLabel ArmorTitle;
	public dfLabel ArmorStatusNameLabel;
	public dfLabel ArmorStatusCharLabel;

	public dfLabel HPTitle;
	public dfLabel HPStatusNameLabel;
	public dfLabel HPStatusCharLabel;

	public dfLabel SpecialTitle;
	public dfLabel SpecialStatusNameLabel;
	public dfLabel SpecialStatusCharLabel;
}
