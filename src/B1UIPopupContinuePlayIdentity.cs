/*
 * A Unity component with no behaviour of its own; its public fields expose a panel and labels for
 * other code to set.
 */
using UnityEngine;

public class B1UIPopupContinuePlayIdentity : MonoBehaviour
{
    public dfControl PopupPanel;

    public dfLabel ContinueTitle;
    public dfLabel RewardBoxCount;

    public dfLabel DescRequestContinue;
    public dfLabel DescContinueAdvantage;
    public dfLabel DescGiveup;

    public dfLabel ImmediatelyRevivalLabel;
    public dfLabel AdsRevivalLabel;

    public dfLabel GiveupLabel;
}
