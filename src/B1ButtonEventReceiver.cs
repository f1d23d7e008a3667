/*
 * Routes GUI input to the game's controllers and lobby screens. Key events, mouse clicks and
 * parameterless button callbacks each forward to one of these targets:
 * B1ObjectHelper.gSlotController, B1ObjectHelper.gGameController, the B1GameResultController on an
 * object named "GameResult", or B1LobbyManager.Instance and its current lobby or popup. Lobby and
 * popup handlers usually check that the manager exists and that the named lobby or popup is
 * current, then cast _CurrentLobby or _CurrentPopup to the concrete screen type. Most handlers
 * also play "UIButton" through B1SoundManager.Instance, some before and some after the forwarded
 * call. The class keeps no fields, so all state it reads lives in those shared singletons and
 * static helpers.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the callback targets that GUI controls invoke. Methods taking (dfControl,
/// dfMouseEventArgs) or (dfControl, dfKeyEventArgs) receive the raising control and its event data.
/// Parameterless methods get none.
/// </summary>
public class B1ButtonEventReceiver : MonoBehaviour {
    #region B1ButtonEventReceiver.cs
    // B1ButtonEventReceiver.cs
    public void KeyPress(dfControl control, dfKeyEventArgs args)
    {
        // Z, X and C map to active skill slots 0, 1 and 2 through the OnClick_GameScene_Skill
        // methods, so keyboard and button input reach TryUseActiveSkill along the same path.
        if (args.KeyCode == KeyCode.Z)
        {
            OnClick_GameScene_Skill1();
        }
        else if (args.KeyCode == KeyCode.X)
        {
            OnClick_GameScene_Skill2();
        }
        else if (args.KeyCode == KeyCode.C)
        {
            OnClick_GameScene_Skill3();
        }
        // This sits outside the if-chain, so the sound plays for every key press this handler
        // receives, including keys other than Z, X and C.
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Holding S starts walking: KeyDown sends the button-down call and KeyUp sends the matching
    /// button-up call. The slot controller gets the same down/up pair that the on-screen walking
    /// handlers produce. Neither key handler plays a sound.
    /// </summary>
    public void KeyDown(dfControl control, dfKeyEventArgs args)
    {
        if (args.KeyCode == KeyCode.S)
        {
            B1ObjectHelper.gSlotController.OnWalkingMoveButonDown();
        }

    }

    /// <summary>
    /// Releasing S ends the walking started in KeyDown. Other keys are ignored.
    /// </summary>
    public void KeyUp(dfControl control, dfKeyEventArgs args)
    {
        if (args.KeyCode == KeyCode.S)
        {
            B1ObjectHelper.gSlotController.OnWalkingMoveButonUp();
        }
    }

    #region GameScene
    /// <summary>
    /// Skill buttons pass a zero-based slot index to TryUseActiveSkill: Skill1 is 0, Skill2 is 1
    /// and Skill3 is 2. These methods play no sound themselves. The sound heard on a key press
    /// comes from KeyPress after it calls them.
    /// </summary>
    public void OnClick_GameScene_Skill1()
    {
        B1ObjectHelper.gSlotController.TryUseActiveSkill(0);
    }

    public void OnClick_GameScene_Skill2()
    {
        B1ObjectHelper.gSlotController.TryUseActiveSkill(1);
    }

    public void OnClick_GameScene_Skill3()
    {
        B1ObjectHelper.gSlotController.TryUseActiveSkill(2);
    }

    /// <summary>
    /// Enable forwards OnWalkingMoveButonDown and Disable forwards OnWalkingMoveButonUp. Both
    /// ignore the mouse event data and play no sound.
    /// </summary>
    public void OnClick_GameScene_Walking_Enable(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1ObjectHelper.gSlotController.OnWalkingMoveButonDown();
    }

    public void OnClick_GameScene_Walking_Disable(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1ObjectHelper.gSlotController.OnWalkingMoveButonUp();
    }

    /// <summary>
    /// Key variant of the walking button that reacts only to V. Together with S in KeyDown/KeyUp,
    /// two different keys drive the same down call.
    /// </summary>
    public void OnClick_GameScene_Walking_Enable_Key(dfControl control, dfKeyEventArgs args)
    {
        if (args.KeyCode == KeyCode.V)
        {
            B1ObjectHelper.gSlotController.OnWalkingMoveButonDown();
        }
    }

    /// <summary>
    /// V release counterpart of the handler above. Any other key is ignored.
    /// </summary>
    public void OnClick_GameScene_Walking_Disable_Key(dfControl control, dfKeyEventArgs args)
    {
        if (args.KeyCode == KeyCode.V)
        {
            B1ObjectHelper.gSlotController.OnWalkingMoveButonUp();
        }
    }

    public void OnClick_GameScene_ChangeLeader1()
    {

    }

    public void OnClick_GameScene_ChangeLeader2()
    {

    }

    public void OnClick_GameScene_ChangeLeader3()
    {

    }

    /// <summary>
    /// Pause, resume, give-up and the game-scene notice buttons call gGameController first and play
    /// the sound after it returns. They assume gGameController is set, because there is no null
    /// check as there is for the lobby manager.
    /// </summary>
    public void OnClick_GameScene_Pause()
    {
        B1ObjectHelper.gGameController.OnClickPause();
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_GameScene_Resume()
    {
        B1ObjectHelper.gGameController.OnClickResume();
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_GameScene_Giveup()
    {
        B1ObjectHelper.gGameController.OnClickGiveup();
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// The game-scene notice popup reports OK and Cancel to gGameController. The PopupScene
    /// handlers route the same choices to B1LobbyManager instead.
    /// </summary>
    public void OnClick_GameScene_PopupNotice_Ok()
    {
        B1ObjectHelper.gGameController.OnClickPopupNoticeOK();
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_GameScene_PopupNotice_Cancel()
    {
        B1ObjectHelper.gGameController.OnClickPopupNoticeCancel();
        B1SoundManager.Instance.PlaySound("UIButton");
    }
    #endregion

    #region RewardScene

    /// <summary>
    /// Each result-screen handler looks up the object named "GameResult" at click time and takes
    /// its B1GameResultController through GetSafeComponent. This one then calls GotoHome.
    /// GameObject.Find only returns active objects, so while GameResult is missing or inactive
    /// nothing is forwarded and only the sound plays.
    /// </summary>
    public void OnClick_RewardScene_GameResult_OK()
    {
        GameObject gameResult = GameObject.Find("GameResult");
        if (gameResult != null)
        {
            B1GameResultController gameResultController = B1ObjectHelper.GetSafeComponent<B1GameResultController>(gameResult);

            gameResultController.GotoHome();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same lookup as the OK button, followed by NextStage.
    /// </summary>
    public void OnClick_RewardScene_GameResult_NextStage()
    {
        GameObject gameResult = GameObject.Find("GameResult");
        if (gameResult != null)
        {
            B1GameResultController gameResultController = B1ObjectHelper.GetSafeComponent<B1GameResultController>(gameResult);

            gameResultController.NextStage();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same lookup, followed by ReplayStage.
    /// </summary>
    public void OnClick_RewardScene_GameResult_ReplayStage()
    {
        GameObject gameResult = GameObject.Find("GameResult");
        if (gameResult != null)
        {
            B1GameResultController gameResultController = B1ObjectHelper.GetSafeComponent<B1GameResultController>(gameResult);

            gameResultController.ReplayStage();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same lookup, followed by OnClickGrowthGuide.
    /// </summary>
    public void OnClick_RewardScene_GameResult_GrowthGuide()
    {
        GameObject gameResult = GameObject.Find("GameResult");
        if (gameResult != null)
        {
            B1GameResultController gameResultController = B1ObjectHelper.GetSafeComponent<B1GameResultController>(gameResult);

            gameResultController.OnClickGrowthGuide();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same lookup, followed by OpenRewardBox. The sound plays whether or not GameResult was found.
    /// </summary>
    public void OnClick_RewardScene_GameResult_OpenRewardBox()
    {
        GameObject gameResult = GameObject.Find("GameResult");
        if (gameResult != null)
        {
            B1GameResultController gameResultController = B1ObjectHelper.GetSafeComponent<B1GameResultController>(gameResult);

            gameResultController.OpenRewardBox();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    #endregion

    #region HomeScene

    /// <summary>
    /// Maps a result code to a lobby change. On Success it switches to the lobby named by uiName.
    /// On any other code it re-enters the current lobby by its own LobbyName, then opens a notice
    /// popup for that code with null for the two remaining arguments.
    /// </summary>
    void ProcessResult(B1GameResultCode result, string uiName)
    {
        if (result == B1GameResultCode.Success)
        {
            if (B1LobbyManager.Instance != null)
            {
                B1LobbyManager.Instance.ChangeLobby(uiName);
            }
        }
        else
        {
            if (B1LobbyManager.Instance != null)
            {
                B1LobbyManager.Instance.ChangeLobby(B1LobbyManager.Instance._CurrentLobby.LobbyName);
            }
            B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
        }
    }

    public void FadeInComplete()
    {

    }

    public void FadeOutComplete()
    {

    }

    /// <summary>
    /// Top-menu currency buttons open the shop on a given tab. The sound plays first. The lobby
    /// changes to "Shop" only when another lobby is current. The tab method then runs in both
    /// cases, so it also works when the shop is already showing.
    /// </summary>
    public void OnClick_TopMenu_Gold(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1SoundManager.Instance.PlaySound("UIButton");
        if (!B1LobbyManager.Instance.IsCurrentLobbyName("Shop"))
        {
            B1LobbyManager.Instance.ChangeLobby("Shop");
        }
        // The shop is fetched by name with GetLobby rather than through _CurrentLobby. The as-cast
        // to B1LobbyShop gives null if that lobby is of another type.
        B1LobbyShop shopLobby = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
        shopLobby.OnClickTabGold();
    }

    /// <summary>
    /// Same shop routing, selecting the tab through OnClickTabCristal.
    /// </summary>
    public void OnClick_TopMenu_CashPoint(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1SoundManager.Instance.PlaySound("UIButton");
        if (!B1LobbyManager.Instance.IsCurrentLobbyName("Shop"))
        {
            B1LobbyManager.Instance.ChangeLobby("Shop");
        }
        B1LobbyShop shopLobby = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
        shopLobby.OnClickTabCristal();
    }

    /// <summary>
    /// Same shop routing, selecting the tab through OnClickTabShield.
    /// </summary>
    public void OnClick_TopMenu_Shield(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1SoundManager.Instance.PlaySound("UIButton");
        if (!B1LobbyManager.Instance.IsCurrentLobbyName("Shop"))
        {
            B1LobbyManager.Instance.ChangeLobby("Shop");
        }
        B1LobbyShop shopLobby = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
        shopLobby.OnClickTabShield();
    }

    /// <summary>
    /// Bottom-menu buttons switch lobbies by name and skip ChangeLobby when that lobby is already
    /// current, so a repeated tap makes no ChangeLobby call. The sound plays whether or not the
    /// manager exists.
    /// </summary>
    public void OnClick_LobbyScene_BottomMenu_Home()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Home"))
                B1LobbyManager.Instance.ChangeLobby("Home");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// The team button's lobby is named "Hero". The TeamScene handlers check the same name before
    /// casting to B1LobbyTeam.
    /// </summary>
    public void OnClick_LobbyScene_BottomMenu_TeamManagement()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Hero"))
                B1LobbyManager.Instance.ChangeLobby("Hero");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_BottomMenu_Shop()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Shop"))
                B1LobbyManager.Instance.ChangeLobby("Shop");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_BottomMenu_Gacha()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
                B1LobbyManager.Instance.ChangeLobby("Gacha");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_BottomMenu_Friend()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Friend"))
                B1LobbyManager.Instance.ChangeLobby("Friend");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_BottomMenu_Quest()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Quest"))
                B1LobbyManager.Instance.ChangeLobby("Quest");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Opens the stage-select popup on top of the home lobby instead of changing lobby.
    /// </summary>
    public void OnClick_LobbyScene_Home_AdventureModeStart()
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.OpenPopup("Popup_AdventureModeStageSelect", false);
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Follows the bottom-menu pattern for the lobby named "Ready".
    /// </summary>
    public void OnClick_LobbyScene_Home_GameReady()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (!B1LobbyManager.Instance.IsCurrentLobbyName("Ready"))
                B1LobbyManager.Instance.ChangeLobby("Ready");
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Home_InviteFriend()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Home"))
            {

            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Home-screen character slots resolve a character object from the ID in B1LobbyHelper
    /// (LeaderID here). That object is stored in SelectedCharacter before OpenPopup, so it already
    /// holds the chosen character when Popup_CharInfo opens. A null object means no popup, and only
    /// the sound plays.
    /// </summary>
    public void OnClick_LobbyScene_Home_LeaderSlot()
    {
        if (B1LobbyManager.Instance != null)
        {
            GameObject obj = B1LobbyManager.Instance.GetCharacter(B1LobbyHelper.LeaderID);
            if (obj != null)
            {
                B1LobbyManager.Instance.SelectedCharacter = obj;
                B1LobbyManager.Instance.OpenPopup("Popup_CharInfo", false);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same flow as the leader slot, using SecondaryID.
    /// </summary>
    public void OnClick_LobbyScene_Home_SecondarySlot()
    {
        if (B1LobbyManager.Instance != null)
        {
            GameObject obj = B1LobbyManager.Instance.GetCharacter(B1LobbyHelper.SecondaryID);
            if (obj != null)
            {
                B1LobbyManager.Instance.SelectedCharacter = obj;
                B1LobbyManager.Instance.OpenPopup("Popup_CharInfo", false);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same flow as the leader slot, using ThirdID.
    /// </summary>
    public void OnClick_LobbyScene_Home_ThirdSlot()
    {
        if (B1LobbyManager.Instance != null)
        {
            GameObject obj = B1LobbyManager.Instance.GetCharacter(B1LobbyHelper.ThirdID);
            if (obj != null)
            {
                B1LobbyManager.Instance.SelectedCharacter = obj;
                B1LobbyManager.Instance.OpenPopup("Popup_CharInfo", false);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Forwards a scroll change to the home lobby only while "Home" is current, so the cast to
    /// B1LobbyHome matches. This handler plays no sound.
    /// </summary>
    public void OnChanged_LobbyScene_Home_RankScroll()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Home"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyHome).OnChangedRankScroll();
            }
        }
    }


    #endregion

    #region TeamScene

    /// <summary>
    /// The "Hero" name check guards the as-cast: `as` yields null on a type mismatch, and calling
    /// through that null would throw. The clicked control is passed along to OnClickHeroSlot.
    /// </summary>
    public void OnClick_LobbyScene_Team_HeroSlot(dfControl control, dfMouseEventArgs args)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Hero"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyTeam).OnClickHeroSlot(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Same guard. The clicked control goes to BuyHero.
    /// </summary>
    public void OnClick_LobbyScene_Team_BuyHero(dfControl control, dfMouseEventArgs args)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Hero"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyTeam).BuyHero(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Forwards the clicked control to OnTeamExit while "Hero" is current.
    /// </summary>
    public void OnClick_LobbyScene_Team_TeamExit(dfControl control, dfMouseEventArgs args)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance != null)
            {
                if (B1LobbyManager.Instance.IsCurrentLobbyName("Hero"))
                {
                    (B1LobbyManager.Instance._CurrentLobby as B1LobbyTeam).OnTeamExit(control);
                }
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    #endregion

    #region GachaScene

    /// <summary>
    /// Gacha slot focus and click go to the manager's SlotEventFocus and SlotEventClick, not to the
    /// B1LobbyGacha instance. OnFocusInven and OnClickInven in Common make the same calls without
    /// the "Gacha" name check.
    /// </summary>
    public void OnFocus_LobbyScene_Gacha_InvenSlot(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
            {
                B1LobbyManager.Instance.SlotEventFocus(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Gacha_InvenSlot(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
            {
                B1LobbyManager.Instance.SlotEventClick(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// The four buy buttons choose a single or ten-count purchase in normal or premium gacha. Each
    /// one requires "Gacha" to be current before casting _CurrentLobby to B1LobbyGacha.
    /// </summary>
    public void OnClick_LobbyScene_Gacha_Buy_Normal1(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyGacha).OnClickNormalGachaBuy1();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Gacha_Buy_Normal10(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyGacha).OnClickNormalGachaBuy10();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Gacha_Buy_Premium1(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyGacha).OnClickPremiumGachaBuy1();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Gacha_Buy_Premium10(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Gacha"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyGacha).OnClickPremiumGachaBuy10();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    #endregion

    #region QuestScene

    public void OnClick_LobbyScene_Quest_Move()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Quest"))
            {

            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// The sound plays before the forward here, unlike most handlers in this class, so it is heard
    /// even if OnClickQuestComplete throws.
    /// </summary>
    public void OnClick_LobbyScene_Quest_Complete(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1SoundManager.Instance.PlaySound("UIButton");
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentLobbyName("Quest"))
            {
                (B1LobbyManager.Instance._CurrentLobby as B1LobbyQuest).OnClickQuestComplete(control);
            }
        }
    }

    #endregion

    #region LobbyScene

    /// <summary>
    /// Builds the options popup on first use and reuses it afterwards. The first click loads the
    /// prefab from Resources, hides it, applies ResolutionPerform, instantiates it under the popup
    /// screen panel, registers it as "Popup_Option" and opens it one frame later. Later clicks find
    /// the registered panel and open it directly.
    /// </summary>
    public void OnClick_LobbyScene_Option_Open()
    {
        B1SoundManager.Instance.PlaySound("UIButton");
        // A null result from GetPanel is the only sign that the popup has not been built. Once
        // AddPopupPanel registers it, later calls take the else branch.
        if (null == B1LobbyManager.Instance.GetPanel("Popup_Option"))
        {
            dfGUIManager pm = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

            // Resources.Load returns null if nothing loads from "Prefabs/Popup_Option", and the
            // as-cast gives null if the asset is not a GameObject. In either case GetComponent on
            // the next line throws.
            GameObject goPrefab = Resources.Load("Prefabs/Popup_Option") as GameObject;
            dfControl tempControl = goPrefab.GetComponent<dfControl>();

            // IsVisible and ResolutionPerform act on the loaded prefab's own dfControl, before any
            // instance exists.
            tempControl.IsVisible = false;

            pm.ResolutionPerform(tempControl); ;

            // tempControl is reassigned to the instance AddPrefab returns. From here on, changes
            // apply to that instance, which is placed at zero relative position and then
            // registered.
            tempControl = B1LobbyManager.Instance.GetPopupGameScreenPanel().AddPrefab(goPrefab);
            tempControl.RelativePosition = Vector3.zero;

            // Registering under "Popup_Option" is what lets GetPanel find the panel on the next
            // click. The as-cast passes null if the instance's root control is not a dfPanel.
            B1LobbyManager.Instance.AddPopupPanel("Popup_Option", tempControl as dfPanel);

            // The coroutine is started on B1LobbyManager.Instance, not on this component, so it
            // runs as part of the manager's behaviour. Opening is deferred by the yield in
            // DelayOpenOption.
            B1LobbyManager.Instance.StartCoroutine(DelayOpenOption());
        }
        else
        {
            B1LobbyManager.Instance.OpenPopup("Popup_Option", false);
        }

    }

    /// <summary>
    /// Waits one frame with yield return null, then opens the popup that was just added. The panel
    /// therefore exists for a frame before OpenPopup runs.
    /// </summary>
    IEnumerator DelayOpenOption()
    {
        yield return null;
        B1LobbyManager.Instance.OpenPopup("Popup_Option", false);
    }

    public void OnClick_LobbyScene_Option_HomePage()
    {
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Option_Inquiry()
    {
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_LobbyScene_Option_MemberLeave()
    {
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    #endregion

    #region PopupScene

    /// <summary>
    /// Lobby-side notice buttons forward to B1LobbyManager. OK and Cancel play the sound after the
    /// call, while SpecialBtn plays it before.
    /// </summary>
    public void OnClick_PopupNotice_OK()
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.OnClickPopupNoticeOK();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_PopupNotice_Cancel()
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.OnClickPopupNoticeCancel();
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_PopupNotice_SpecialBtn()
    {
        B1SoundManager.Instance.PlaySound("UIButton");
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.OnClickPopupNoticeSpecialBtn();
        }

    }

    // 캐릭터 정보

    public void OnClick_Popup_CharInfo_Buy()
    {
        // CharInfo handlers check IsCurrentPopupName before casting _CurrentPopup to
        // B1PopupCharInfo. This is the popup counterpart of the lobby-name guard, and it keeps the
        // as-cast from producing null.
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).Buy();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }


    /// <summary>
    /// Calls OnClickItemCompose on the CharInfo popup under the same current-popup guard.
    /// </summary>
    public void OnClick_Popup_CharInfo_PopupItem_ComposeOpen()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemCompose();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Calls OnClickItemEarning on the CharInfo popup under the same current-popup guard.
    /// </summary>
    public void OnClick_Popup_CharInfo_PopupItem_ItemEarning()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemEarning();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    // 장착된 장비 선택
    public void OnClick_Popup_CharInfo_EquippedWeapon()
    {
        // Weapon, armor and accessory buttons each call their own Selected method on the CharInfo
        // popup, guarded the same way.
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).SelectedEquippedWeapon();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_CharInfo_EquippedArmor()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).SelectedEquippedArmor();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_CharInfo_EquippedAccessory()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).SelectedEquippedAccessory();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_CharInfo_EquippedGem()
    {

    }

    // 인벤토리 탭  
    public void Onclick_Popup_CharInfo_Inven_EquipmentAllTab(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // The three inventory tabs (all equipment, equipment only, resources) call matching tab
        // methods on the CharInfo popup. They do not pass the control or mouse event along.
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickInvenTabEquipmentAll();

            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void Onclick_Popup_CharInfo_Inven_EquipmentOnlyTab(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickInvenTabEquipmentOnly();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void Onclick_Popup_CharInfo_Inven_ResourceTab(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickInvenTabResource();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    // 아이템 클릭
    public void OnClick_Popup_CharInfo_InvenSlot(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Unlike the other CharInfo handlers, this one fetches the popup by name with GetPopup
        // instead of requiring it to be current. It gates on the clicked slot being visible, so a
        // hidden slot forwards nothing. Both the control and the mouse event are passed on.
        if (B1LobbyManager.Instance != null)
        {
            B1UIInvenIdentity inven = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(control);

            if (control.IsVisible)
            {
                (B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo).OnClickInvenSlot(control, mouseEvent);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Evolve and its close button go to the CharInfo popup under the current-popup guard.
    /// </summary>
    public void OnClick_Popup_CharInfo_ItemEvolve_Evolve()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemEvolve();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_CharInfo_ItemEvolve_Close()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemEvolveClose();
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// The difficulty buttons pass fixed levels 0, 1 and 2 to OnClickLevelDifficulty. Each works
    /// only while the stage-select popup is current.
    /// </summary>
    public void OnClick_Popup_AdventureModeStageSelect_LevelDifficulty0(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeStageSelect"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeStageSelect).OnClickLevelDifficulty(0);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_AdventureModeStageSelect_LevelDifficulty1(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeStageSelect"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeStageSelect).OnClickLevelDifficulty(1);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_AdventureModeStageSelect_LevelDifficulty2(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeStageSelect"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeStageSelect).OnClickLevelDifficulty(2);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// The area arrows and stage slots hand the clicked control to the stage-select popup's
    /// handler.
    /// </summary>
    public void OnClick_Popup_AdventureModeStageSelect_AreaLeft(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeStageSelect"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeStageSelect).OnAreaLeftButtonSelected(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_AdventureModeStageSelect_AreaRight(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeStageSelect"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeStageSelect).OnAreaRightButtonSelected(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    public void OnClick_Popup_AdventureModeStageSelect_StageSlot(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeStageSelect"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeStageSelect).OnStageSlotSelected(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Closes the stage-select popup by name through ClosePopup, with no current-popup check,
    /// unlike the handlers above.
    /// </summary>
    public void OnClick_Popup_AdventureModeStageSelect_Close()
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.ClosePopup("Popup_AdventureModeStageSelect", false);
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Closes the game-ready popup by name, again without a current-popup check.
    /// </summary>
    public void OnClick_Popup_AdventureModeGameReady_Close()
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.ClosePopup("Popup_AdventureModeGameReady", false);
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Forwards the clicked control to OnClickBattleStart only while the game-ready popup is
    /// current.
    /// </summary>
    public void OnClick_Popup_AdventureModeGameReady_BattleStart(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            if (B1LobbyManager.Instance.IsCurrentPopupName("Popup_AdventureModeGameReady"))
            {
                (B1LobbyManager.Instance._CurrentPopup as B1PopupAdventureModeGameReady).OnClickBattleStart(control);
            }
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    #endregion

    #region Common

    /// <summary>
    /// Generic slot click for any lobby. There is no lobby-name check, unlike the Gacha-specific
    /// version.
    /// </summary>
    public void OnClickInven(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.SlotEventClick(control);
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Generic slot focus counterpart of OnClickInven, also without a lobby-name check.
    /// </summary>
    public void OnFocusInven(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.SlotEventFocus(control);
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Passes null to TabIndexChanged because this parameterless callback has no control to report.
    /// </summary>
    public void OnClickTabIndexChanged()
    {
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.TabIndexChanged(null);
        }
        B1SoundManager.Instance.PlaySound("UIButton");
    }

    /// <summary>
    /// Hides the control that raised the event through B1GlobalHelper.SetVisible. No sound plays.
    /// </summary>
    public void InVisibleSelf(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1GlobalHelper.SetVisible(control, false);
    }

    /// <summary>
    /// Plays the sound named by a B1SoundClip on the clicked control. It falls back to "UIButton"
    /// when no such component is returned or its SoundName is null or empty.
    /// </summary>
    public void ButtonClickSoundPlay(dfControl control, dfMouseEventArgs mouseEvent)
    {
        B1SoundClip sound = B1ObjectHelper.GetSafeComponent<B1SoundClip>(control);

        if (sound != null && !string.IsNullOrEmpty(sound.SoundName))
        {
            B1SoundManager.Instance.PlaySound(sound.SoundName);
        }
        else
        {
            B1SoundManager.Instance.PlaySound("UIButton");
        }
    }

    #endregion

    /// <summary>
    /// Forwards a tap on the tutorial screen to gGameController.tutorialIdentity, with no null
    /// check and no sound.
    /// </summary>
    public void OnClick_GameScene_TutorialScreen()
    {
        B1ObjectHelper.gGameController.tutorialIdentity.OnClickTouchScreen();
    }

    #region 

    /// <summary>
    /// Fetches the item-earning popup by name. If GetPopup gives null or a popup of another type,
    /// the as-cast leaves popup null, so only the sound plays.
    /// </summary>
    public void OnClick_Popup_ItemEarningList_Close()
    {
        B1PopupItemEarningList popup = B1LobbyManager.Instance.GetPopup("Popup_ItemEarningList") as B1PopupItemEarningList;

        if (popup != null)
            popup.OnClickClose();

        B1SoundManager.Instance.PlaySound("UIButton");

    }

    public void OnClick_Blank()
    {
        int nValue = 0;
        nValue = 9;
    }
    #endregion

    #endregion
}
