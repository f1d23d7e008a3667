/*
 * Runs the game's scripted tutorials and story sequences as chains of small static steps. In the
 * battle scene, each Start method pauses time and shows a popup with text looked up from the
 * tutorial table. It then stores its End method in the game controller's touchScreenCallback, and
 * the End method resumes time, hides the popup through UnvisibleIngameTutorialPopup and starts the
 * next step. In the lobby, each Start coroutine waits a frame, binds a click on one control
 * through EnableClickEvent, records its End method in CurrentTouchEventNotify and points an
 * animated arrow at that control; the End method calls DisableClickEvent and starts the next
 * coroutine. Lobby visual stories show one story-table step per touch and then report completion
 * to the server. The static story fields hold a single story at a time, so a second ProcessStory
 * call replaces the first story's id, step index and callback.
 */
using System.Collections;
using UnityEngine;

public static class B1TutorialHelper
{
    /// <summary>
    /// Parameterless callback type taken by ProcessVisualStory3 and invoked after intro sequence 3
    /// ends and time has been resumed.
    /// </summary>
    public delegate void CallbackVisualStory();

    /// <summary>
    /// Set by ProcessStory and invoked by RequestStoryComplete only after the server answers
    /// Success. It is not reset afterwards, so it keeps the last story's callback until the next
    /// ProcessStory call replaces it.
    /// </summary>
    public static System.Action _completedStoryCallback = null;

    public static Vector3 cachCharacterPos1 = Vector3.zero;
    public static Vector3 cachCharacterPos2 = Vector3.zero;
    /// <summary>
    /// Story table id of the story in progress. Both 0 and uint.MaxValue are treated as no story:
    /// ProcessStory stops early on them, and RequestStoryComplete returns on them without
    /// contacting the server.
    /// </summary>
    public static uint _storyId = uint.MaxValue;
    /// <summary>
    /// Index of the next story step that RecursiveProcessStory will look up. ProcessStory resets it
    /// to 0, and it goes up by one after each step is shown.
    /// </summary>
    public static int _storyStepIndex = 0;
    /// <summary>
    /// Set to true when ProcessStory starts and cleared only when RequestStoryComplete receives
    /// Success, so a failed completion request leaves it true.
    /// </summary>
    public static bool _storyPlaying = false;

    #region Lobby

    /// <summary>
    /// Builds the lobby tutorial popup only once. The null check on TutorialIdentity turns later
    /// calls into no-ops, so the panel and its identity are made on the first call and reused
    /// afterwards by every lobby step, story and DisableClickEvent.
    /// </summary>
    public static void InitLobbyTutorialPopupPanel()
    {
        if (B1LobbyManager.Instance.TutorialIdentity == null)
        {
            dfGUIManager popupTopGUIManager = B1LobbyManager.Instance.GetPopupTopGUIManager().GetComponent<dfGUIManager>();

            // The prefab's dfControl is passed to the popup GUI manager's ResolutionPerform before
            // AddPrefab instantiates it, so the adjustment is applied to the asset that the copy
            // is made from.
            GameObject tutorialPopupPrefab = Resources.Load("Prefabs/Popup_Tutorial") as GameObject;
            dfControl tutorialPopupDfControl = tutorialPopupPrefab.GetComponent<dfControl>();
            popupTopGUIManager.ResolutionPerform(tutorialPopupDfControl);

            dfControl tutorialPopupControl = B1LobbyManager.Instance.GetPopupTopGameScreenPanel().AddPrefab(tutorialPopupPrefab);
            // Relative position zero places the new popup at its parent panel's origin instead of
            // wherever the prefab was saved.
            tutorialPopupControl.RelativePosition = Vector3.zero;
            // Caching the identity here is what the null check above tests. All lobby steps reach
            // the popup, arrow and panels through B1LobbyManager.Instance.TutorialIdentity, so
            // this must run before any of them.
            B1LobbyManager.Instance.TutorialIdentity = tutorialPopupControl.GetComponent<B1UILobbySceneTutorialIdentity>();
        }
    }

    /// <summary>
    /// Fills B1SceneDataBridge with a fixed three-character party and start location for the
    /// tutorial battle. Each character gets level 40 and skill level 20. Weapon and armor ids are
    /// looked up per character id from tutorial item data, so changing a character id here also
    /// changes the items that character carries.
    /// </summary>
    public static void GameSceneSettingForTutorial()
    {
        uint leaderCharID = 6;
        int leaderCharLevel = 40;
        int leaderSkillLevel = 20;

        uint weaponTableID = B1DataNodeHelper.GetCharacterTutorialWeaponItemID(leaderCharID);
        uint armorTableID = B1DataNodeHelper.GetCharacterTutorialArmorItemID(leaderCharID);

        // The leader slot gets character 6, the secondary slot 5 and the third slot 4. Each call
        // builds new character data from these ids and does not read the player's own roster.
        SetTutorialCharacter(B1SceneDataBridge.Instance.leader, leaderCharID, leaderCharLevel, leaderSkillLevel, weaponTableID, armorTableID);

        uint secondCharID = 5;
        int secondCharLevel = 40;
        int secondSkillLevel = 20;

        uint weaponTableID2 = B1DataNodeHelper.GetCharacterTutorialWeaponItemID(secondCharID);
        uint armorTableID2 = B1DataNodeHelper.GetCharacterTutorialArmorItemID(secondCharID);

        SetTutorialCharacter(B1SceneDataBridge.Instance.secondary, secondCharID, secondCharLevel, secondSkillLevel, weaponTableID2, armorTableID2);

        uint partnerCharID = 4;
        int partnerCharLevel = 40;
        int partnerSkillLevel = 20;

        uint weaponTableID3 = B1DataNodeHelper.GetCharacterTutorialWeaponItemID(partnerCharID);
        uint armorTableID3 = B1DataNodeHelper.GetCharacterTutorialArmorItemID(partnerCharID);

        SetTutorialCharacter(B1SceneDataBridge.Instance.third, partnerCharID, partnerCharLevel, partnerSkillLevel, weaponTableID3, armorTableID3);

        // The start location is area index 0, difficulty index 0 and stage index 5, and the game
        // mode is set to GAMEMODE_TUTORIAL.
        B1SceneDataBridge.Instance.startAreaIndex = 0;
        B1SceneDataBridge.Instance.startStageLevelDifficultyIndex = 0;
        B1SceneDataBridge.Instance.startStageIndex = 5;
        B1SceneDataBridge.Instance.startGameMode = B1Enums.GameMode.GAMEMODE_TUTORIAL;
        
        // Touch type is set to TT_Left here and overwrites any earlier value in the bridge.
        B1SceneDataBridge.Instance.touchType = B1Enums.TouchType.TT_Left;
    }

