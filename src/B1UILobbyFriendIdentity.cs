/*
 * Forwards the Facebook invite click to the Friend lobby, doing nothing when that lobby is missing
 * or of another type.
 */
using UnityEngine;

public class B1UILobbyFriendIdentity : MonoBehaviour
{
    private dfControl FriendInviteTabBtn;
    private dfControl FriendInviteTabFocus;
    private dfControl FriendInviteTabLabel;
    private dfControl FriendInviteTabPanel;

    public void OnClickInviteFacebook()
    {
        B1LobbyFriend lobbyFriend = B1LobbyManager.Instance.GetLobby("Friend") as B1LobbyFriend;
        if (lobbyFriend != null)
            lobbyFriend.OnClickInviteFacebook();
    }
}
