// What each scene holds, registered as the engine's scene files would (objects the code finds by
// name, tag and GetComponent, and the references between them); the tests register the same
// scenes through Setup. Panels are the prefab files src/Resources/Prefabs/<name>.prefab.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class HostScenes
{
	// The lobby's UI roots, the top one first (B1Enums.EUIRootSortingOrder), and the block screens
	// the code shows and brings to front over what it keeps from taps.
	public static readonly string[] LobbyRoots = { "UIRoot_PopupTop", "UIRoot_Popup", "UIRoot_LobbyPart" };
	public static readonly string[] BlockScreens = { "TutorialTouchBlockScreen", "EventBlock", "PopupEventBlock", "PopupTopEventBlock" };
	// Lobby panels under each UI root, in B1Enums.EUIRootSortingOrder order.
	static readonly string[] PopupTopPanels = { "Popup_Notice", "PopupTopEventBlock", "TutorialTouchBlockScreen" };
	static readonly string[] PopupPanels = { "Popup_CharInfo", "Popup_AdventureModeStageSelect", "Popup_AdventureModeGameReady",
		"Popup_ConquestMode", "Popup_ConquestModeGameReady", "Popup_DailyMode", "Popup_InfinityMode", "Popup_RewardBoxResult",
		"Popup_AutoClearResult", "Popup_ItemList", "Popup_Help", "Popup_AdsSelect", "PopupEventBlock", "TutorialTouchBlockScreen" };
	static readonly string[] LobbyPartPanels = { "Top_Menu", "Bottom_Menu", "Home", "Hero", "Shop", "Gacha", "Friend", "Quest", "EventBlock", "TutorialTouchBlockScreen" };

	/// <summary>Sets the culture, the data folder and registers the scenes.</summary>
	public static void Setup()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		if (Environment.GetEnvironmentVariable("B1_DATA") == null)
			Environment.SetEnvironmentVariable("B1_DATA", Path.GetFullPath("playerdata"));
		EngineHost.RegisterScene("LoginScene", BuildLoginScene);
		EngineHost.RegisterScene("LobbyScene", BuildLobbyScene);
		EngineHost.RegisterScene("GameScene", BuildGameScene);
	}

	static void BuildLoginScene()
	{
		Camera();
		var login = new GameObject("Login", typeof(B1Login)).GetComponent<B1Login>();
		var root = new GameObject("UIRoot", typeof(dfGUIManager));
		GameObject popupLogin = Child(root, "PopupLogin", typeof(dfPanel));
		GameObject buttons = Child(popupLogin, "PopupLoginButtons", typeof(dfPanel));
		GameObject start = Child(buttons, "StartBtn", typeof(dfButton)), load = Child(buttons, "LoadBtn", typeof(dfButton));
		Set(login, "PopupLogin", popupLogin.GetComponent<dfControl>());
		Set(login, "PopupLoginButtons", buttons.GetComponent<dfControl>());
		Set(login, "StartBtn", start.GetComponent<dfControl>());
		Set(login, "StartBtnLabel", Label(start, "StartBtnLabel", "Start"));
		Set(login, "LoadBtn", load.GetComponent<dfControl>());
		Set(login, "LoadBtnLabel", Label(load, "LoadBtnLabel", "Load"));
		Set(login, "VersionLabel", Label(popupLogin, "VersionLabel", ""));
		Set(login, "Blind", Child(root, "Blind", typeof(dfPanel)).GetComponent<dfControl>());
		// The notice popup over the login panel, hidden until B1UIPopupNoticeIdentity.Open.
		GameObject notice = Panel(root.transform, "Popup_Notice");
		notice.GetComponent<dfControl>().IsVisible = false;
		Set(login, "Popup", notice.GetComponent<dfPanel>());
		Set(login, "PopupNoticePanel", notice.GetComponent<dfPanel>());
		Set(login, "PopupNoticeIdentity", notice.GetComponent<B1UIPopupNoticeIdentity>());
	}

	static void BuildLobbyScene()
	{
		Camera();
		var manager = new GameObject("LobbyManager", typeof(B1LobbyManager), typeof(B1ButtonEventReceiver)) { tag = "LobbyManager" };
		Transform[] roots = { UIRoot(LobbyRoots[0], PopupTopPanels), UIRoot(LobbyRoots[1], PopupPanels), UIRoot(LobbyRoots[2], LobbyPartPanels) };
		var lobby = manager.GetComponent<B1LobbyManager>();
		Set(lobby, "_UIRootObjects", roots);
		var screens = Array.ConvertAll(roots, r => r.Find("GameScreenPanel").GetComponent<dfPanel>());
		Set(lobby, "GameScreenPanels", screens);
		Set(lobby, "_popupTopRootPanel", screens[0].GetComponent<dfControl>());
		// Popups and blockers start hidden (OpenPopup / EventBlock show them); the sections are
		// switched by ChangeLobby.
		foreach (string name in PopupTopPanels) screens[0].transform.Find(name).GetComponent<dfControl>().IsVisible = false;
		foreach (string name in PopupPanels) screens[1].transform.Find(name).GetComponent<dfControl>().IsVisible = false;
		foreach (string name in new[] { "EventBlock", "TutorialTouchBlockScreen" }) screens[2].transform.Find(name).GetComponent<dfControl>().IsVisible = false;
		Set(lobby, "TutorialBlockScreenControl_LobbyScenePopupTop", screens[0].transform.Find("TutorialTouchBlockScreen").GetComponent<dfControl>());
		Set(lobby, "TutorialBlockScreenControl_LobbyScenePopup", screens[1].transform.Find("TutorialTouchBlockScreen").GetComponent<dfControl>());
		Set(lobby, "TutorialBlockScreenControl_LobbyScenePart", screens[2].transform.Find("TutorialTouchBlockScreen").GetComponent<dfControl>());
		Set(lobby, "lobbyTopMenuIdentity", screens[2].transform.Find("Top_Menu").gameObject.AddComponent<B1UILobbyTopMenuIdentity>());
		GameObject bottomMenu = screens[2].transform.Find("Bottom_Menu").gameObject;
		var bottomMenuIdentity = bottomMenu.AddComponent<B1UILobbyBottomMenuIdentity>();
		Set(lobby, "lobbyBottomMenuIdentity", bottomMenuIdentity);
		foreach (string icon in new[] { "TeamNoticeIcon", "GachaNoticeIcon", "QuestNoticeIcon" })
		{
			var sprite = Child(bottomMenu, icon, typeof(dfSprite)).GetComponent<dfSprite>();
			sprite.SpriteName = "Icon_Notice";
			Set(bottomMenuIdentity, icon, sprite);
		}
		Set(lobby, "PopupNoticeIdentity", screens[0].transform.Find("Popup_Notice").GetComponent<B1UIPopupNoticeIdentity>());
		// Left empty in the scene: B1TutorialHelper.InitLobbyTutorialPopupPanel fills it from Prefabs/Popup_Tutorial.
		EngineHost.LeaveEmpty(lobby, "TutorialIdentity");
		// Left empty too: with LiveBuild on, B1LobbyManager.Awake loads no cheat popup into it.
		EngineHost.LeaveEmpty(lobby, "PopupCheatIdentity");
		Set(lobby, "BGM", "BGM_Lobby");
		Set(lobby, "Enchant_Effect", "Effect_Enchant");
		Set(lobby, "enchantEffectResult", "Effect_EnchantResult");
		Set(lobby, "_enchantSuccessEffect", "Effect_EnchantSuccess");
		Set(lobby, "_enchantFailEffect", "Effect_EnchantFail");
		Set(lobby, "Enchant_Result_DelayTime", 1f);
		Set(lobby, "_itemEvolveEffect", "Effect_ItemEvolve");
		Set(lobby, "_itemEvolveEffectResult", "Effect_ItemEvolveResult");
		Set(lobby, "_itemEvolveSuccessEffect", "Effect_ItemEvolveSuccess");
		Set(lobby, "_blingStarEffect", "Effect_BlingStar");
		Set(lobby, "_gachaBoxEffect", "Effect_GachaBox");
		Set(lobby, "GachaAnimationNormal", "Normal");
		Set(lobby, "GachaAnimationPremium", "Premium");
		Set(lobby, "GachaAnimRewardBox1", "RewardBox1");
		Set(lobby, "GachaAnimRewardBox2", "RewardBox2");
		Set(lobby, "GachaAnimRewardBox3", "RewardBox3");
		Set(lobby, "GachaAnimRewardBox4", "RewardBox4");
		Set(lobby, "GachaAnimRewardBox5", "RewardBox5");
		Set(lobby, "GachaAnimGoldPocket", "GoldPocket");
		Set(lobby, "Combine_Object", "Effect_Combine");
		Set(lobby, "_skillLevelupEffectName", "Effect_LevelUp");
		Set(lobby, "ItemSlotIconNameWeapon", "Icon_SlotWeapon");
		Set(lobby, "ItemSlotIconNameArmor", "Icon_SlotArmor");
		Set(lobby, "ItemSlotIconNameNecklace", "Icon_SlotNecklace");
		Set(lobby, "ItemSlotIconNameRing", "Icon_SlotRing");
		Set(lobby, "itemRarityBG", Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6 }, r => new B1ItemGradeExpression { Key = r, Value = "Icon_ItemRarityBG" + r }));
		Set(lobby, "AlreadyEquipIconName", "Icon_AlreadyEquip");
		Set(lobby, "NewItemIconName", "Icon_New");
	}

	static void BuildGameScene()
	{
		Camera();
		// The battle field is x 0..8, y 0..14: the camera looks at its middle.
		UnityEngine.Camera camera = UnityEngine.Camera.main;
		camera.transform.position = new Vector3(4f, 7f, -10f);
		camera.orthographicSize = 7f;
		// The stage's start (B1GameManager.Awake) finds the others by name, so it comes first.
		var stage = new GameObject("Stage", typeof(B1GameManager), typeof(B1LevelManager));
		Set(stage.GetComponent<B1LevelManager>(), "tutorialStageLevelFrefabName", "Level_Adv_0_5");
		var controller = new GameObject("GameController", typeof(B1GameController), typeof(B1GlobalValue), typeof(B1CameraShakeController), typeof(B1GameScore));
		// The items and effects the stage pools (prefabs of these names).
		var value = controller.GetComponent<B1GlobalValue>();
		Set(value, "Items", new[] { "Item_Gold", "Item_NormalBox", "Item_TimePlus", "Item_InfinityPoint" });
		value.DropItem_Gold = "Item_Gold";
		value.DropItem_NormalBox = "Item_NormalBox";
		value.DropItem_TimePlus = "Item_TimePlus";
		value.DropItem_InfinityPoint = "Item_InfinityPoint";
		value.Eff_CharLevelup = "Eff_CharLevelup";
		value.Eff_Invincible = "Eff_Invincible";
		value.Eff_Resurrection = "Eff_Resurrection";
		value.BossAlert = "Eff_BossAlert";
		Set(value, "NpcDeath", "Eff_NpcDeath");
		Set(value, "NpcDespawnTime", 0.3f);
		// The team's anchor: the heroes deploy around it below the field and walk in
		// (B1GameController.StartDest).
		var player = new GameObject("Player", typeof(B1PlayerMoveController), typeof(B1PlayerController), typeof(B1GameUISlotController));
		player.transform.position = new Vector3(4f, -3f, 0f);
		var move = player.GetComponent<B1PlayerMoveController>();
		Set(move, "PCDeployCache", new[] { "PlayerGroup1", "PlayerGroup2", "PlayerGroup3" });
		Set(move, "FingerDragMovePrefab", Resources.Load("Prefabs/FingerDragMove") as GameObject);
		// The battle screen: the move controller's switch panels sit on one screen panel.
		var ui = new GameObject("UIRoot_Game", typeof(dfGUIManager));
		var screen = Child(ui, "GameScreenPanel", typeof(dfPanel)).GetComponent<dfPanel>();
		screen.Size = new Vector2(640f, 1136f);
		Set(move, "switchPanelJoystick", Child(screen.gameObject, "Joystick", typeof(dfPanel), typeof(dfTouchJoystick)).GetComponent<dfControl>());
		foreach (string panel in new[] { "switchPanelSkill", "switchPanelAutoBattle", "switchPanelAutoReplay", "switchPanelDrag" })
			Set(move, panel, Child(screen.gameObject, panel, typeof(dfPanel)).GetComponent<dfControl>());
		// Floating labels the stage pools (each a template with its tween) and the boss HP bar.
		var hud = Child(screen.gameObject, "Hud", typeof(dfPanel));
		foreach (string label in new[] { "DamageLabel", "CriticalDamageLabel", "PlayerDamageLabel", "_dodgeLabel", "_hpRecoveryLabel", "_timePlusLabel", "_hpPercentLabel", "_skillCoolTimeLabel" })
		{
			dfLabel template = Ui<dfLabel>(hud.transform, label);
			Set(Tween(template), "_deactiveOnCompleted", true);
			Set(value, label, template);
		}
		value.BossHPBar = Ui<dfPanel>(hud.transform, "BossHPBar", false);
		value.BossHPBarProgressValue = value.BossHPBar.gameObject.AddComponent<B1UIEventFloatValue>();
		var score = controller.GetComponent<B1GameScore>();
		foreach (string label in new[] { "labelGold", "dropRewardItemLabel", "GameScoreLabel" })
			Set(score, label, Ui<dfLabel>(hud.transform, label));
		dfLabel combo = Ui<dfLabel>(hud.transform, "labelCombo", false);
		Set(combo.gameObject.AddComponent<B1DamageFloatingController>(), "_targetLabel", combo);
		Set(score, "labelCombo", combo);

		// The skill slots, the auto-battle and auto-replay buttons on their switch panels.
		var slotsUi = player.GetComponent<B1GameUISlotController>();
		foreach (string slot in new[] { "SkillSlot", "SkillSlot2", "SkillSlot3" })
		{
			// Each slot's children by the tags SetupSkillSlot looks for: the skill's icon, the cool
			// time overlay and the SP label.
			var button = Ui<dfButton>(move.switchPanelSkill.transform, slot);
			Ui<dfSprite>(button.transform, "Icon").tag = "sprite1";
			var coolTime = Ui<dfSprite>(button.transform, "CoolTime", false);
			coolTime.tag = "sprite4";
			coolTime.SpriteName = "SkillCoolTime";
			Ui<dfLabel>(button.transform, "NeedSP").tag = "label1";
			Set(slotsUi, slot, button);
		}
		move._autoBattleBtn = Ui<dfButton>(move.switchPanelAutoBattle.transform, "AutoBattleButton");
		move._autoBattleBtnFocus = Ui<dfSprite>(move._autoBattleBtn.transform, "Focus", false);
		move._autoBattleBtnLabel = Ui<dfLabel>(move._autoBattleBtn.transform, "Label");
		move._autoReplayBtn = Ui<dfButton>(move.switchPanelAutoReplay.transform, "AutoReplayButton");
		move._autoReplayActivating = Ui<dfSprite>(move._autoReplayBtn.transform, "Activating", false);

		var game = controller.GetComponent<B1GameController>();
		Set(game, "GameScreenPanel", screen);
		game.Blind = Ui<dfPanel>(screen.transform, "Blind", false);
		Set(game, "InGameUIBlock", Ui<dfPanel>(screen.transform, "InGameUIBlock", false));
		game.Loading = Child(screen.gameObject, "Loading");
		game.Loading.SetActive(false);
		Set(game, "popupPauseIdentity", Popup<B1UIPopupPauseIdentity>(screen.transform, "Popup_Pause"));
		Set(player.GetComponent<B1PlayerController>(), "_popupContinuPlayIdentity", Popup<B1UIPopupContinuePlayIdentity>(screen.transform, "Popup_ContinuePlay"));
		GameObject notice = Panel(screen.transform, "Popup_Notice");
		notice.GetComponent<dfControl>().IsVisible = false;
		Set(game, "PopupNoticeIdentity", notice.GetComponent<B1UIPopupNoticeIdentity>());
		Set(game, "EndGameRemainTime", 2f);

		// The start and result banners: a control with its tween and a label.
		foreach (string banner in new[] { "GameStartEffect", "GameResultSuccessEffect", "GameResultFailEffect" })
		{
			dfControl control = Ui<dfPanel>(screen.transform, banner);
			Tween(control);
			Ui<dfLabel>(control.transform, "Title");
			control.gameObject.SetActive(false);
			Set(game, banner, control.gameObject);
		}

		// The prologue's overlay (B1TutorialHelper): popup, intro screen, prompts, touch screen.
		var tutorial = Child(screen.gameObject, "Tutorial", typeof(B1UIGameSceneTutorialIdentity)).GetComponent<B1UIGameSceneTutorialIdentity>();
		tutorial.PopupTutorial = Ui<dfPanel>(tutorial.transform, "PopupTutorial", false);
		tutorial.IntroScreen = Child(tutorial.gameObject, "IntroScreen", typeof(B1IntroScreen)).GetComponent<B1IntroScreen>();
		tutorial.IntroScreen.introBackground = Ui<dfPanel>(tutorial.IntroScreen.transform, "introBackground", false);
		tutorial.stageFade = Ui<dfSprite>(tutorial.transform, "stageFade");
		tutorial.TutorialPanel_Top = Ui<dfPanel>(tutorial.PopupTutorial.transform, "TutorialPanel_Top", false);
		tutorial.TutorialPanel_Top_Desc = Ui<dfLabel>(tutorial.TutorialPanel_Top.transform, "Desc", false);
		tutorial.MiddleDesc = Ui<dfLabel>(tutorial.PopupTutorial.transform, "MiddleDesc", false);
		tutorial.TouchScreenControl = Ui<dfPanel>(tutorial.PopupTutorial.transform, "TouchScreen", false);
		Tween(tutorial.TouchScreenControl);
		tutorial.BottomTouchScreenLabel = Ui<dfLabel>(tutorial.PopupTutorial.transform, "BottomTouchScreenLabel", false);
		Tween(tutorial.BottomTouchScreenLabel);
		tutorial.Arrow_Skill = Ui<dfSprite>(tutorial.PopupTutorial.transform, "Arrow_Skill", false);
		Tween(tutorial.Arrow_Skill);
		game.tutorialIdentity = tutorial;

		// The other controls of the battle screen.
		foreach (MonoBehaviour view in new MonoBehaviour[] { game, score, player.GetComponent<B1PlayerController>(), move, slotsUi })
			Controls(view, hud.transform);

		// The scrolling floor (the level goes under it) and the field objects enter (B1GameFloor
		// takes the enter box from EnterBox's collider).
		new GameObject("Floor", typeof(B1GameFloor));
		var enterBox = new GameObject("EnterBox", typeof(BoxCollider));
		enterBox.GetComponent<BoxCollider>().center = new Vector3(4f, 7f, 0f);
		enterBox.GetComponent<BoxCollider>().size = new Vector3(8f, 14f, 1f);
		new GameObject("ActiveObject_Fade");
		new GameObject("WorldSpatial");
		new GameObject("ButtonEventReceiver", typeof(B1ButtonEventReceiver));

		// The result screen: the controls on its panel, the hero rows under each hero's object,
		// the reward slots (slot 0 holds the reward box the others copy) and the ads panel with its
		// button, icon and labels.
		var result = new GameObject("GameResult", typeof(B1GameResultController)).GetComponent<B1GameResultController>();
		dfPanel resultPanel = Ui<dfPanel>(result.transform, "PopupPanel");
		Set(result, "PopupPanel", resultPanel);
		var slots = new dfControl[5];
		for (int i = 0; i < slots.Length; i++)
			slots[i] = Ui<dfPanel>(resultPanel.transform, "RewardSlot" + i);
		var rewardBox = Ui<dfPanel>(slots[0].transform, "RewardBox").gameObject.AddComponent<B1UIRewardBoxIdentity>();
		Controls(rewardBox, rewardBox.transform);
		Set(result, "RewardInvenList", slots);
		dfPanel ads = Ui<dfPanel>(resultPanel.transform, "AdsPanel");
		ads.gameObject.AddComponent<dfTweenVector3>();
		Set(result, "AdsPanel", ads);
		Controls(result, ads.transform, "Ads_");
		foreach (string hero in new[] { "Leader", "Secondary", "Third" })
		{
			var row = Child(resultPanel.gameObject, hero + "Obj");
			Set(result, hero + "Obj", row);
			Set(result, "Exp_" + hero + "_Progress", Ui<dfProgressBar>(row.transform, "Exp_" + hero + "_Progress"));
			foreach (string part in new[] { "Img", "Progress_Exp", "Level", "GainExp" })
				Set(result, "Exp_" + hero + "_" + part, part == "Img" ? (dfControl)Ui<dfSprite>(row.transform, "Exp_" + hero + "_" + part) : Ui<dfLabel>(row.transform, "Exp_" + hero + "_" + part));
		}
		Set(result, "PlayerLevelExpProgress", Ui<dfProgressBar>(resultPanel.transform, "PlayerLevelExpProgress"));
		Set(result, "PlayerLevelExpProgressLabel", Ui<dfLabel>(resultPanel.transform, "PlayerLevelExpProgressLabel"));
		Set(result, "BattleResult", Ui<dfLabel>(resultPanel.transform, "BattleResult"));
		Controls(result, resultPanel.transform);
		// The damage analysis over the result: a row of bars and labels for each team place (B1Formula.PositionType).
		var analysis = Popup<B1UIPopupCharAnalysisIdentity>(resultPanel.transform, "Popup_CharAnalysis");
		analysis.DamageAnals = Array.ConvertAll(new[] { "Front", "Center", "Back" }, place =>
		{
			var row = new B1UIPopupCharAnalysisIdentity.DamageAnal();
			Controls(row, Ui<dfPanel>(analysis.PopupPanel.transform, "DamageAnal" + place).transform);
			return row;
		});
		Set(result, "popupCharAnalIdentity", analysis);
		Set(controller.GetComponent<B1GameController>(), "gameResultController", result);
	}

	/// <summary>A control of type T on a new child of the parent.</summary>
	static T Ui<T>(Transform parent, string name, bool visible = true) where T : dfControl
	{
		var control = new GameObject(name, typeof(T)).GetComponent<T>();
		control.transform.parent = parent;
		control.IsVisible = visible;
		return control;
	}

	/// <summary>
	/// A popup: a hidden panel carrying its view component (T), whose PopupPanel is that panel and
	/// whose other controls are children of it.
	/// </summary>
	static T Popup<T>(Transform parent, string name) where T : MonoBehaviour
	{
		dfPanel panel = Ui<dfPanel>(parent, name, false);
		T view = panel.gameObject.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!typeof(dfControl).IsAssignableFrom(field.FieldType) || field.GetValue(view) != null) continue;
			if (field.Name == "PopupPanel")
			{
				field.SetValue(view, panel);
				continue;
			}
			var control = new GameObject(field.Name, field.FieldType);
			control.transform.parent = panel.transform;
			field.SetValue(view, control.GetComponent(field.FieldType));
		}
		return view;
	}

	/// <summary>
	/// Each serialized control field of the view that is still empty gets a control of the field's
	/// type on a new child of the parent, named after the field (only the fields whose names start
	/// with the prefix, where one is given).
	/// </summary>
	static void Controls(object view, Transform parent, string prefix = "")
	{
		for (Type t = view.GetType(); t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!typeof(dfControl).IsAssignableFrom(field.FieldType) || field.GetValue(view) != null || !field.Name.StartsWith(prefix)) continue;
				if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
				var control = new GameObject(field.Name, field.FieldType);
				control.transform.parent = parent;
				field.SetValue(view, control.GetComponent(field.FieldType));
			}
	}

	/// <summary>The tween that plays a control (no keys: it completes on its first frame).</summary>
	static B1SimpleTweenComponent Tween(dfControl target)
	{
		var tween = target.gameObject.AddComponent<B1SimpleTweenComponent>();
		Set(tween, "_targetControl", target);
		return tween;
	}

	/// <summary>A child object of the parent carrying the given components.</summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var child = new GameObject(name, components);
		child.transform.parent = parent.transform;
		return child;
	}

	static void Camera()
	{
		new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
	}

	/// <summary>A UI root with its dfGUIManager and one game screen panel holding the named panels.</summary>
	static Transform UIRoot(string name, string[] panels)
	{
		var root = new GameObject(name, typeof(dfGUIManager));
		GameObject screen = Child(root, "GameScreenPanel", typeof(dfPanel));
		foreach (string panelName in panels)
			Panel(screen.transform, panelName);
		return root.transform;
	}

	/// <summary>A copy of Prefabs/name (a plain dfPanel where there is no prefab) under the parent.</summary>
	static GameObject Panel(Transform parent, string name)
	{
		GameObject prefab = Resources.Load("Prefabs/" + name) as GameObject;
		GameObject panel = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject(name, typeof(dfPanel));
		panel.name = name;
		panel.transform.parent = parent;
		return panel;
	}

	static dfLabel Label(GameObject parent, string name, string text)
	{
		var label = Child(parent, name, typeof(dfLabel)).GetComponent<dfLabel>();
		label.Text = text;
		return label;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