    /// <summary>
    /// Creates character data for ID, sets its level and skill levels, equips one weapon and one
    /// armor item, and stores the result in the given scene slot. An ID of 0 or uint.MaxValue is
    /// treated as an empty slot, so the method returns before character is touched and the slot
    /// keeps its previous data.
    /// </summary>
    public static void SetTutorialCharacter(B1SceneDataCharacter character, uint ID, int characterLevel, int skillLevel, uint weaponTableId, uint armorTableId)
    {
        if (ID == uint.MaxValue || ID == 0)
        {
            return;
        }

        B1CharacterData charData = new B1CharacterData(ID);
        charData.SetLevel(characterLevel);
        // Skill indices 0 through 4 all get the same skillLevel, so five skill slots are raised
        // together; with skillLevel 20 every one of them ends at 20.
        charData.SetSkillLevel(0, skillLevel);
        charData.SetSkillLevel(1, skillLevel);
        charData.SetSkillLevel(2, skillLevel);
        charData.SetSkillLevel(3, skillLevel);
        charData.SetSkillLevel(4, skillLevel);

        // Both items are built with the game data's GetFixedRandomData and then equipped in order,
        // weapon first and armor second.
        B1ItemData weaponItemData = new B1ItemData(weaponTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
        bool check = charData.ItemEquip(weaponItemData);

        B1ItemData armorItemData = new B1ItemData(armorTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
        check = charData.ItemEquip(armorItemData);

        // The data goes into the slot with index 0, then the slot's ID is set to the same id.
        // UpdateStatus runs last, after the level, skills and both items are in place.
        character.SetData(charData, 0);
        character.ID = ID;
        character.charData.UpdateStatus();
    }

    /// <summary>
    /// Hides every in-battle tutorial element and clears touchScreenCallback. Each End method
    /// therefore has to call this before it starts the next step, because a Start that ran first
    /// would have its newly armed callback wiped here.
    /// </summary>
    public static void UnvisibleIngameTutorialPopup()
    {
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = false;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = false;
        B1ObjectHelper.gGameController.tutorialIdentity.MiddleDesc.IsVisible = false;
        B1ObjectHelper.gGameController.tutorialIdentity.BottomTouchScreenLabel.IsVisible = false;
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = null;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = false;

        // Only a visible skill arrow is handled. Its tween is stopped and deactivated only while
        // it is playing, and then the arrow is hidden; step 7 is the step that shows it and starts
        // the tween.
        if (B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill.GetIsVisibleRaw())
        {
            B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill);
            if (tweenComponent.IsPlaying())
            {
                tweenComponent.Stop();
                tweenComponent.Deactive();
            }
            
            B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill.IsVisible = false;
        }
    }

    /// <summary>
    /// Starts the battle tutorial. It waits one frame, freezes time, hides the stage fade and plays
    /// intro sequence 1. When the intro ends, its callback brings the fade back, resumes time and
    /// starts ProcessTutorialID1_Start on the game controller, which also runs every later
    /// coroutine in this chain.
    /// </summary>
    public static IEnumerator ProcessIntro()
    {
        yield return null;
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.stageFade.IsVisible = false;
        B1ObjectHelper.gGameController.tutorialIdentity.IntroScreen.IntroStart(1, () =>
        {
            B1ObjectHelper.gGameController.tutorialIdentity.stageFade.IsVisible = true;
            // Time scale has to be 1 before the next coroutine starts. Later steps wait with
            // WaitForSeconds, which counts scaled time, and those waits would not advance while
            // time scale is 0.
            Time.timeScale = 1.0f;
            B1ObjectHelper.gGameController.StartCoroutine(ProcessTutorialID1_Start());
        });
    }

    /// <summary>
    /// Prepares the battle for step 0. It lifts the players in deploy slots 1 and 2 out of the play
    /// area and hides skill slots 0 to 2, the skill switch panel and both auto buttons. It then
    /// clears any tutorial popup and starts step 0 one frame later. Step 7 and Step8_End bring the
    /// partners and most of these controls back.
    /// </summary>
    public static IEnumerator ProcessTutorialID1_Start()
    {
        // getPlayers fills the shared TempPlayerList buffer. The loop reads it straight away,
        // before any other user of the buffer can refill it.
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempPlayerList[i];
            if (player != null && !player.IsDestroy)
            {
                if (player.DeployIndex == 1 || player.DeployIndex == 2)
                {
                    // Only y is changed, to 1000, so the partners are moved far above the fight
                    // while x and z stay the same. Players in any other deploy slot are left where
                    // they are.
                    B1GlobalStaticValue.TempVector3 = player.GetCachedTransform().position;
                    B1GlobalStaticValue.TempVector3.y = 1000.0f;
                    player.GetCachedTransform().position = B1GlobalStaticValue.TempVector3;
                }
            }
        }

        B1ObjectHelper.gMoveController.switchPanelSkill.IsVisible = false;
        B1ObjectHelper.gSlotController.SkillSlots[0].Obj.SetActive(false);
        B1ObjectHelper.gSlotController.SkillSlots[1].Obj.SetActive(false);
        B1ObjectHelper.gSlotController.SkillSlots[2].Obj.SetActive(false);
        B1ObjectHelper.gMoveController.SetAutoVisible(false);
        B1ObjectHelper.gMoveController.SetAutoReplayBtnVisible(false);

        UnvisibleIngameTutorialPopup();

        // One frame passes after the controls are hidden, and then step 0 is started as its own
        // coroutine on the game controller.
        yield return null;

        B1ObjectHelper.gGameController.StartCoroutine(ProcessTutorialID1_Step0_Start());
    }

