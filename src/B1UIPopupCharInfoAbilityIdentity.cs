/*
 * Holds the tab buttons, panels and focus markers for the skill and info tabs, with no behaviour
 * of its own.
 */
using UnityEngine;

public class B1UIPopupCharInfoAbilityIdentity : MonoBehaviour
{
    public dfControl SkillTabBtn;
    public dfControl InfoTabBtn;
    public dfControl SkillPanel;
    public dfControl SkillFocus;
    public dfControl InfoPanel;
    public dfControl InfoFocus;

    public B1UIPopupCharInfoAbilityIdentity() { }
}
