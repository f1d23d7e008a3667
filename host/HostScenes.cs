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
	// Lobby panels under each UI root, in B1Enums.EUIRootSortingOrder order.
	static readonly string[] PopupTopPanels = { "Popup_Notice", "PopupTopEventBlock", "TutorialTouchBlockScreen" };
	static readonly string[] PopupPanels = { "Popup_CharInfo", "Popup_AdventureModeStageSelect", "Popup_AdventureModeGameReady",
		"Popup_ConquestMode", "Popup_ConquestModeGameReady", "Popup_DailyMode", "Popup_InfinityMode", "Popup_RewardBoxResult",
		"Popup_AutoClearResult", "Popup_ItemList", "Popup_Help", "Popup_AdsSelect", "PopupEventBlock" };
	static readonly string[] LobbyPartPanels = { "Home", "Hero", "Shop", "Gacha", "Friend", "Quest", "EventBlock" };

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
		new GameObject("Login", typeof(B1Login));
	}

	static void BuildLobbyScene()
	{
		Camera();
		var manager = new GameObject("LobbyManager", typeof(B1LobbyManager), typeof(B1ButtonEventReceiver)) { tag = "LobbyManager" };
		Transform[] roots = { UIRoot("UIRoot_PopupTop", PopupTopPanels), UIRoot("UIRoot_Popup", PopupPanels), UIRoot("UIRoot_LobbyPart", LobbyPartPanels) };
		var lobby = manager.GetComponent<B1LobbyManager>();
		Set(lobby, "_UIRootObjects", roots);
		Set(lobby, "PopupNoticeIdentity", GameObject.Find("Popup_Notice").GetComponent<B1UIPopupNoticeIdentity>());
	}

	static void BuildGameScene()
	{
		Camera();
		// The stage's start (B1GameManager.Awake) finds the others by name, so it comes first.
		new GameObject("Stage", typeof(B1GameManager), typeof(B1LevelManager));
		var controller = new GameObject("GameController", typeof(B1GameController), typeof(B1GlobalValue), typeof(B1CameraShakeController), typeof(B1GameScore));
		var player = new GameObject("Player", typeof(B1PlayerMoveController), typeof(B1PlayerController), typeof(B1GameUISlotController));
		new GameObject("Floor", typeof(B1GameFloor));
		new GameObject("EnterBox");
		new GameObject("ActiveObject_Fade");
		new GameObject("WorldSpatial");
		var result = new GameObject("GameResult", typeof(B1GameResultController));
		new GameObject("ButtonEventReceiver", typeof(B1ButtonEventReceiver));
		Set(controller.GetComponent<B1GameController>(), "gameResultController", result.GetComponent<B1GameResultController>());
		Set(player.GetComponent<B1PlayerMoveController>(), "PCDeployCache", new[] { "PlayerGroup1", "PlayerGroup2", "PlayerGroup3" });
	}

	static void Camera()
	{
		new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
	}

	/// <summary>A UI root with its dfGUIManager and one container holding the named panels.</summary>
	static Transform UIRoot(string name, string[] panels)
	{
		var root = new GameObject(name, typeof(dfGUIManager));
		var container = new GameObject("Panels");
		container.transform.parent = root.transform;
		foreach (string panelName in panels)
		{
			GameObject prefab = Resources.Load("Prefabs/" + panelName) as GameObject;
			GameObject panel = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject(panelName, typeof(dfPanel));
			panel.name = panelName;
			panel.transform.parent = container.transform;
		}
		return root.transform;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