    // Give player information about what is taking place.
    public static IEnumerator ProcessTutorialID1_Step0_Start()
    {
        // Step 0 waits 2 seconds of scaled time. This only counts down because ProcessIntro's
        // callback set time scale back to 1 before starting the chain.
        yield return new WaitForSeconds(2.0f);

        // The first funnel event of the battle tutorial is recorded before the game is paused for
        // the message.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("Tuto_Start");

        // Time stays frozen from here until the touch callback runs Step0_End.
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        // The text is the tutorial table entry for tutorial 1, step 0. Each later battle step
        // passes its own step number in the same way; Step5_Start, for example, asks for (1, 5).
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 0);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        // Storing Step0_End in touchScreenCallback is what moves the chain forward. Nothing else
        // in this step waits for input.
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step0_End;
    }

    /// <summary>
    /// Resumes time, clears the popup and shows step 1 in the same call. Step 1 sets time scale
    /// back to 0 before returning, so no game time passes between the two messages.
    /// </summary>
    public static void ProcessTutorialID1_Step0_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        ProcessTutorialID1_Step1_Start();
    }

    // Tell players about the cooldowns
    public static void ProcessTutorialID1_Step1_Start()
    {
        // Uses the same layout as step 0 with the step 1 text. Unlike step 0, it also sets
        // PopupTutorial.IsEnabled before showing the popup.
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsEnabled = true;
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 1);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step1_End;
    }

    /// <summary>
    /// Goes straight to step 3. This chain has no step 2, so the next table lookup uses index 3.
    /// </summary>
    public static void ProcessTutorialID1_Step1_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        ProcessTutorialID1_Step3_Start();
    }

    // give players instructions on how to heal (kill a weak unit)
    public static void ProcessTutorialID1_Step3_Start()
    {
        // Reactivates the popup's GameObject, then enables and shows it, before filling in the
        // step 3 text and arming Step3_End.
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsEnabled = true;
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 3);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step3_End;
    }

    /// <summary>
    /// Continues synchronously into step 5, so steps 1, 3 and 5 appear one after another with no
    /// game time between them.
    /// </summary>
    public static void ProcessTutorialID1_Step3_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        ProcessTutorialID1_Step5_Start();
    }

    // Give players instructions on how to defend (tap)
    public static void ProcessTutorialID1_Step5_Start()
    {
        // Shows the step 5 text right away. Unlike steps 7, 8, 10 and 11, this step does not wait
        // for time or battle progress first.
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 5);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step5_End;
    }

    /// <summary>
    /// This End hands off to a coroutine. Step 7 waits 5 seconds of play, so time is resumed above
    /// before StartCoroutine is called.
    /// </summary>
    public static void ProcessTutorialID1_Step5_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        B1ObjectHelper.gGameController.StartCoroutine(ProcessTutorialID1_Step7_Start());
    }

    // Tell players about the skill points they can get and stuff
    public static IEnumerator ProcessTutorialID1_Step7_Start()
    {
        // Five seconds of play at normal speed pass before step 7 pauses the game again.
        yield return new WaitForSeconds(5);

        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 7);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;
        // The skill arrow is shown here and its tween is started below.
        // UnvisibleIngameTutorialPopup, called from Step7_End, stops the tween and hides the
        // arrow.
        B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill.IsVisible = true;

        // When the skill buttons are not on the right, the arrow is moved to the left of skill
        // slot 0: its x becomes the button's x minus the button's width. For a button at x 800
        // with width 120, the arrow goes to x 680, and its y and z keep their current values.
        if (!MonoSingleton<B1OptionManager>.Instance.GetSkillButtonRight())
        {
            Vector3 arrowSkillPos = B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill.Position;
            arrowSkillPos.x = B1ObjectHelper.gSlotController.SkillSlots[0].Button.Position.x - B1ObjectHelper.gSlotController.SkillSlots[0].Button.Size.x;
            B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill.Position = arrowSkillPos;
        }
        
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1ObjectHelper.gGameController.tutorialIdentity.Arrow_Skill);
        tweenComponent.Play();

        // Skill slot 0 and the switch panel come back here, before the touch callback is armed.
        // Slots 1 and 2 stay hidden until Step8_End.
        B1ObjectHelper.gMoveController.switchPanelSkill.IsVisible = true;
        B1ObjectHelper.gSlotController.SkillSlots[0].Obj.SetActive(true);

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step7_End;
    }

    /// <summary>
    /// Hides the popup and arrow and starts step 8 as a coroutine so that it can wait seven seconds
    /// of play.
    /// </summary>
    public static void ProcessTutorialID1_Step7_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        B1ObjectHelper.gGameController.StartCoroutine(ProcessTutorialID1_Step8_Start());
    }

    // Tell players about auto
    public static IEnumerator ProcessTutorialID1_Step8_Start()
    {
        // Seven seconds of scaled time have to pass before the auto message appears.
        yield return new WaitForSeconds(7);

        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsEnabled = true;
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 8);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step8_End;
    }

    /// <summary>
    /// Puts back the partners lifted by ProcessTutorialID1_Start. Each player in deploy slot 1 or 2
    /// is placed at B1PlayerHelper.getPosition() plus the move controller's offset for that slot.
    /// For example, a position of (10, 0, 5) and an offset of (-2, 0, -1) puts that partner at (8,
    /// 0, 4). After that, skill slots 1 and 2 and the auto button are shown and the boss step
    /// starts.
    /// </summary>
    public static void ProcessTutorialID1_Step8_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; ++i)
        {
            B1Player player = B1GlobalStaticValue.TempPlayerList[i];
            if (player != null && !player.IsDestroy)
            {
                if (player.DeployIndex == 1 || player.DeployIndex == 2)
                {
                    // Offsets is indexed by DeployIndex, so it needs entries at indices 1 and 2.
                    // The value read from each entry is added to the position from
                    // B1PlayerHelper.getPosition().
                    Vector3 offset = B1ObjectHelper.gMoveController.Offsets[player.DeployIndex].Value;
                    player.GetCachedTransform().position = (B1PlayerHelper.getPosition() + offset);
                }
            }
        }

        B1ObjectHelper.gSlotController.SkillSlots[1].Obj.SetActive(true);
        B1ObjectHelper.gSlotController.SkillSlots[2].Obj.SetActive(true);
        B1ObjectHelper.gMoveController.SetAutoVisible(true);

        B1ObjectHelper.gGameController.StartCoroutine(ProcessTutorialID1_Step10_Start());
    }

    // K. Lich appears
    public static IEnumerator ProcessTutorialID1_Step10_Start()
    {
        // Wait until the HP bar is visible
        while(!B1ObjectHelper.gValue.BossHPBar.IsVisible)
        {
            // Polls once per WaitSecond, the shared wait instruction in B1GlobalStaticValue, and
            // leaves the loop only when the boss HP bar is visible. The step then waits two more
            // seconds of play, freezes time and shows the step 10 text.
            yield return B1GlobalStaticValue.WaitSecond;
        }
        
        yield return new WaitForSeconds(2.0f);

        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 10);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.StartTouchFinger();
        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step10_End;
    }

    /// <summary>
    /// Resumes play and starts the step 11 coroutine, which watches for the boss HP bar to go away.
    /// </summary>
    public static void ProcessTutorialID1_Step10_End()
    {
        Time.timeScale = 1.0f;

        UnvisibleIngameTutorialPopup();

        B1ObjectHelper.gGameController.StartCoroutine(ProcessTutorialID1_Step11_Start());
    }

    // tell player to kill K. Lich
    public static IEnumerator ProcessTutorialID1_Step11_Start()
    {
        // Polls every WaitHalfSecond until the boss HP bar is hidden, waits one more second of
        // play and then freezes time. Step11_End is then called by the touch control tween's
        // CompletedNotification, not by touchScreenCallback.
        float elpasedTime = 0.0f;

        while (true)
        {
            if (!B1ObjectHelper.gValue.BossHPBar.IsVisible)
            {
                break;
            }

            yield return B1GlobalStaticValue.WaitHalfSecond;
        }

        yield return new WaitForSeconds(1.0f);

        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        B1SimpleTweenComponent controller = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl);
        // The handler is subscribed before Play, so it is already in place when the tween
        // finishes.
        controller.CompletedNotification += ProcessTutorialID1_Step11_End;
        controller.Play();

        // The boss-kill funnel event is recorded after the pause and the tween have begun.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("Tuto_SkelKingKill");
    }

    /// <summary>
    /// Unlike the other End methods, this keeps time scale at 0, because ProcessVisualStory2, which
    /// runs next, also plays with time frozen.
    /// </summary>
    public static void ProcessTutorialID1_Step11_End()
    {
        Time.timeScale = 0.0f;
        UnvisibleIngameTutorialPopup();
        ProcessVisualStory2();
    }

    /// <summary>
    /// Freezes time, shows the popup with the bottom touch label, deactivates every player object
    /// and plays intro sequence 2. When the intro ends, time resumes and the game controller is
    /// asked to complete the prolog. When reached from Step11_End, this is the end of the battle
    /// chain.
    /// </summary>
    public static void ProcessVisualStory2()
    {
        Time.timeScale = 0.0f;
        
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.BottomTouchScreenLabel.IsVisible = true;

        // This pass fills TempObjectList, a different shared buffer from TempPlayerList, and
        // deactivates each entry's GameObject with no deploy-slot filter.
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1GlobalStaticValue.TempObjectList[i].gameObject.SetActive(false);
        }

        B1ObjectHelper.gGameController.tutorialIdentity.IntroScreen.IntroStart(2, () =>
        {
            Time.timeScale = 1.0f;

            B1ObjectHelper.gGameController.RequestTurorialID1PrologCompleteAsync();
        });
    }

    /// <summary>
    /// Shows the table's step 11 text in MiddleDesc instead of the top panel, hides all players and
    /// arms Step12_End. It does not call StartTouchFinger; only the callback is armed.
    /// </summary>
    public static void ProcessTutorialID1_Step12_Start()
    {
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.BottomTouchScreenLabel.IsVisible = true;

        // The method named step 12 uses table index 11, and step 13 uses index 12, so method
        // numbers and table numbers are one apart from here on.
        uint msdTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 11);
        string desc = B1DataNodeHelper.GetSystemMessage(msdTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.MiddleDesc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.MiddleDesc.Text = desc;

        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1GlobalStaticValue.TempObjectList[i].gameObject.SetActive(false);
        }
        

        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step12_End;
    }

    /// <summary>
    /// Leaves time frozen and the popup up and goes straight to step 13, which writes new text into
    /// the same MiddleDesc label.
    /// </summary>
    public static void ProcessTutorialID1_Step12_End()
    {
        ProcessTutorialID1_Step13_Start();
    }

    public static void ProcessTutorialID1_Step13_Start()
    {
        // Uses the same layout as step 12 with table index 12 and arms Step13_End. Hiding the
        // players is not repeated here.
        Time.timeScale = 0.0f;

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.BottomTouchScreenLabel.IsVisible = true;

        uint msdTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(1, 12);
        string desc = B1DataNodeHelper.GetSystemMessage(msdTableId);
        B1ObjectHelper.gGameController.tutorialIdentity.MiddleDesc.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.MiddleDesc.Text = desc;

        B1ObjectHelper.gGameController.tutorialIdentity.touchScreenCallback = ProcessTutorialID1_Step13_End;
    }

    public static void ProcessTutorialID1_Step13_End()
    {
        ProcessTutorialID1_Step14_Start();
    }

    public static void ProcessTutorialID1_Step14_Start()
    {
        // Plays intro sequence 1 with time frozen. The intro's callback resumes time and calls
        // Step14_End.
        Time.timeScale = 0.0f;
        B1ObjectHelper.gGameController.tutorialIdentity.IntroScreen.IntroStart(1, () =>
        {
            Time.timeScale = 1.0f;
            ProcessTutorialID1_Step14_End();
        });
    }

    public static void ProcessTutorialID1_Step14_End()
    {
        // Sets time scale to 1 again, which the intro callback has just done, and sends the same
        // prolog-complete request that ProcessVisualStory2 ends with.
        Time.timeScale = 1.0f;
        B1ObjectHelper.gGameController.RequestTurorialID1PrologCompleteAsync();
    }

    #endregion

    #region LobbyStory

    /// <summary>
    /// Routes clicks on targetControl to the lobby tutorial identity. It adds a dfEventBinding that
    /// links the control's Click member to the identity's OnTouchEvent member, then records the
    /// binding and control on the identity so that DisableClickEvent can undo them. Each call adds
    /// a new binding component. When a block screen is given, the target is reparented under it so
    /// it stays reachable in front of the blocker.
    /// </summary>
    public static dfEventBinding EnableClickEvent(dfControl targetControl, dfControl blockScreenControl = null)
    {
        dfEventBinding eventBinding = targetControl.gameObject.AddComponent<dfEventBinding>();
        eventBinding.DataSource = new dfComponentMemberInfo();
        eventBinding.DataSource.Component = targetControl;
        eventBinding.DataSource.MemberName = "Click";
        eventBinding.DataTarget = new dfComponentMemberInfo();
        eventBinding.DataTarget.Component = B1LobbyManager.Instance.TutorialIdentity;
        eventBinding.DataTarget.MemberName = "OnTouchEvent";
        eventBinding.Bind();

        // The popup is activated, enabled and shown here as well, so every step that binds a click
        // brings back the popup that DisableClickEvent hid in the previous step.
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;

        B1LobbyManager.Instance.TutorialIdentity.CurrentEventBinding = eventBinding;
        B1LobbyManager.Instance.TutorialIdentity.CurrentEventControl = targetControl;
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchBlockScreen = blockScreenControl;

        // With a block screen, the blocker is activated, shown and brought to the front, and then
        // the popup is brought in front of it, so the popup ends up above the blocker.
        if (B1LobbyManager.Instance.TutorialIdentity.CurrentTouchBlockScreen != null)
        {
            blockScreenControl.gameObject.SetActive(true);
            blockScreenControl.IsEnabled = true;
            blockScreenControl.IsVisible = true;
            blockScreenControl.BringToFront();

            B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.BringToFront();

            // The original parent and ZOrder are saved before reparenting. DisableClickEvent
            // restores them only when a block screen was stored, which matches the only case where
            // they are saved here.
            B1LobbyManager.Instance.TutorialIdentity.OriginParentControlTransform = targetControl.transform.parent;
            B1LobbyManager.Instance.TutorialIdentity.OriginZOrder = targetControl.ZOrder;
            targetControl.transform.parent = blockScreenControl.transform;
        }

        return eventBinding;
    }

    /// <summary>
    /// Undoes EnableClickEvent and returns the lobby tutorial identity to an idle state. Each
    /// stored reference is checked for null first, so it can run when nothing is bound, as the
    /// difficulty-open flows do before binding. TutorialIdentity itself must already exist.
    /// </summary>
    public static void DisableClickEvent()
    {
        if (B1LobbyManager.Instance.TutorialIdentity.CurrentEventBinding != null)
        {
            // Unbind removes the click route. The component is then disabled but stays on the
            // control.
            B1LobbyManager.Instance.TutorialIdentity.CurrentEventBinding.Unbind();
            B1LobbyManager.Instance.TutorialIdentity.CurrentEventBinding.enabled = false;
        }

        // Restoring the parent needs both the control and a block screen, the same condition under
        // which EnableClickEvent saved OriginParentControlTransform and OriginZOrder.
        if (B1LobbyManager.Instance.TutorialIdentity.CurrentEventControl != null &&
            B1LobbyManager.Instance.TutorialIdentity.CurrentTouchBlockScreen != null)
        {
            B1LobbyManager.Instance.TutorialIdentity.CurrentEventControl.transform.parent = B1LobbyManager.Instance.TutorialIdentity.OriginParentControlTransform;
            // The control is moved back to its original parent, that parent is updated, and then
            // the saved ZOrder is applied last, inside the original parent.
            B1LobbyManager.Instance.TutorialIdentity.CurrentEventControl.Parent.Update();
            B1LobbyManager.Instance.TutorialIdentity.CurrentEventControl.ZOrder = B1LobbyManager.Instance.TutorialIdentity.OriginZOrder;
        }
        
        if (B1LobbyManager.Instance.TutorialIdentity.CurrentTouchBlockScreen != null)
        {
            B1LobbyManager.Instance.TutorialIdentity.CurrentTouchBlockScreen.IsVisible = false;
        }

        // Every stored reference is cleared and OriginZOrder goes back to -1. The top panel, touch
        // screen and popup are hidden, so each next step has to show whatever it needs.
        // CurrentTouchEventNotify is also cleared here, which is why End methods call this before
        // the next Start sets a new one.
        B1LobbyManager.Instance.TutorialIdentity.OriginParentControlTransform = null;
        B1LobbyManager.Instance.TutorialIdentity.CurrentEventBinding = null;
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = null;
        B1LobbyManager.Instance.TutorialIdentity.CurrentEventControl = null;
        B1LobbyManager.Instance.TutorialIdentity.OriginZOrder = -1;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.TouchScreen.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchBlockScreen = null;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = false;
    }

    /// <summary>
    /// First lobby chain after the battle. It binds the Home panel's GameReadyButton behind the
    /// LobbyScenePopup block screen, arms Step1_End and points the arrow at the button. The chain
    /// then moves to stage slot 0 and the game-ready Start button, and it ends by recording
    /// FirstStageClear.
    /// </summary>
    public static IEnumerator ProcessTutorialID2_Step1_Start()
    {
        // Every lobby Start waits one frame first, so its panel lookups happen a frame after the
        // click that ended the previous step.
        yield return null;

        B1UILobbyHomeIdentity lobbyHomeIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyHomeIdentity>(B1LobbyManager.Instance.GetPanel("Home"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyHomeIdentity.GameReadyButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID2_Step1_End;
        // These popup calls repeat what EnableClickEvent has just done. TutorialPanel_Top is then
        // hidden so that only the arrow guides the player.
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;

        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        // The arrow is moved to the target's world position and its tween is played. The same
        // three lines end every lobby click step in this file.
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyHomeIdentity.GameReadyButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    /// <summary>
    /// Pattern shared by the lobby End methods: reset the identity first, then hide the arrow,
    /// which DisableClickEvent leaves visible, then start the next Start coroutine on the lobby
    /// manager.
    /// </summary>
    public static void ProcessTutorialID2_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID2_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID2_Step2_Start()
    {
        yield return null;

        B1UIAdventureModeStageSelectIdentity advModeStageSelectIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));

        var virtualScrollData = advModeStageSelectIdentity.StageScrollPanel.GetVirtualScrollData<int>();
        // The loop checks each virtual-scroll tile's panel and stops at the first slot whose
        // adventureStageIndex is 0. If no tile matches, currentStageSlotPanel is left at the last
        // tile checked; with no tiles at all it stays null.
        dfControl currentStageSlotPanel = null;
        //해당 ID의 슬롯을 찾아냄
        for (int i = 0; i < virtualScrollData.Tiles.Count; i++)
        {
            currentStageSlotPanel = virtualScrollData.Tiles[i].GetDfPanel();
            B1UIStageSlotIdentity slotIdentity = B1ObjectHelper.GetSafeComponent<B1UIStageSlotIdentity>(currentStageSlotPanel);
            
            if (slotIdentity.adventureStageIndex != 0)
            {
                continue;
            }

            break;
        }

        // Binds the slot behind LobbyScenePopup. Its End moves on to the Start button of the
        // game-ready popup.
        dfEventBinding eventBinding = EnableClickEvent(currentStageSlotPanel, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID2_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = currentStageSlotPanel.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID2_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID2_Step3_Start());
    }

    /// <summary>
    /// Targets the Start button on Popup_AdventureModeGameReady behind the PopupTop block screen,
    /// which every step on that popup in this file uses.
    /// </summary>
    public static IEnumerator ProcessTutorialID2_Step3_Start()
    {
        yield return null;

        B1UIAdventureModeGameReadyIdentity advModeGameReadyIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeGameReadyIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeGameReady"));

        dfEventBinding eventBinding = EnableClickEvent(advModeGameReadyIdentity.StartButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID2_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = advModeGameReadyIdentity.StartButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    /// <summary>
    /// Ends the chain without starting another coroutine. FirstStageClear is recorded after the
    /// binding has been removed.
    /// </summary>
    public static void ProcessTutorialID2_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("FirstStageClear");
    }

    /// <summary>
    /// Chain that adds the archer to the team: Team button, archer slot, join button, second
    /// position, OK, close, and Home. If the join button is hidden at step 3, the chain jumps
    /// straight to closing the info popup.
    /// </summary>
    public static IEnumerator ProcessTutorialID3_Step1_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.TeamButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;

        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.TeamButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID3_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step2_Start());
    }

    /// <summary>
    /// Scans every row of the Hero panel's scroll list for a hero slot whose CharTableId is 2, then
    /// binds that slot's SelectArea.
    /// </summary>
    public static IEnumerator ProcessTutorialID3_Step2_Start()
    {
        yield return null;
        
        int archerSlotZOrder = 1;
        uint archerTableId = 2;

        B1UILobbyTeamIdentity lobbyTeamIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyTeamIdentity>(B1LobbyManager.Instance.GetPanel("Hero"));
        // heroSlotIdentity stays null if no row holds that table id, and it is read right after
        // the loop. The hero list therefore has to contain that character when this step runs.
        B1UITeamHeroSlotIdentity heroSlotIdentity = null;
        for (int i = 0; i < lobbyTeamIdentity.ScrollPanel.Controls.Count; ++i)
        {
            dfControl iter = lobbyTeamIdentity.ScrollPanel.Controls[i];
            B1UICharSlotRowIdentity charSlotRowIdentity = B1ObjectHelper.GetSafeComponent<B1UICharSlotRowIdentity>(iter);
            for (int j = 0; j < charSlotRowIdentity.CharSlotList.Length; ++j)
            {
                B1UITeamHeroSlotIdentity iter2 = charSlotRowIdentity.CharSlotList[j];
                if (iter2 != null && archerTableId == iter2.CharTableId)
                {
                    heroSlotIdentity = iter2;
                    // This break leaves only the inner loop, so later rows are still scanned; if
                    // several slots match, the last one found is the one kept.
                    break;
                }
            }
        }

        dfEventBinding eventBinding = EnableClickEvent(heroSlotIdentity.SelectArea, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = heroSlotIdentity.SelectArea.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID3_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step3_Start());
    }

    public static IEnumerator ProcessTutorialID3_Step3_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));
        
        // If the join button is hidden, the join, position and OK steps are skipped and the chain
        // jumps to step 6. In that case SecondHeroPartnerJoin is not recorded, because it is
        // recorded only in Step5_End.
        if (charInfoIdentity.HeroIdentity.TeamJoinButton.IsVisible)
        {
            dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.HeroIdentity.TeamJoinButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
            B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step3_End;
            B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
            B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.HeroIdentity.TeamJoinButton.transform.position;
            B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
            tweenComponent.Play();
        }
        else
        {
            B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step6_Start());
        }
    }

    public static void ProcessTutorialID3_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step4_Start());
    }

    public static IEnumerator ProcessTutorialID3_Step4_Start()
    {
        yield return null;

        B1UIPopupTeamPositionIdentity teamPosIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupTeamPositionIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharPosition"));
        // Binds SecondPositionButton on Popup_CharPosition behind the PopupTop block screen.
        dfEventBinding eventBinding = EnableClickEvent(teamPosIdentity.SecondPositionButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step4_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = teamPosIdentity.SecondPositionButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID3_Step4_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step5_Start());
    }

    public static IEnumerator ProcessTutorialID3_Step5_Start()
    {
        yield return null;

        B1UIPopupTeamPositionIdentity teamPosIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupTeamPositionIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharPosition"));
        // Step 5 looks up the same position popup again instead of keeping step 4's reference, and
        // binds its OK button.
        dfEventBinding eventBinding = EnableClickEvent(teamPosIdentity.OKButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step5_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = teamPosIdentity.OKButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID3_Step5_End()
    {
        // The analytics event is recorded before DisableClickEvent. Both routes out of step 3 meet
        // at step 6.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("SecondHeroPartnerJoin");
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step6_Start());
    }

    public static IEnumerator ProcessTutorialID3_Step6_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));

        // Binds Popup_CharInfo's Close button. This step is reached either from Step5_End or
        // directly from step 3.
        dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.CloseButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step6_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.CloseButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID3_Step6_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID3_Step7_Start());
    }

    public static IEnumerator ProcessTutorialID3_Step7_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity =
            B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));

        // The last step binds the Home button. Step7_End hides the arrow and does not start any
        // further step.
        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.HomeButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID3_Step7_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.HomeButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID3_Step7_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }

    /// <summary>
    /// Second stage run. It has the same shape as the ID2 chain, but it binds the GameReadyButton
    /// behind the PopupTop block screen and targets the stage slot with index 1.
    /// </summary>
    public static IEnumerator ProcessTutorialID4_Step1_Start()
    {
        yield return null;

        B1UILobbyHomeIdentity lobbyHomeIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyHomeIdentity>(B1LobbyManager.Instance.GetPanel("Home"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyHomeIdentity.GameReadyButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID4_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyHomeIdentity.GameReadyButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID4_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID4_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID4_Step2_Start()
    {
        yield return null;

        B1UIAdventureModeStageSelectIdentity advModeStageSelectIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));

        var virtualScrollData = advModeStageSelectIdentity.StageScrollPanel.GetVirtualScrollData<int>();
        var slotList = advModeStageSelectIdentity.StageScrollPanel.Controls;
        // Matches adventureStageIndex 1, so this chain picks a different slot from ID2. If no tile
        // matches, the last tile checked is used.
        dfControl currentStageSlotPanel = null;

        //해당 ID의 슬롯을 찾아냄
        for (int i = 0; i < virtualScrollData.Tiles.Count; i++)
        {
            currentStageSlotPanel = virtualScrollData.Tiles[i].GetDfPanel();
            B1UIStageSlotIdentity slotIdentity = B1ObjectHelper.GetSafeComponent<B1UIStageSlotIdentity>(currentStageSlotPanel);

            if (slotIdentity.adventureStageIndex != 1)
            {
                continue;
            }

            break;
        }

        dfEventBinding eventBinding = EnableClickEvent(currentStageSlotPanel, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID4_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = currentStageSlotPanel.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID4_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID4_Step3_Start());
    }

    public static IEnumerator ProcessTutorialID4_Step3_Start()
    {
        yield return null;

        B1UIAdventureModeGameReadyIdentity advModeGameReadyIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeGameReadyIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeGameReady"));

        dfEventBinding eventBinding = EnableClickEvent(advModeGameReadyIdentity.StartButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID4_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = advModeGameReadyIdentity.StartButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID4_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        // SecondStageClear is recorded when the Start button click ends this chain.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("SecondStageClear");
    }

    /// <summary>
    /// Same chain as ID3, but for the character with table id 3 and the ThirdPositionButton. Its
    /// last step closes the whole lobby tutorial popup through PrcessTutorialEnd.
    /// </summary>
    public static IEnumerator ProcessTutorialID5_Step1_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.TeamButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.TeamButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID5_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID5_Step2_Start()
    {
        yield return null;
        
        int wizardSlotZOrder = 2;
        uint wizardTableId = 3;

        B1UILobbyTeamIdentity lobbyTeamIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyTeamIdentity>(B1LobbyManager.Instance.GetPanel("Hero"));
        B1UITeamHeroSlotIdentity heroSlotIdentity = null;
        for (int i = 0; i < lobbyTeamIdentity.ScrollPanel.Controls.Count; ++i)
        {
            dfControl iter = lobbyTeamIdentity.ScrollPanel.Controls[i];
            B1UICharSlotRowIdentity charSlotRowIdentity = B1ObjectHelper.GetSafeComponent<B1UICharSlotRowIdentity>(iter);
            for (int j = 0; j < charSlotRowIdentity.CharSlotList.Length; ++j)
            {
                B1UITeamHeroSlotIdentity iter2 = charSlotRowIdentity.CharSlotList[j];
                // Same search rule as the archer step: the last matching slot across all rows is
                // kept, and the list has to contain table id 3.
                if (iter2 != null && wizardTableId == iter2.CharTableId)
                {
                    heroSlotIdentity = iter2;
                    break;
                }
            }
        }

        dfEventBinding eventBinding = EnableClickEvent(heroSlotIdentity.SelectArea, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = heroSlotIdentity.SelectArea.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID5_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step3_Start());
    }

    public static IEnumerator ProcessTutorialID5_Step3_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));
        
        // A hidden join button skips straight to step 6, as in the ID3 chain, and
        // ThirdHeroPartnerJoin is then not recorded.
        if (charInfoIdentity.HeroIdentity.TeamJoinButton.IsVisible)
        {
            dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.HeroIdentity.TeamJoinButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
            B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step3_End;
            B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
            B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.HeroIdentity.TeamJoinButton.transform.position;
            B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
            tweenComponent.Play();
        }
        else
        {
            B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step6_Start());
        }
    }

    public static void ProcessTutorialID5_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step4_Start());
    }

    public static IEnumerator ProcessTutorialID5_Step4_Start()
    {
        yield return null;

        B1UIPopupTeamPositionIdentity teamPosIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupTeamPositionIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharPosition"));
        // Binds ThirdPositionButton on Popup_CharPosition behind the PopupTop block screen.
        dfEventBinding eventBinding = EnableClickEvent(teamPosIdentity.ThirdPositionButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step4_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = teamPosIdentity.ThirdPositionButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID5_Step4_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step5_Start());
    }

    public static IEnumerator ProcessTutorialID5_Step5_Start()
    {
        yield return null;

        B1UIPopupTeamPositionIdentity teamPosIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupTeamPositionIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharPosition"));
        dfEventBinding eventBinding = EnableClickEvent(teamPosIdentity.OKButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step5_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = teamPosIdentity.OKButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID5_Step5_End()
    {
        // The analytics event is recorded before DisableClickEvent, in the same order as ID3's
        // Step5_End.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("ThirdHeroPartnerJoin");
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step6_Start());
    }

    public static IEnumerator ProcessTutorialID5_Step6_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));

        dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.CloseButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step6_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.CloseButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID5_Step6_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID5_Step7_Start());
    }

    public static IEnumerator ProcessTutorialID5_Step7_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity =
            B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));
        
        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.HomeButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID5_Step7_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.HomeButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID5_Step7_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
        // Unlike ID3's last step, this one also disables the tutorial popup and deactivates its
        // object.
        PrcessTutorialEnd();
    }

    /// <summary>
    /// Disables PopupTutorial and deactivates PopupTutorialObject. Later calls to EnableClickEvent
    /// or ProcessStory reactivate and enable PopupTutorial's own GameObject.
    /// </summary>
    public static void PrcessTutorialEnd()
    {
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Disable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorialObject.SetActive(false);
    }

    /// <summary>
    /// Third stage run, with the same shape as the ID2 chain but using stage index 2 and ending
    /// with the ThirdStageClear event.
    /// </summary>
    public static IEnumerator ProcessTutorialID6_Step1_Start()
    {
        yield return null;

        B1UILobbyHomeIdentity lobbyHomeIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyHomeIdentity>(B1LobbyManager.Instance.GetPanel("Home"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyHomeIdentity.GameReadyButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID6_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyHomeIdentity.GameReadyButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID6_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID6_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID6_Step2_Start()
    {
        yield return null;

        B1UIAdventureModeStageSelectIdentity advModeStageSelectIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));

        var virtualScrollData = advModeStageSelectIdentity.StageScrollPanel.GetVirtualScrollData<int>();
        var slotList = advModeStageSelectIdentity.StageScrollPanel.Controls;
        // Matches adventureStageIndex 2. If no tile matches, the last tile checked is used.
        dfControl currentStageSlotPanel = null;

        //해당 ID의 슬롯을 찾아냄
        for (int i = 0; i < virtualScrollData.Tiles.Count; i++)
        {
            currentStageSlotPanel = virtualScrollData.Tiles[i].GetDfPanel();
            B1UIStageSlotIdentity slotIdentity = B1ObjectHelper.GetSafeComponent<B1UIStageSlotIdentity>(currentStageSlotPanel);

            if (slotIdentity.adventureStageIndex != 2)
            {
                continue;
            }

            break;
        }

        dfEventBinding eventBinding = EnableClickEvent(currentStageSlotPanel, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID6_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = currentStageSlotPanel.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID6_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID6_Step3_Start());
    }

    public static IEnumerator ProcessTutorialID6_Step3_Start()
    {
        yield return null;

        B1UIAdventureModeGameReadyIdentity advModeGameReadyIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeGameReadyIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeGameReady"));

        dfEventBinding eventBinding = EnableClickEvent(advModeGameReadyIdentity.StartButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID6_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = advModeGameReadyIdentity.StartButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID6_Step3_End()
    {
        // Here the analytics call comes before DisableClickEvent.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("ThirdStageClear");
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }

    /// <summary>
    /// Treasure box chain: Gacha button, the buy button of gacha slot 1, then the reward result's
    /// OK button. Its last End hands over to ID8's step 4, which binds the Home button.
    /// </summary>
    public static IEnumerator ProcessTutorialID7_Step1_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.GachaButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID7_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.GachaButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID7_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID7_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID7_Step2_Start()
    {
        yield return null;

        B1UILobbyGachaIdentity lobbyGachaIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyGachaIdentity>(B1LobbyManager.Instance.GetPanel("Gacha"));
        B1UIGachaIdentity gachaSlotIdentity = lobbyGachaIdentity.GetGachaSlot(1);
        dfEventBinding eventBinding = EnableClickEvent(gachaSlotIdentity.BuyBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID7_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = gachaSlotIdentity.BuyBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID7_Step2_End()
    {
        // TreasureBoxOpen is recorded as soon as the buy button is clicked, before step 3 waits
        // for the result popup's OK button.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("TreasureBoxOpen");
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID7_Step3_Start());
    }

    public static IEnumerator ProcessTutorialID7_Step3_Start()
    {
        yield return null;

        B1UIPopupRewardBoxResultIdentity gachaSuccessIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupRewardBoxResultIdentity>(B1LobbyManager.Instance.GetPanel("Popup_RewardBoxResult"));

        // Binding waits until GachaOKBtn is visible. The loop polls once per frameWait and exits
        // only when the button shows.
        while (true)
        {
            if (gachaSuccessIdentity.GachaOKBtn.IsVisible)
            {
                break;
            }

            yield return B1GlobalStaticValue.frameWait;
        }

        dfEventBinding eventBinding = EnableClickEvent(gachaSuccessIdentity.GachaOKBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID7_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = gachaSuccessIdentity.GachaOKBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID7_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        // Goes from here straight to ID8 step 4, the Home button step.
        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID8_Step4_Start());
    }

    /// <summary>
    /// Binds the Gacha button in the same way as ID7's first step and then continues to ID8 step 2.
    /// </summary>
    public static IEnumerator ProcessTutorialID8_Step1_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.GachaButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID8_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.GachaButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID8_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID8_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID8_Step2_Start()
    {
        yield return null;
    }

    public static void ProcessTutorialID8_Step2_End()
    {
    }

    public static IEnumerator ProcessTutorialID8_Step3_Start()
    {
        yield return null;
    }

    public static void ProcessTutorialID8_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID8_Step4_Start());
    }

    /// <summary>
    /// Reached from ID7_Step3_End. It binds the Home button, and its End finishes without starting
    /// another step.
    /// </summary>
    public static IEnumerator ProcessTutorialID8_Step4_Start()
    {
        yield return null;

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));

        dfEventBinding eventBinding = EnableClickEvent(lobbyBottomMenuIdentity.HomeButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID8_Step4_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = lobbyBottomMenuIdentity.HomeButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID8_Step4_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }

    /// <summary>
    /// Equip chain: the left partner on the Home screen, a three-star bow in the character
    /// inventory, then the item popup's equip button. Its last End continues at ID10's step 11.
    /// </summary>
    public static IEnumerator ProcessTutorialID9_Step1_Start()
    {
        yield return null;

        B1UILobbyHomeIdentity homeIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyHomeIdentity>(B1LobbyManager.Instance.GetPanel("Home"));

        dfEventBinding eventBinding = EnableClickEvent(homeIdentity.TeamPositionPartnerLeft, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID9_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = homeIdentity.TeamPositionPartnerLeft.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID9_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID9_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID9_Step2_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity popupCharInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));
        B1UIPopupCharInfoInvenIdentity charInfoInvenIdentity = popupCharInfoIdentity.InvenIdentity;
        dfList<dfControl> SlotRowControls = charInfoInvenIdentity.InvenSlotScrollPanel.Controls;

        // Rows are scanned in order, and the slots inside each row in order, until the first
        // weapon of grade 3 whose kind is Bow. The isTarget flag carries the inner break out to
        // the row loop. If no item matches, nothing is bound and no next step is armed.
        for (int i = 0; i < SlotRowControls.Count; i++)
        {
            var invenSlotRowIdentity = SlotRowControls[i];
            var rowIdentity = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(invenSlotRowIdentity);
            var slotPanelList = rowIdentity.InvenSlotPanelList;
            var slotIdentityList = rowIdentity.InvenSlotIdentityList;
            bool isTarget = false;

            // 이 Row안의 슬롯들을 순회한다
            for (int j = 0; j < slotIdentityList.Length; j++)
            {
                var slotIdentity = slotIdentityList[j];

                // 슬롯이 비었으면 안됨
                if (slotIdentity == null)
                {
                    continue;
                }

                uint tableId = slotIdentity.GetTableId();

                // 아이템이 없는 슬롯일 경우도 안됨
                if (tableId == 0 || tableId == uint.MaxValue)
                {
                    continue;
                }

                // 슬롯에 들어있는 아이템이 3성의 활이어야 함
                B1Enums.ItemTypeID itemType = (B1Enums.ItemTypeID)B1DataNodeHelper.GetItemType(tableId);
                int itemGrade = B1DataNodeHelper.GetItemGrade(tableId);
                if (itemType == B1Enums.ItemTypeID.Weapon && itemGrade == 3)
                {
                    B1Enums.WeaponKindID itemKind = (B1Enums.WeaponKindID)B1DataNodeHelper.GetItemKind(tableId);
                    if (itemKind == B1Enums.WeaponKindID.Bow)
                    {
                        //튜토리얼 이벤트 등록. 슬롯 밖에 나오는 아이콘 데이터는 DisableClickEvent에서 Parent를 원래대로 돌릴때 나머지 변경된 Panel설정도 원래대로 해줌
                        dfControl targetControl = slotPanelList[j];
                        // The slot's panel from InvenSlotPanelList at the same index j is the
                        // control that gets bound, and the arrow is placed on that panel's
                        // position.
                        dfEventBinding eventBinding = EnableClickEvent(targetControl, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
                        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID9_Step2_End;
                        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
                        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = targetControl.transform.position;
                        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
                        tweenComponent.Play();
                        isTarget = true;
                        break;
                    }
                }
            }

            if (isTarget)
            {
                break;
            }
        }
    }

    public static void ProcessTutorialID9_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID9_Step3_Start());
    }

    /// <summary>
    /// This step has no leading one-frame wait. It polls each frame until the char info popup's
    /// PopupItemIdentity is set, then waits one more frame before binding the item popup's equip
    /// button.
    /// </summary>
    public static IEnumerator ProcessTutorialID9_Step3_Start()
    {
        B1UIPopupCharInfoIdentity popupCharInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));

        while (popupCharInfoIdentity.PopupItemIdentity == null)
        {
            yield return B1GlobalStaticValue.frameWait;
        }

        yield return B1GlobalStaticValue.frameWait;
        B1UIPopupItemIdentity popupItemIdentity = popupCharInfoIdentity.PopupItemIdentity;
        dfEventBinding eventBinding = EnableClickEvent(popupItemIdentity.equipBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID9_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = popupItemIdentity.equipBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID9_Step3_End()
    {
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("ItemEquip");
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        // Jumps to ID10 step 11, which binds the char info Close button and realigns the bottom
        // menu buttons.
        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step11_Start());
    }

    /// <summary>
    /// Enchant chain: partner, weapon slot, enchant button, enchant action, two message-only steps,
    /// a resource slot, the earning list close, then closing the enchant, item and char info
    /// popups, and a final message.
    /// </summary>
    public static IEnumerator ProcessTutorialID10_Step1_Start()
    {
        yield return null;

        B1UILobbyHomeIdentity homeIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyHomeIdentity>(B1LobbyManager.Instance.GetPanel("Home"));

        dfEventBinding eventBinding = EnableClickEvent(homeIdentity.TeamPositionPartnerLeft, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Enable();
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = false;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = homeIdentity.TeamPositionPartnerLeft.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step2_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step2_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));
        // Binds the hero view's WeaponSlot inside Popup_CharInfo behind the LobbyScenePopup block
        // screen.
        dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.HeroIdentity.WeaponSlot, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.HeroIdentity.WeaponSlot.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step3_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step3_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));
        // Reads PopupItemIdentity after a single frame and relies on step 2's click having opened
        // the item popup by then.
        dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.PopupItemIdentity.enchantBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.PopupItemIdentity.enchantBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step4_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step4_Start()
    {
        yield return null;

        // Step 4 gets the popup object through GetPopup and goes through GetPopupCharInfoIdentity
        // to reach the enchant view's ItemEnchantBtn.
        B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
        dfEventBinding eventBinding = EnableClickEvent(popupCharInfo.GetPopupCharInfoIdentity().PopupItemEnchantIdentity.ItemEnchantBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step4_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = popupCharInfo.GetPopupCharInfoIdentity().PopupItemEnchantIdentity.ItemEnchantBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step4_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step5_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step5_Start()
    {
        // Message-only step: after 1.3 seconds it shows the touch screen and the (10, 4) text. It
        // sets CurrentTouchEventNotify without binding any control. Step 6 does the same with (10,
        // 5).
        yield return new WaitForSeconds(1.3f);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TouchScreen.IsVisible = true;

        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(10, 4);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step5_End;
    }

    /// <summary>
    /// DisableClickEvent still runs with nothing bound. Its job here is to hide the touch screen,
    /// top panel and popup that step 5 showed.
    /// </summary>
    public static void ProcessTutorialID10_Step5_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step6_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step6_Start()
    {
        yield return null;

        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TouchScreen.IsVisible = true;

        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(10, 5);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step6_End;
    }

    public static void ProcessTutorialID10_Step6_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step7_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step7_Start()
    {
        yield return null;

        B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
        // Binds the first entry of the enchant view's resource slot list behind the PopupTop block
        // screen. The list needs at least one entry.
        dfControl resourceSlot = popupCharInfo.GetPopupCharInfoIdentity().PopupItemEnchantIdentity.ResourceItemSlotControlList[0];
        dfEventBinding eventBinding = EnableClickEvent(resourceSlot, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step7_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = resourceSlot.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step7_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step8_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step8_Start()
    {
        yield return null;

        // Binds the CloseBtn of Popup_ItemEarningList behind the PopupTop block screen.
        B1UIPopupItemEarningListIdentity itemEarningListIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupItemEarningListIdentity>(B1LobbyManager.Instance.GetPanel("Popup_ItemEarningList"));

        dfEventBinding eventBinding = EnableClickEvent(itemEarningListIdentity.CloseBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step8_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = itemEarningListIdentity.CloseBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step8_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step9_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step9_Start()
    {
        yield return null;

        B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;

        // Closes the enchant view through its own CloseBtn, reached again through GetPopup and
        // GetPopupCharInfoIdentity.
        dfEventBinding eventBinding = EnableClickEvent(popupCharInfo.GetPopupCharInfoIdentity().PopupItemEnchantIdentity.CloseBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step9_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = popupCharInfo.GetPopupCharInfoIdentity().PopupItemEnchantIdentity.CloseBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step9_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step10_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step10_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));

        // Binds the item popup's closeBtn, which is a different control from the enchant view's
        // CloseBtn bound in step 9.
        dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.PopupItemIdentity.closeBtn, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step10_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.PopupItemIdentity.closeBtn.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorialID10_Step10_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step11_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step11_Start()
    {
        yield return null;

        B1UIPopupCharInfoIdentity charInfoIdentity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel("Popup_CharInfo"));

        // Also the landing point of ID9_Step3_End. After binding the Close button, it realigns the
        // bottom menu.
        dfEventBinding eventBinding = EnableClickEvent(charInfoIdentity.CloseButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step11_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = charInfoIdentity.CloseButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();

        B1UILobbyBottomMenuIdentity lobbyBottomMenuIdentity = B1ObjectHelper.GetSafeComponent<B1UILobbyBottomMenuIdentity>(B1LobbyManager.Instance.GetPanel("Bottom_Menu"));
        // Home, Team and Gacha each keep their own x and take OptionButton's y and z. With
        // OptionButton at (600, 20, 0) and Home at (0, 40, 0), Home ends at (0, 20, 0).
        Vector3 optionBtnPos = lobbyBottomMenuIdentity.OptionButton.RelativePosition;
        optionBtnPos.x = lobbyBottomMenuIdentity.HomeButton.RelativePosition.x;
        lobbyBottomMenuIdentity.HomeButton.RelativePosition = optionBtnPos;
        optionBtnPos.x = lobbyBottomMenuIdentity.TeamButton.RelativePosition.x;
        lobbyBottomMenuIdentity.TeamButton.RelativePosition = optionBtnPos;
        optionBtnPos.x = lobbyBottomMenuIdentity.GachaButton.RelativePosition.x;
        lobbyBottomMenuIdentity.GachaButton.RelativePosition = optionBtnPos;
    }

    public static void ProcessTutorialID10_Step11_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorialID10_Step12_Start());
    }

    public static IEnumerator ProcessTutorialID10_Step12_Start()
    {
        yield return null;

        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TouchScreen.IsVisible = true;

        // The closing message comes from table entry (9, 4), not from tutorial 10's entries.
        uint msgTableId = B1DataNodeHelper.GetTutorialTableDescLinkID(9, 4);
        string desc = B1DataNodeHelper.GetSystemMessage(msgTableId);
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorialID10_Step12_End;
    }

    public static void ProcessTutorialID10_Step12_End()
    {
        // Records TutorialCompleted, resets the popup, and hands control back to the Home lobby
        // through its RecursiveProcessTutorial.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("TutorialCompleted");
        DisableClickEvent();

        B1LobbyHome lobby = B1LobbyManager.Instance.GetLobby("Home") as B1LobbyHome;
        lobby.RecursiveProcessTutorial();
    }

    //// 스테이지 난이도2 오픈 안내
    public static IEnumerator ProcessTutorial_AdvModeStageDiff2Open_Step1_Start()
    {
        yield return null;

        // DisableClickEvent runs first to clear any binding left by an earlier step before
        // Difficulties[1]'s button is bound. Step1_End does not start any next step.
        DisableClickEvent();
        B1UIAdventureModeStageSelectIdentity stageSelectIdentity = B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));
        dfEventBinding eventBinding = EnableClickEvent(stageSelectIdentity.Difficulties[1].DiffButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorial_AdvModeStageDiff2Open_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = stageSelectIdentity.Difficulties[1].DiffButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorial_AdvModeStageDiff2Open_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }

    public static IEnumerator ProcessTutorial_AdvModeStageDiff2Open_Step2_Start()
    {
        yield return null;

        B1UIAdventureModeStageSelectIdentity advModeStageSelectIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));

        var virtualScrollData = advModeStageSelectIdentity.StageScrollPanel.GetVirtualScrollData<int>();
        var slotList = advModeStageSelectIdentity.StageScrollPanel.Controls;
        // Unlike the ID2, ID4 and ID6 searches, this walks the scroll panel's Controls instead of
        // the virtual tiles, and area 0, difficulty index 1 and stage 0 must all match.
        dfControl currentStageSlotPanel = null;

        //해당 ID의 슬롯을 찾아냄
        for (int i = 0; i < slotList.Count; ++i)
        {
            currentStageSlotPanel = slotList[i];
            B1UIStageSlotIdentity slotIdentity = B1ObjectHelper.GetSafeComponent<B1UIStageSlotIdentity>(currentStageSlotPanel);

            // A slot is skipped if any one of the three indices differs. If none matches, the last
            // control checked is used, or null if the list is empty.
            if (slotIdentity.adventureAreaIndex != 0 ||
                slotIdentity.adventureStageDifficultyIndex != 1 ||
                slotIdentity.adventureStageIndex != 0)
            {
                continue;
            }

            break;
        }

        dfEventBinding eventBinding = EnableClickEvent(currentStageSlotPanel, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorial_AdvModeStageDiff2Open_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = currentStageSlotPanel.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorial_AdvModeStageDiff2Open_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        // Moves on to the game-ready Start button, which is bound behind the PopupTop block
        // screen.
        B1LobbyManager.Instance.StartCoroutine(ProcessTutorial_AdvModeStageDiff2Open_Step3_Start());
    }

    public static IEnumerator ProcessTutorial_AdvModeStageDiff2Open_Step3_Start()
    {
        yield return null;

        B1UIAdventureModeGameReadyIdentity advModeGameReadyIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeGameReadyIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeGameReady"));

        dfEventBinding eventBinding = EnableClickEvent(advModeGameReadyIdentity.StartButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorial_AdvModeStageDiff2Open_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = advModeGameReadyIdentity.StartButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorial_AdvModeStageDiff2Open_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }

    //// 스테이지 난이도3 오픈 안내
    public static IEnumerator ProcessTutorial_AdvModeStageDiff3Open_Step1_Start()
    {
        yield return null;

        // Same flow as the difficulty-2 opening, but with Difficulties[2] and difficulty index 2
        // in the slot search.
        DisableClickEvent();
        B1UIAdventureModeStageSelectIdentity stageSelectIdentity = B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));
        dfEventBinding eventBinding = EnableClickEvent(stageSelectIdentity.Difficulties[2].DiffButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorial_AdvModeStageDiff3Open_Step1_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = stageSelectIdentity.Difficulties[2].DiffButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorial_AdvModeStageDiff3Open_Step1_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }

    public static IEnumerator ProcessTutorial_AdvModeStageDiff3Open_Step2_Start()
    {
        yield return null;

        B1UIAdventureModeStageSelectIdentity advModeStageSelectIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeStageSelectIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeStageSelect"));

        var virtualScrollData = advModeStageSelectIdentity.StageScrollPanel.GetVirtualScrollData<int>();
        var slotList = advModeStageSelectIdentity.StageScrollPanel.Controls;
        // Requires area 0, difficulty index 2 and stage 0 together. The same last-control result
        // applies when nothing matches.
        dfControl currentStageSlotPanel = null;

        //해당 ID의 슬롯을 찾아냄
        for (int i = 0; i < slotList.Count; ++i)
        {
            currentStageSlotPanel = slotList[i];
            B1UIStageSlotIdentity slotIdentity = B1ObjectHelper.GetSafeComponent<B1UIStageSlotIdentity>(currentStageSlotPanel);

            if (slotIdentity.adventureAreaIndex != 0 ||
                slotIdentity.adventureStageDifficultyIndex != 2 ||
                slotIdentity.adventureStageIndex != 0)
            {
                continue;
            }

            break;
        }

        dfEventBinding eventBinding = EnableClickEvent(currentStageSlotPanel, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopup);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorial_AdvModeStageDiff3Open_Step2_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = currentStageSlotPanel.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorial_AdvModeStageDiff3Open_Step2_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;

        B1LobbyManager.Instance.StartCoroutine(ProcessTutorial_AdvModeStageDiff3Open_Step3_Start());
    }

    public static IEnumerator ProcessTutorial_AdvModeStageDiff3Open_Step3_Start()
    {
        yield return null;

        B1UIAdventureModeGameReadyIdentity advModeGameReadyIdentity =
           B1ObjectHelper.GetSafeComponent<B1UIAdventureModeGameReadyIdentity>(B1LobbyManager.Instance.GetPanel("Popup_AdventureModeGameReady"));

        dfEventBinding eventBinding = EnableClickEvent(advModeGameReadyIdentity.StartButton, B1LobbyManager.Instance.TutorialBlockScreenControl_LobbyScenePopupTop);
        B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = ProcessTutorial_AdvModeStageDiff3Open_Step3_End;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.transform.position = advModeGameReadyIdentity.StartButton.transform.position;
        B1SimpleTweenComponent tweenComponent = B1ObjectHelper.GetSafeComponent<B1SimpleTweenComponent>(B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir);
        tweenComponent.Play();
    }

    public static void ProcessTutorial_AdvModeStageDiff3Open_Step3_End()
    {
        DisableClickEvent();
        B1LobbyManager.Instance.TutorialIdentity.Arrow_BottomDir.IsVisible = false;
    }
    #endregion
    

    #region LobbyVisualStory
    /// <summary>
    /// Starts a lobby story. It records the callback, the id and step 0 in the static fields, shows
    /// the popup and touch screen, and shows the first step through RecursiveProcessStory, which
    /// then arms itself for each later step.
    /// </summary>
    public static IEnumerator ProcessStory(uint storyId, System.Action completeCallback)
    {
        // The flag is set before the id check, so an id of 0 or uint.MaxValue ends the coroutine
        // with _storyPlaying still true and no completion request sent.
        _storyPlaying = true;

        yield return null;

        if (storyId == 0 || storyId == uint.MaxValue)
        {
            yield break;
        }

        _completedStoryCallback = completeCallback;
        _storyId = storyId;
        _storyStepIndex = 0;

        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.gameObject.SetActive(true);
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsEnabled = true;
        B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.IsVisible = true;
        B1LobbyManager.Instance.TutorialIdentity.TouchScreen.IsVisible = true;

        RecursiveProcessStory();
    }

    /// <summary>
    /// Shows story step _storyStepIndex and advances the index, or finishes the story when the
    /// table has no node for that index. For a three-step story, the calls with index 0, 1 and 2
    /// show text, and the fourth call, with index 3, gets null and ends the story.
    /// </summary>
    public static void RecursiveProcessStory()
    {
        B1DataNode storyNode = B1DataNodeHelper.GetStoryTableStoryStepNode(_storyId, _storyStepIndex);

        if (storyNode != null)
        {
            // Each step node supplies a description link, a portrait sprite name and a portrait
            // name link. Both links are turned into text through GetSystemMessage.
            uint descLinkID = B1DataNodeHelper.GetUIntAttribute(storyNode, "DescLinkID");
            string desc = B1DataNodeHelper.GetSystemMessage(descLinkID);

            string portraitImageName = B1DataNodeHelper.GetStringAttribute(storyNode, "PortraitImageName");
            uint portraitNameLinkID = B1DataNodeHelper.GetUIntAttribute(storyNode, "PortraitNameLinkID");
            string portraitName = B1DataNodeHelper.GetSystemMessage(portraitNameLinkID);

            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top.IsVisible = true;
            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.IsVisible = true;
            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Desc.Text = desc;

            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Portrait.IsVisible = true;
            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_Portrait.SpriteName = portraitImageName;

            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_PortraitName.IsVisible = true;
            B1LobbyManager.Instance.TutorialIdentity.TutorialPanel_Top_PortraitName.Text = portraitName;

            // This method is set as the next touch handler, and the index is advanced after the
            // step is shown, so the next touch asks for the following step.
            B1LobbyManager.Instance.TutorialIdentity.CurrentTouchEventNotify = RecursiveProcessStory;
            _storyStepIndex += 1;
        }
        else
        {
            // The end path resets the identity, disables the popup and then reports completion to
            // the server.
            DisableClickEvent();
            B1LobbyManager.Instance.TutorialIdentity.PopupTutorial.Disable();
            RequestStoryComplete();
        }
    }

    /// <summary>
    /// Sends the story completion for _storyId to the server while the lobby shows loading and
    /// blocks events and popup events. All three blocks are released in the result callback before
    /// the result is checked.
    /// </summary>
    public static void RequestStoryComplete()
    {
        // With no story id set, this returns before anything is blocked.
        if (_storyId == 0 || _storyId == uint.MaxValue)
        {
            return;
        }

        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.EventBlock(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        MonoSingleton<B1GameClient>.Instance.TryStoryComplete(_storyId, (result) =>
        {
            B1LobbyManager.Instance.LoadingActive(false);
            B1LobbyManager.Instance.EventBlock(false);
            B1LobbyManager.Instance.PopupEventBlock(false);

            if (result == B1GameResultCode.Success)
            {
                // The stored callback runs before _storyPlaying is cleared, so code it calls still
                // sees the story as playing.
                if (_completedStoryCallback != null)
                {
                    _completedStoryCallback();
                }

                _storyPlaying = false;
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // NetworkError and every other failure open the same notice, with
                // RequestStoryComplete passed as the notice's action. The story fields are left
                // unchanged, so the same request can be sent again.
                B1LobbyManager.Instance.OpenPopupNotice(result, RequestStoryComplete, null);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, RequestStoryComplete, null);
            }
        });
    }

    /// <summary>
    /// Battle-scene ending sequence. It freezes time, plays the BGM_Act4Ending sound, shows the
    /// popup and bottom touch label, deactivates all player objects and plays intro sequence 3.
    /// When the intro ends, time resumes and the caller's callback runs.
    /// </summary>
    public static void ProcessVisualStory3(CallbackVisualStory callback)
    {
        Time.timeScale = 0.0f;

        MonoSingleton<B1SoundManager>.Instance.PlaySound("BGM_Act4Ending");

        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsEnabled = true;
        B1ObjectHelper.gGameController.tutorialIdentity.PopupTutorial.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.TouchScreenControl.IsVisible = true;
        B1ObjectHelper.gGameController.tutorialIdentity.BottomTouchScreenLabel.IsVisible = true;

        // Player objects are deactivated, not destroyed, and this method does not reactivate them.
        B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; ++i)
        {
            B1GlobalStaticValue.TempObjectList[i].gameObject.SetActive(false);
        }

        B1ObjectHelper.gGameController.tutorialIdentity.IntroScreen.IntroStart(3, () =>
        {
            Time.timeScale = 1.0f;
            callback();
        });
    }

    #endregion
}
