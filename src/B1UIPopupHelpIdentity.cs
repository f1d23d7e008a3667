using UnityEngine;

/// <summary>
/// Holds only a description label and has no click handlers.
/// </summary>
public class B1UIPopupHelpIdentity : MonoBehaviour
{
	public dfLabel DescLabel;
}
