/*
 * Drives a team-arrangement popup with three slots: leader, second and third. Enter clones each
 * owned character's lobby object once into ShowingPlayers, copies the current team ids from
 * B1LobbyHelper into local fields and draws the slots. A slot click compares the selected
 * character with B1LobbyHelper's team and swaps or assigns the local ids, then leaves join mode,
 * so further slot clicks are ignored until Enter runs again. SetMember turns the local ids into
 * table ids and sends them to the server unless they match the current team. Leave hides the
 * clones but keeps them for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class B1PopupCharPosition : B1PopupBase
{
    /// <summary>
    /// Chooses the title in UpdateUI: system message 844 when true, 845 when false.
    /// </summary>
    public bool TeamJoinOrPosChange = true;

    /// <summary>
    /// Working copy of the team, edited by the switch and join methods and sent only by SetMember;
    /// 0 and UInt32.MaxValue are treated as an empty slot.
    /// </summary>
    private uint leaderID;
    private uint secondaryID;
    private uint thirdID;
    /// <summary>
    /// Set true by Enter and cleared by every switch, join or same-slot click; while false, slot
    /// clicks return at once and UpdateUI hides all three arrows.
    /// </summary>
    private bool IsDoingJoinTeam;
    private B1UIPopupTeamPositionIdentity _identity;


    /// <summary>
    /// Clones keyed by character table id; entries are added in Enter and never removed, so clones
    /// persist across openings.
    /// </summary>
    private Dictionary<uint, GameObject> ShowingPlayers = new Dictionary<uint, GameObject>();

    /// <summary>
    /// Scratch list refilled by Enter on each rebuild.
    /// </summary>
    internal List<uint> _tempCharacterTableIds = new List<uint>();

    public B1PopupCharPosition(string name)
        : base(name)
    {
    }

    public override void Enter()
    {
        if (this.ShowingPlayers != null)
        {
            // The clone loop runs only when the helper reports more owned characters than clones
            // exist; with equal counts it is skipped.
            if (B1LobbyHelper.GetHaveCharacterCount() > ShowingPlayers.Count)
            {
                _tempCharacterTableIds.Clear();
                B1LobbyHelper.GetHaveCharacterTableIds(_tempCharacterTableIds);

                for (int i = 0; i < _tempCharacterTableIds.Count; ++i)
                {
                    uint tableId = _tempCharacterTableIds[i];
                    // Ids that already have a clone are skipped, so each table id gets exactly one
                    // clone.
                    if (!ShowingPlayers.ContainsKey(tableId))
                    {
                        GameObject ManagedCharObject = B1LobbyManager.Instance.GetCharacter(tableId);
                        // UpdateHeroSlot moves and reparents these objects, so working on a copy
                        // leaves the object returned by GetCharacter untouched.
                        GameObject CharObject = (GameObject)UnityEngine.Object.Instantiate(ManagedCharObject);

                        if (CharObject != null)
                        {
                            B1LobbyPlayer B1LobbyCharacter = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(CharObject);

                            if (B1LobbyCharacter != null)
                            {
                                B1LobbyCharacter.UpdateOptionStatus = false;
                                B1LobbyCharacter.Info = B1LobbyHelper.GetItemCharacter(tableId);
                            }

                            // Hidden until UpdateUI places it in a slot.
                            CharObject.SetActive(false);
                            this.ShowingPlayers.Add(tableId, CharObject);
                        }
                    }
                }
            }
        }

        // Re-copying the ids on every Enter discards any edits that were never submitted.
        IsDoingJoinTeam = true;
        leaderID = B1LobbyHelper.LeaderID;
        secondaryID = B1LobbyHelper.SecondaryID;
        thirdID = B1LobbyHelper.ThirdID;

        if (this._identity == null)
        {
            // Looked up once and cached for later openings.
            this._identity = B1ObjectHelper.GetSafeComponent<B1UIPopupTeamPositionIdentity>((Component)B1LobbyManager.Instance.GetPanel(PopupName));
        }

        UpdateUI();
    }

    public override void Leave()
    {
        // Clones are only hidden here and remain in the dictionary for the next Enter.
        foreach (var item in this.ShowingPlayers)
        {
            GameObject player = item.Value;
            player.SetActive(false);
        }
    }

    public override void Pause(bool invisible = false)
    {
    }

    public override void Resume()
    {
    }

    public override void UpdateUI()
    {

        // Nothing is drawn until Enter has resolved the identity component.
        if (_identity == null)
        {
            return;
        }

        foreach (var item in this.ShowingPlayers)
        {
            GameObject ManagedPlayerObject = item.Value;

            B1LobbyPlayer B1LobbyCharacter = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(ManagedPlayerObject);
            if (B1LobbyCharacter != null)
            {
                // Matching uses the component's ID, not the dictionary key.
                if (leaderID == B1LobbyCharacter.ID)
                {
                    //위치.
                    UpdateHeroSlot(_identity.LeaderPositionButton, ManagedPlayerObject);

                    B1LobbyCharacter.UpdateOptionStatus = false;
                    B1LobbyCharacter.UpdateStatus(true);
                }
                else if (secondaryID == B1LobbyCharacter.ID)
                {
                    //위치.
                    UpdateHeroSlot(_identity.SecondPositionButton, ManagedPlayerObject);

                    B1LobbyCharacter.UpdateOptionStatus = false;
                    B1LobbyCharacter.UpdateStatus(true);
                }
                else if (thirdID == B1LobbyCharacter.ID)
                {
                    //위치.
                    UpdateHeroSlot(_identity.ThirdPositionButton, ManagedPlayerObject);

                    B1LobbyCharacter.UpdateOptionStatus = false;
                    B1LobbyCharacter.UpdateStatus(true);
                }
                else
                {
                    // Characters that hold no slot stay hidden.
                    ManagedPlayerObject.SetActive(false);
                }
            }
        }

        if (this.TeamJoinOrPosChange)
        {
            _identity.TitleLabel.Text = B1DataNodeHelper.GetSystemMessage(844);
        }
        else
        {
            _identity.TitleLabel.Text = B1DataNodeHelper.GetSystemMessage(845);
        }

        // In join mode an arrow shows on each slot the selected character does not already hold.
        // Example: if the selected character is the second member, the leader and third arrows
        // show and the second arrow is hidden.
        _identity.LeaderPositionArrow.IsVisible = IsDoingJoinTeam &&
            (B1LobbyManager.Instance.SelectedCharacterID != leaderID);

        _identity.SecondPositionArrow.IsVisible = IsDoingJoinTeam &&
            (B1LobbyManager.Instance.SelectedCharacterID != secondaryID);

        _identity.ThirdPositionArrow.IsVisible = IsDoingJoinTeam &&
            (B1LobbyManager.Instance.SelectedCharacterID != thirdID);

        // If the selected character is the leader, the second and third arrows show only when
        // those slots are filled, so the leader cannot be moved into an empty slot.
        if (IsDoingJoinTeam && B1LobbyManager.Instance.SelectedCharacterID == leaderID)
        {
            _identity.SecondPositionArrow.IsVisible = (secondaryID != UInt32.MaxValue);
            _identity.ThirdPositionArrow.IsVisible = (thirdID != UInt32.MaxValue);
        }
    }




    public override void Update()
    {
    }
    /// <summary>
    /// Submits the local team. It stops with a notice when there is no leader and closes without a
    /// request when nothing changed; otherwise it sends the three table ids and handles the reply.
    /// </summary>
    public void SetMember()
    {
        // 리더 설정 확인
        if (leaderID == 0 || leaderID == UInt32.MaxValue)
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_TeamSetting_LeaderMustSet);
            return;
        }

        // 순서 연산.
        B1CharacterData LeaderCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(leaderID);
        // Empty slot ids can produce null data here; the null checks below rely on that.
        B1CharacterData SecondCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(secondaryID);
        B1CharacterData ThirdCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(thirdID);

        uint LeaderTableId = LeaderCharacterData.GetTableId();
        // An empty second or third slot is sent as UInt32.MaxValue.
        uint SecondTableId = UInt32.MaxValue;
        uint ThridTableId = UInt32.MaxValue;

        if (SecondCharacterData != null)
        {
            SecondTableId = SecondCharacterData.GetTableId();
        }
        if (ThirdCharacterData != null)
        {
            ThridTableId = ThirdCharacterData.GetTableId();
        }

        // When the table ids match the player's current team slots 0 to 2, the popup closes
        // without a server call.
        if (LeaderTableId == MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacterTableId(0) &&
            SecondTableId == MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacterTableId(1) &&
            ThridTableId == MonoSingleton<B1GameClient>.Instance.Player.GetTeamCharacterTableId(2))
        {
            B1LobbyManager.Instance.ClosePopup("Popup_CharPosition", false);
            return;
        }

        // Input blocking and the loading indicator are both undone at the start of the callback,
        // before any result branch runs.
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        // 리더 및 멤버 설정 시도
        MonoSingleton<B1GameClient>.Instance.TryPlayerTeamSetting(LeaderTableId, SecondTableId, ThridTableId, delegate (B1GameResultCode result)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            if (result == B1GameResultCode.Success)
            {
                B1LobbyManager.Instance.ClosePopup("Popup_CharPosition", false);
                // After a successful save the lobby character is refreshed, and the character info
                // popup is flagged and redrawn.
                B1LobbyManager.Instance.PlayCharacter();

                B1PopupCharInfo charInfoPopup = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
                charInfoPopup.SetNeedUpdateUIChar(true);
                charInfoPopup.UpdateUI();
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // SetMember is passed to the notice as a callback; it reads the local ids, which
                // this method leaves unchanged.
                B1LobbyManager.Instance.OpenPopupNotice(result, SetMember);
            }
            else
            {
                // For any other failure the popup closes, so the next Enter re-copies the saved
                // team and the local edits are lost.
                B1LobbyManager.Instance.ClosePopup("Popup_CharPosition", false);
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });

    }

    /// <summary>
    /// Shows a clone inside a slot: it converts the point at 0.5 and 0.8 of the slot control to
    /// world space, moves the object there, reparents it under the slot and puts it on the
    /// GUIPopupTopOverlap layer.
    /// </summary>
    private void UpdateHeroSlot(dfControl slotControl, GameObject player)
    {
        if (null == player)
        {
            return;
        }

        Vector3 PositionToScreen = (Vector3)slotControl.GetManager().GUIToWorldPoint(slotControl, 0.5f, 0.8f);
        player.transform.position = PositionToScreen;
        player.transform.parent = slotControl.transform;
        player.layer = LayerMask.NameToLayer("GUIPopupTopOverlap");
        player.SetActive(true);
    }

    /// <summary>
    /// Swaps leader and second; for example, leader 5 and second 7 become leader 7 and second 5. An
    /// empty second slot is refused with the leader-must-set notice.
    /// </summary>
    private void SwitchMemberLeft()
    {
        if ((secondaryID == 0) || (secondaryID == UInt32.MaxValue))
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_TeamSetting_LeaderMustSet);
            return;
        }

        uint LeaderBackup = leaderID;
        leaderID = secondaryID;
        secondaryID = LeaderBackup;

        IsDoingJoinTeam = false;
        UpdateUI();
    }

    /// <summary>
    /// Swaps leader and third, refusing an empty third slot in the same way.
    /// </summary>
    private void SwitchMemberRight()
    {
        if ((thirdID == 0) || (thirdID == UInt32.MaxValue))
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_TeamSetting_LeaderMustSet);
            return;
        }

        uint LeaderBackup = leaderID;
        leaderID = thirdID;
        thirdID = LeaderBackup;

        IsDoingJoinTeam = false;
        UpdateUI();
    }

    /// <summary>
    /// Swaps second and third with no empty check, so an empty slot can be swapped in.
    /// </summary>
    private void SwitchMemberLeftRight()
    {
        uint LeftBackup = secondaryID;
        secondaryID = thirdID;
        thirdID = LeftBackup;

        IsDoingJoinTeam = false;
        UpdateUI();
    }

    /// <summary>
    /// Overwrites the slot, which drops its previous member from the team. The three join methods
    /// work the same way for their own slot.
    /// </summary>
    private void JoinMemberLeader(uint ID)
    {
        leaderID = ID;

        IsDoingJoinTeam = false;
        UpdateUI();
    }

    private void JoinMemberLeft(uint ID)
    {
        secondaryID = ID;

        IsDoingJoinTeam = false;
        UpdateUI();
    }


    private void JoinMemberRight(uint ID)
    {
        thirdID = ID;

        IsDoingJoinTeam = false;
        UpdateUI();
    }


    /// <summary>
    /// Acts only in join mode and only when this slot's arrow is visible. It branches on where the
    /// selected character sits in B1LobbyHelper's saved team, not in the local copy. Picking the
    /// slot it already holds just ends join mode.
    /// </summary>
    public void OnClickLeaderSlot()
    {
        if (IsDoingJoinTeam == false)
        {
            return;
        }

        if (_identity.LeaderPositionArrow.IsVisible == false)
        {
            return;
        }

        uint ID = B1LobbyManager.Instance.SelectedCharacterID;

        if (B1LobbyHelper.LeaderID == ID)
        {
            IsDoingJoinTeam = false;
            UpdateUI();
        }
        else if (B1LobbyHelper.SecondaryID == ID)
        {
            SwitchMemberLeft();
        }
        else if (B1LobbyHelper.ThirdID == ID)
        {
            SwitchMemberRight();
        }
        else
        {
            JoinMemberLeader(ID);
        }
    }

    /// <summary>
    /// Same flow as the leader slot: it swaps with the leader or third member, or adds an outside
    /// character as second.
    /// </summary>
    public void OnClickSecondarySlot()
    {
        if (IsDoingJoinTeam == false)
        {
            return;
        }

        if (_identity.SecondPositionArrow.IsVisible == false)
        {
            return;
        }

        uint ID = B1LobbyManager.Instance.SelectedCharacterID;

        if (B1LobbyHelper.LeaderID == ID)
        {
            SwitchMemberLeft();
        }
        else if (B1LobbyHelper.SecondaryID == ID)
        {
            IsDoingJoinTeam = false;
            UpdateUI();
        }
        else if (B1LobbyHelper.ThirdID == ID)
        {
            SwitchMemberLeftRight();
        }
        else
        {
            JoinMemberLeft(ID);
        }
    }

    /// <summary>
    /// Same flow as the leader slot: it swaps with the leader or second member, or adds an outside
    /// character as third.
    /// </summary>
    public void OnClickThirdSlot()
    {
        if (IsDoingJoinTeam == false)
        {
            return;
        }

        if (_identity.ThirdPositionArrow.IsVisible == false)
        {
            return;
        }

        uint ID = B1LobbyManager.Instance.SelectedCharacterID;

        if (B1LobbyHelper.LeaderID == ID)
        {
            SwitchMemberRight();
        }
        else if (B1LobbyHelper.SecondaryID == ID)
        {
            SwitchMemberLeftRight();
        }
        else if (B1LobbyHelper.ThirdID == ID)
        {
            IsDoingJoinTeam = false;
            UpdateUI();
        }
        else
        {
            JoinMemberRight(ID);
        }
    }

    /// <summary>
    /// This button and OnClickSwitchRight have no join-mode guard, so pressing one repeatedly swaps
    /// back and forth.
    /// </summary>
    public void OnClickSwitchLeft()
    {
        SwitchMemberLeft();
    }

    public void OnClickSwitchRight()
    {
        SwitchMemberRight();
    }
}
