/*
 * Holds references to one daily-mode day tab's foreground, icon and label.
 */
using UnityEngine;

public class B1UIPopupdailyModeDayTabIdentity : MonoBehaviour
{
	public dfControl TabFG;
	public dfSprite TabIcon;
	public dfLabel TabLabel;
}
