using UnityEngine;

/// <summary>
/// The lobby's bottom menu. The buttons are bound to B1ButtonEventReceiver.
/// </summary>
public class B1UILobbyBottomMenuIdentity : MonoBehaviour
{
	public dfControl HomeButton;
	public dfControl TeamButton;
	public dfControl GachaButton;
	public dfControl OptionButton;

	public dfControl TeamNoticeIcon;
	public dfControl GachaNoticeIcon;
	public dfControl QuestNoticeIcon;
}
