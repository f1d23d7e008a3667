/*
 * Runs the startup login screen. Awake starts Init, which shows the blind and networking
 * animation, sets up the game client and ads, and then reaches SetupLogin (on iPhone after
 * starting a Game Center login). SetupLogin branches on whether a local save file exists: with one
 * it requests the UTC time and moves on to the lobby or tutorial scene, without one it shows the
 * Start and Load buttons. Cloud load, Facebook and Google sign-in run through asynchronous
 * callbacks that hide the blind and animation again when they finish. PermisionProcess requests
 * storage permissions one at a time, sharing the pending permission in _curRequestedPermission
 * with the dialog callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using LitJson;

/// <summary>
/// Blind and NetworkingAnimation are switched on around each asynchronous step and off in its
/// callback; Update reads both, so a step that leaves either one on also disables the Escape exit
/// popup.
/// </summary>
public class B1Login : MonoBehaviour
{
	[SerializeField] private dfControl PopupLogin;
	[SerializeField] private dfControl PopupLoginButtons;
	[SerializeField] private dfControl Blind;
	private dfSprite Title;

	[SerializeField] private GameObject NetworkingAnimation;
	[SerializeField] private dfControl StartBtn;
	[SerializeField] private dfLabel StartBtnLabel;
	[SerializeField] private dfControl LoadBtn;
	[SerializeField] private dfLabel LoadBtnLabel;
	[SerializeField] private dfPanel Popup;
	[SerializeField] private dfLabel VersionLabel;
	[SerializeField] private dfPanel LinkGooglePlayPanel;
	[SerializeField] private B1Enums.RESOURCEPATH[] ForceUpdateOnlyEditor;
	[SerializeField] private dfPanel PopupNoticePanel;
	[SerializeField] private B1UIPopupNoticeIdentity PopupNoticeIdentity;
	[SerializeField] private string LanguageOnlyEditor = "kr";
	[SerializeField] private B1LoadingScreen loadingScreen;
	[SerializeField] private B1IntroScreen introScreen;
	[SerializeField] private GameObject LogoObj;

	/// <summary>
	/// Set true by GuestLogin and false on each successful Facebook path; Login reads it to decide
	/// whether to send the guest request.
	/// </summary>
	private bool isGuestLogin;
	private int VersionCode;

	private bool READ_EXTERNAL_STORAGE_Permitted;
	private bool WRITE_EXTERNAL_STORAGE_Permitted;

	/// <summary>
	/// Holds the permissions still to be granted and is consumed from the end, so
	/// WRITE_EXTERNAL_STORAGE, added last, is checked before READ_EXTERNAL_STORAGE.
	/// </summary>
	private List<AN_Permission> _permissionStack = new List<AN_Permission>(2);
	/// <summary>
	/// UNDEFINED means no request is pending. PermisionProcess sets it when it shows an
	/// explanation. HandleActionPermissionsRequestCompleted clears it on grant, and
	/// OpenSettingsPageForPermission clears it when the settings page is opened.
	/// </summary>
	private AN_Permission _curRequestedPermission = AN_Permission.UNDEFINED;

	/// <summary>
	/// Computes HMAC-SHA256 over the ASCII bytes of message, keyed with the ASCII bytes of secret,
	/// and Base64-encodes the 32-byte digest. That always gives 44 characters: 11 groups of 4, with
	/// one '=' of padding. A null secret is replaced before GetBytes so encoding does not receive
	/// null. Under ASCIIEncoding any non-ASCII character becomes '?', so such strings hash like
	/// their '?' forms.
	/// </summary>
	private string CreateToken(string message, string secret)
	{
		secret = secret ?? "";
		var encoding = new System.Text.ASCIIEncoding();
		var keyByte = encoding.GetBytes(secret);
		var messageBytes = encoding.GetBytes(message);
		using (var hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
		{
			var hashmessage = hmacsha256.ComputeHash(messageBytes);
			return Convert.ToBase64String(hashmessage);
		}
	}

	public void onAppLovinEventReceived(string ev)
	{
		B1DebugHelper.Log("onAppLovinEventReceived " + ev);
	}

	/// <summary>
	/// StartCoroutine runs Init as far as its first yield, which turns on the animation and blind.
	/// PopupLogin is then hidden, and Init makes it visible again after the half-second wait.
	/// </summary>
	void Awake()
	{
		B1DebugHelper.Initialize();

		StartCoroutine(Init());
		B1GlobalHelper.SetVisible(PopupLogin, false);
	}

	/// <summary>
	/// Below API 23 it goes straight to Init. Otherwise it loops until both permissions are
	/// granted, one pass per frame. Trace with nothing granted: the last entry, WRITE, is not
	/// pending, so WRITE is marked pending and the explanation is shown. Later passes wait a frame
	/// each until the callbacks clear the pending value. After the grant, WRITE is removed and READ
	/// goes through the same steps. Init starts only after the stack is empty.
	/// </summary>
	public IEnumerator PermisionProcess()
	{
		yield return B1GlobalStaticValue.frameWait;

		var container = B1DataContainer.Instance;

		int andoridApiLevel = AndroidNativeUtility.SDKLevel;
		if (andoridApiLevel < 23)
		{
			StartCoroutine("Init");
			yield break;
		}

		_permissionStack.Clear();
		_permissionStack.Add(AN_Permission.READ_EXTERNAL_STORAGE);
		_permissionStack.Add(AN_Permission.WRITE_EXTERNAL_STORAGE);

		while (_permissionStack.Count > 0)
		{
			if (_curRequestedPermission != AN_Permission.UNDEFINED)
			{
				yield return B1GlobalStaticValue.frameWait;
			}

			// Always takes the last entry; granted entries are removed, so a permission granted
			// earlier costs no dialog.
			var destIndex = _permissionStack.Count - 1;
			var curPermission = _permissionStack[destIndex];

			bool curPermissionGrated = PermissionsManager.IsPermissionGranted(curPermission);
			if (curPermissionGrated)
			{
				_permissionStack.RemoveAt(destIndex);
				B1DebugHelper.Log("PermissionGranted : " + curPermission.ToString());
			}
			else
			{
				// The request for this permission is still out, so it waits for
				// HandleActionPermissionsRequestCompleted to change the pending value.
				if (_curRequestedPermission == curPermission)
				{
					yield return B1GlobalStaticValue.frameWait;
				}
				else
				{
					// Both branches differ only in which permission they mark pending. The
					// continue returns to the top of the loop, where the pending check yields a
					// frame.
					if (curPermission == AN_Permission.WRITE_EXTERNAL_STORAGE)
					{
						_curRequestedPermission = AN_Permission.WRITE_EXTERNAL_STORAGE;
						var title = B1DataNodeHelper.GetSystemMessage(713);
						var descMessage = B1DataNodeHelper.GetSystemMessage(1403);
						var popupMessage = AndroidMessage.Create(title, descMessage, AndroidDialogTheme.Holo);
						popupMessage.ActionComplete += PermissionDescCallback;
						continue;
					}
					else if (curPermission == AN_Permission.READ_EXTERNAL_STORAGE)
					{
						_curRequestedPermission = AN_Permission.READ_EXTERNAL_STORAGE;
						var title = B1DataNodeHelper.GetSystemMessage(713);
						var descMessage = B1DataNodeHelper.GetSystemMessage(1403);
						var popupMessage = AndroidMessage.Create(title, descMessage, AndroidDialogTheme.Holo);
						popupMessage.ActionComplete += PermissionDescCallback;
						continue;
					}
				}
			}
		}

		StartCoroutine("Init");
	}

	/// <summary>
	/// Runs when the explanation message is dismissed, whatever the result. It subscribes before
	/// requesting so the completion event is not missed. The handler unsubscribes itself, so each
	/// request has exactly one handler attached.
	/// </summary>
	public void PermissionDescCallback(AndroidDialogResult result)
	{
		Debug.Log("PermissionDescCallback RequestPermissions");
		PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
		Singleton<PermissionsManager>.Instance.RequestPermissions(new AN_Permission[] { _curRequestedPermission });
	}

	/// <summary>
	/// Only the entry for the pending permission is examined. Granted clears the pending value so
	/// PermisionProcess can remove it. A denial that still allows a rationale shows the explanation
	/// again, which leads back to PermissionDescCallback and a new request. Any other denial offers
	/// the settings page. In both denial branches the pending value stays set, so the coroutine
	/// keeps waiting.
	/// </summary>
	private void HandleActionPermissionsRequestCompleted(AN_GrantPermissionsResult res)
	{
		PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;
		Debug.Log("HandleActionPermissionsRequestCompleted");
		foreach (var entry in res.RequestedPermissionsState)
		{
			if (_curRequestedPermission == entry.Key)
			{
				if (entry.Value == AN_PermissionState.PERMISSION_GRANTED)
				{
					_curRequestedPermission = AN_Permission.UNDEFINED;
					Debug.Log("_curRequestedPermission = AN_Permission.UNDEFINED;");
				}
				else if (PermissionsManager.ShouldShowRequestPermission(_curRequestedPermission))
				{
					Debug.Log("ShouldShowRequestPermission : TRUE");

					var title = B1DataNodeHelper.GetSystemMessage(713);
					var descMessage = B1DataNodeHelper.GetSystemMessage(1403);
					var popupMessage = AndroidMessage.Create(title, descMessage, AndroidDialogTheme.Holo);
					popupMessage.ActionComplete += PermissionDescCallback;
				}
				else
				{
					Debug.Log("ShouldShowRequestPermission : FALSE");

					var title = B1DataNodeHelper.GetSystemMessage(713);
					var descMessage = B1DataNodeHelper.GetSystemMessage(1404);
					var okMessage = B1DataNodeHelper.GetSystemMessage(1106);
					var cancelMessage = B1DataNodeHelper.GetSystemMessage(1116);

					var popupMessage = AndroidDialog.Create(title, descMessage, okMessage, cancelMessage, AndroidDialogTheme.Holo);
					popupMessage.ActionComplete += OpenSettingsPageForPermission;
				}
				break;
			}
		}
	}

	/// <summary>
	/// YES opens the app's details page and clears the pending value, so PermisionProcess checks
	/// again on its next pass and asks again if the permission is still missing. Any other result
	/// shows a message whose dismissal quits the application.
	/// </summary>
	public void OpenSettingsPageForPermission(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.YES)
		{
			AndroidNativeUtility.OpenSettingsPage("android.settings.APPLICATION_DETAILS_SETTINGS");
			_curRequestedPermission = AN_Permission.UNDEFINED;
		}
		else
		{
			var title = B1DataNodeHelper.GetSystemMessage(713);
			var descMessage = B1DataNodeHelper.GetSystemMessage(1405);
			var popupMessage = AndroidMessage.Create(title, descMessage, AndroidDialogTheme.Holo);
			popupMessage.ActionComplete += ApplicationQuitPermissionRejected;
		}
	}

	public void ApplicationQuitPermissionRejected(AndroidDialogResult result)
	{
		Application.Quit();
	}

	/// <summary>
	/// Keeps the screen awake and asks for 60 frames per second. The version label is filled from
	/// the game client before the client's Init runs. Android and every other non-iPhone platform
	/// call SetupLogin directly. On iPhone it goes through TryGameCenterLogin, which also ends in
	/// SetupLogin.
	/// </summary>
	public IEnumerator Init()
	{
		NetworkingAnimation.SetActive(true);
		Blind.IsVisible = true;

		yield return B1GlobalStaticValue.WaitHalfSecond;

		PopupLogin.IsVisible = true;
		PopupLoginButtons.IsVisible = false;

		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;

		B1GlobalHelper.SetText(VersionLabel, MonoSingleton<B1GameClient>.Instance.GetVersionString(), true);

		MonoSingleton<B1GameClient>.Instance.Init();
		// The ads manager receives the screen height that VersionLabel's UI manager reports.
		MonoSingleton<B1AdsManager>.Instance.Initialize(VersionLabel.GUIManager.GetScreenSize().y);

		var container = B1DataContainer.Instance;

		if (Application.platform == RuntimePlatform.Android)
		{
			SetupLogin();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TryGameCenterLogin();
		}
		else
		{
			SetupLogin();
		}
	}

	/// <summary>
	/// SetupLogin runs right after the login call, without waiting for the Game Center result.
	/// </summary>
	public void TryGameCenterLogin()
	{
		MonoSingleton<B1GameCenterManager>.Instance.Login();
		SetupLogin();
	}

	/// <summary>
	/// SetupLogin runs in the callback whatever the login result is.
	/// </summary>
	public void TryGoogleLogin()
	{
		NetworkingAnimation.SetActive(true);
		Blind.IsVisible = true;
		MonoSingleton<B1GooglePlayGameManager>.Instance.Login((result) =>
		{
			NetworkingAnimation.SetActive(false);
			Blind.IsVisible = false;

			SetupLogin();
		});
	}

	/// <summary>
	/// The blind and animation are hidden before the result is checked. Success goes to
	/// GotoLobbyScene; any other code, network error included, opens the lobby manager's notice for
	/// that code and stays on this screen.
	/// </summary>
	public void RequestTime()
	{
		B1GlobalHelper.SetVisible(Blind, true);
		NetworkingAnimation.SetActive(true);

		MonoSingleton<B1GameClient>.Instance.GlobalTime.RequestUTCNow((result, timeNowUtc) =>
		{
			B1GlobalHelper.SetVisible(Blind, false);
			NetworkingAnimation.SetActive(false);

			if (result == B1GameResultCode.Success)
			{
				GotoLobbyScene();
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
		});
	}

	public void OnClickLinkGooglePlay()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.ri.asinappbilling");
	}

	/// <summary>
	/// GuestLogin runs only from the OK callback; no cancel callback is passed.
	/// </summary>
	public void OnClickGuestLogin()
	{
		OpenPopupNoticeOkAndCancel(
			B1DataNodeHelper.GetSystemMessage(739),
			B1DataNodeHelper.GetSystemMessage(740),
			B1DataNodeHelper.GetSystemMessage(103),
			() =>
			{
				GuestLogin();
			}
		);
	}

	/// <summary>
	/// If the SDK is not initialized yet, it hides the buttons, shows the blind and waits for the
	/// init-complete event. FacebookLogin unsubscribes itself, so it runs once for that init.
	/// </summary>
	public void OnClickFacebookLogin()
	{
		if (!Singleton<SPFacebook>.Instance.IsInited)
		{
			B1GlobalHelper.SetVisible(Blind, true);
			NetworkingAnimation.SetActive(true);
			PopupLoginButtons.IsVisible = false;

			SPFacebook.OnInitCompleteAction += FacebookLogin;
			Singleton<SPFacebook>.Instance.Init();
		}
		else
		{
			FacebookLogin();
		}
	}

	/// <summary>
	/// Leaves the blind on but stops the animation. An existing session goes straight to
	/// RequestFacebookLogin; otherwise the result arrives in OnFacebookLoginCompleted.
	/// </summary>
	private void FacebookLogin()
	{
		SPFacebook.OnInitCompleteAction -= FacebookLogin;
		B1GlobalHelper.SetVisible(Blind, true);
		NetworkingAnimation.SetActive(false);

		if (Singleton<SPFacebook>.Instance.IsLoggedIn)
		{
			isGuestLogin = false;
			PopupLoginButtons.IsVisible = false;
			RequestFacebookLogin();
		}
		else
		{
			SPFacebook.OnAuthCompleteAction += OnFacebookLoginCompleted;
			// The permissions go in as three array entries.
			Singleton<SPFacebook>.Instance.Login(new string[] { "email", "public_profile", "user_friends" });
		}
	}

	/// <summary>
	/// Unsubscribes first so repeated attempts do not stack handlers. Failure hides the blind,
	/// shows a notice and brings the buttons back; success takes the same path as an already
	/// logged-in user.
	/// </summary>
	public void OnFacebookLoginCompleted(FB_Result result)
	{
		SPFacebook.OnAuthCompleteAction -= OnFacebookLoginCompleted;

		if (!Singleton<SPFacebook>.Instance.IsLoggedIn)
		{
			B1GlobalHelper.SetVisible(Blind, false);
			B1DebugHelper.Log(result.Error);

			var title = B1DataNodeHelper.GetSystemMessage(3957);
			var desc = B1DataNodeHelper.GetSystemMessage(3964);
			var ok = B1DataNodeHelper.GetSystemMessage(103);
			OpenPopupNoticeOkOnly(title, desc, ok);

			PopupLoginButtons.IsVisible = true;
			return;
		}

		isGuestLogin = false;
		PopupLoginButtons.IsVisible = false;
		RequestFacebookLogin();
	}

	public void RequestFacebookLogin()
	{
	}

	private void GotoLobbyScene()
	{
		loadingScreen.LoadingStart();
		StartCoroutine(GoLobbySceneInternal());
	}

	/// <summary>
	/// Loads the saved client state, then brings time-based state up to date using one UTC tick
	/// value. The tutorial scene opens only when none of the three tutorial checks is true;
	/// otherwise the lobby opens.
	/// </summary>
	public IEnumerator GoLobbySceneInternal()
    {
		yield return B1GlobalStaticValue.frameWait;
		
		MonoSingleton<B1AnalyticsManager>.Instance.Initialize();

		#region B1GameClient

		// Load
		MonoSingleton<B1GameClient>.Instance.Load();

		// 보유가챠권 사용가능 시간 정보 갱신까지 처리.
		var timeUtcTicks = UnbiasedTime.Instance.UtcNow().Ticks;
		// All four updates use the same ticks, so they agree on the current instant.
		MonoSingleton<B1GameClient>.Instance.Gacha.UpdateTime(timeUtcTicks);
		MonoSingleton<B1GameClient>.Instance.Player.UpdateShield(timeUtcTicks);
		MonoSingleton<B1GameClient>.Instance.AdventureMode.UpdateDailyReset(timeUtcTicks);
		MonoSingleton<B1GameClient>.Instance.Quest.UpdateQuestResetState(timeUtcTicks);

		#endregion

		// Sound
		SetSound();

		var mainTutorialTableId = (uint)B1Enums.TutorialID.MAIN;
		var inGametutorialStepGroupIndex = (int)B1Enums.TutorialStepGroupIndex.INGAME;

		// Example: if all tutorials are marked complete, the first test is already false and the
		// lobby loads regardless of the main tutorial's own flag.
		if (!MonoSingleton<B1GameClient>.Instance.Tutorial.GetAllTutorialCompleted()
		    && !MonoSingleton<B1GameClient>.Instance.Tutorial.GetTutorialCompleted(mainTutorialTableId)
		    && !MonoSingleton<B1GameClient>.Instance.PassTutorial())
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordFunnelTutorial("FirstLoading");

			StartCoroutine(SceneChangeToGameSceneForTutorial());
		}
		else
		{
			StartCoroutine(SceneChangeToLobby());
		}
	}

	public void GuestLogin()
	{
		isGuestLogin = true;
		PopupLoginButtons.IsVisible = false;
		RequestGuestLogin();
	}

    #region Server Query
	public void RequestH5APIServerHealh()
	{
	}
	
	public void CheckHive5APIServerState()
	{
		RequestH5APIServerHealh();
	}

	public void RequestGetVersionInfo()
	{
	}
	
	public void CheckClientUpdate()
	{
	}

	public void OpenClientUpdatePage()
	{
		Application.Quit();
	}

	/// <summary>
	/// Skips any resource check and goes straight to SetupLogin.
	/// </summary>
	public void CheckResourceUpdate()
	{
		SetupLogin();
	}

	private void CallbackPrevLoadResource(B1GameResultCode gameResultCode)
	{
	}

	private void CallbackLoadResource(B1GameResultCode result)
	{
	}

	public void RequestGuestLogin()
	{
	}

	public void RequestUserInfo()
	{
	}

	public void RequestGetCharacters()
	{
	}

	public void RequestGetItems()
	{
	}

	public void RequestAdventureModeInfo()
	{
	}

	public void RequestQuestInfo()
	{
	}

	public void RequestGetGacha()
	{
	}

	public void RequestGetTutorial()
	{
	}
	#endregion
	/// <summary>
	/// Always shows the blind, but sends a request only when isGuestLogin is set.
	/// </summary>
	private void Login()
	{
		B1GlobalHelper.SetVisible(Blind, true);
		if (isGuestLogin)
		{
			RequestGuestLogin();
		}
	}

	/// <summary>
	/// Waits 0.1 s and stops background music before loading LobbyScene by name. The name must
	/// match a scene in the build settings, and LoadScene takes effect on a later frame.
	/// </summary>
	public IEnumerator SceneChangeToLobby()
	{
		yield return new WaitForSeconds(0.1f);

		MonoSingleton<B1SoundManager>.Instance.StopBGM();

		SceneManager.LoadScene("LobbyScene");

		yield return true;
	}

	/// <summary>
	/// Unlike the lobby path, it applies the sound settings again and calls the tutorial game-scene
	/// setup before loading GameScene.
	/// </summary>
	public IEnumerator SceneChangeToGameSceneForTutorial()
	{
		yield return new WaitForSeconds(0.1f);

		SetSound();
		B1TutorialHelper.GameSceneSettingForTutorial();

		MonoSingleton<B1SoundManager>.Instance.StopBGM();

		SceneManager.LoadScene("GameScene");

		yield return true;
	}

	/// <summary>
	/// The download runs on GlobalStaticObject's coroutine runner rather than on this component. A
	/// failed result does nothing.
	/// </summary>
	private void DownloadedVersion(B1GameResultCode result)
	{
		if (result == B1GameResultCode.Success)
		{
			GlobalStaticObject.Instance.StartCoroutine(B1AssetBundleManager.Instance.downloadAssetBundle(AssetBundleURL.Instance.VersionLocalPath, SetVersion));
		}
	}

	private void SetClientVersionInfo()
	{
	}

	/// <summary>
	/// Reads the first line of the versionInfo text asset as "name,code". For example "v,12" gives
	/// ClientVersion "v" and VersionCode 12, and the label shows "v". A line without exactly two
	/// fields leaves both values unchanged; a non-numeric code makes int.Parse throw. The resource
	/// version load and preload run on every Success, even when the asset is missing.
	/// </summary>
	private void SetVersion(B1GameResultCode result)
	{
		if (result == B1GameResultCode.Success)
		{
			UnityEngine.Object assetObj = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_VERSION, "versionInfo", typeof(TextAsset));

			if (assetObj != null)
			{
				// The label is shown as soon as the asset exists, before any parsing succeeds.
				B1GlobalHelper.SetVisible(VersionLabel, true);

				TextAsset textAsset = assetObj as TextAsset;
				if (textAsset != null)
				{
					var text = textAsset.text;
					string[] lines = text.Split('\n');

					if (lines != null && lines.Length > 0)
					{
						string[] words = lines[0].Split(',');
						if (words != null && words.Length == 2)
						{
							MonoSingleton<B1GameClient>.Instance.VersionCode = int.Parse(words[1]);
							MonoSingleton<B1GameClient>.Instance.ClientVersion = words[0];
							B1DebugHelper.Log("VersionCode : " + MonoSingleton<B1GameClient>.Instance.VersionCode + "versionInfo : " + MonoSingleton<B1GameClient>.Instance.ClientVersion);
							B1GlobalHelper.SetText(VersionLabel, MonoSingleton<B1GameClient>.Instance.ClientVersion, true);
						}
					}
				}
			}

			B1AssetBundleHelper.LoadResourceVersion();
			// 리소스 선 로드 코드
			B1AssetBundleHelper.PrevLoadResource(1, CallbackPrevLoadResource);
		}
	}

	/// <summary>
	/// Starts by hiding the animation and showing the blind. A save file sends the player straight
	/// into the time request and on to the lobby. Without one, the blind is hidden again and the
	/// Start and Load buttons appear.
	/// </summary>
	private void SetupLogin()
	{
		NetworkingAnimation.SetActive(false);
		Blind.IsVisible = true;

		if (MonoSingleton<B1GameClient>.Instance.IsExistSaveFile())
		{
			RequestTime();
		}
		else
		{
			B1GlobalHelper.SetVisible(Blind, false);
			B1GlobalHelper.SetVisible(PopupLoginButtons, true);

			StartBtn.IsVisible = true;
			LoadBtn.IsVisible = true;
		}
	}

	/// <summary>
	/// Takes the same path that an existing save file takes in SetupLogin.
	/// </summary>
	public void OnClickStart()
    {
        RequestTime();
	}

	/// <summary>
	/// TryCloudLoad runs only if the player confirms.
	/// </summary>
	public void OnClickLoad()
	{
		var title = B1DataNodeHelper.GetSystemMessage(812);
        var desc = B1DataNodeHelper.GetSystemMessage(3973);
		var ok = B1DataNodeHelper.GetSystemMessage(103);

		OpenPopupNoticeOkAndCancel(title, desc, ok, TryCloudLoad);
	}

	/// <summary>
	/// Android uses the cloud save load and iPhone uses iCloud; other platforms do nothing. In both
	/// branches a login-required result shows a notice whose OK starts the platform login, success
	/// continues through RequestTime, and failure shows a notice with the error details appended.
	/// The blind and animation are switched off after whichever branch ran.
	/// </summary>
	public void TryCloudLoad()
	{
		if (UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			NetworkingAnimation.SetActive(true);
			Blind.IsVisible = true;

			MonoSingleton<B1GameClient>.Instance.RequestCloudLoadGame((gameResultCode, result) =>
			{
				if (gameResultCode == B1GameResultCode.System_CloudSaveAndLoadNeedLogin)
				{
					OpenPopupNotice(gameResultCode, () =>
					{
						TryGPGSLogin();
					});
				}
				else if (gameResultCode == B1GameResultCode.System_CloudLoadSuccess)
				{
					RequestTime();
				}
				else if (gameResultCode == B1GameResultCode.System_CloudLoadFailed)
				{
					var title = B1DataNodeHelper.GetSystemMessage(812);
					var desc = B1DataNodeHelper.GetSystemMessage(3975);
					if (result != null)
					{
						// Example: message "X" with response 3 gives the system text, a newline,
						// then "X(3)".
						desc = B1StringHelper.StrBuilder.Append(desc).Append("\n").Append(result.message).Append("(").Append((int)result.response).Append(")").ToString();
					}
					var ok = B1DataNodeHelper.GetSystemMessage(103);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, ok);
				}
				else
				{
					OpenPopupNotice(gameResultCode);
				}

				NetworkingAnimation.SetActive(false);
				Blind.IsVisible = false;
			});
		}
		else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
		{
			NetworkingAnimation.SetActive(true);
			Blind.IsVisible = true;

			MonoSingleton<B1GameClient>.Instance.RequestCloudLoadGame_iCloud((gameResultCode, result) =>
			{
				if (gameResultCode == B1GameResultCode.System_CloudSaveAndLoadNeedLogin)
				{
					OpenPopupNotice(gameResultCode, () =>
					{
						TryGameCenterLogin();
					});
				}
				else if (gameResultCode == B1GameResultCode.System_CloudLoadSuccess)
				{
					RequestTime();
				}
				else if (gameResultCode == B1GameResultCode.System_CloudLoadFailed)
				{
					var title = B1DataNodeHelper.GetSystemMessage(812);
					var desc = B1DataNodeHelper.GetSystemMessage(3975);
					if (result != null)
					{
						// Example: error message "X" with code 3 gives the system text, a newline,
						// then "X(ErrorCode:3)".
						desc = B1StringHelper.StrBuilder.Append(desc).Append("\n").Append(result.Error.Message).Append("(ErrorCode:").Append(result.Error.Code).Append(")").ToString();
					}
					var ok = B1DataNodeHelper.GetSystemMessage(103);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, ok);
				}
				else
				{
					OpenPopupNotice(gameResultCode);
				}

				NetworkingAnimation.SetActive(false);
				Blind.IsVisible = false;
			});
		}
	}

	/// <summary>
	/// Does nothing when already signed in. The callback only hides the blind and animation; it
	/// does not retry the cloud load.
	/// </summary>
	public void TryGPGSLogin()
	{
		if (!MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn())
		{
			NetworkingAnimation.SetActive(true);
			Blind.IsVisible = true;
			MonoSingleton<B1GooglePlayGameManager>.Instance.Login((success) =>
			{
				NetworkingAnimation.SetActive(false);
				Blind.IsVisible = false;
			});
		}
	}

	/// <summary>
	/// Stored volumes run from 0 to 100 and are scaled by 0.01; for example 80 becomes 0.8. The BGM
	/// setting drives GlobalVolume while BGMVolume is fixed at 1.0. Missing keys default to 100.
	/// </summary>
	private void SetSound()
	{
		B1DebugHelper.Log("SetSound");

		bool bgmOnOff = (PlayerPrefs.GetInt("BGMOnOff", 1) == 1);
		int bgmVolume = PlayerPrefs.GetInt("BGMVolume", 100);
		bool effectOnOff = (PlayerPrefs.GetInt("EffectSoundOnOff", 1) == 1);
		int effectVolume = PlayerPrefs.GetInt("EffectSoundVolume", 100);

		// 적용
		MonoSingleton<B1SoundManager>.Instance.GlobalVolume = bgmVolume * 0.01f;
		MonoSingleton<B1SoundManager>.Instance.BGMVolume = 1.0f;
		MonoSingleton<B1SoundManager>.Instance.GlobalEffectVolume = effectVolume * 0.01f;

		// The preload component is optional on this object and is initialized only when present.
		B1SoundPreload soundPreload = B1ObjectHelper.GetSafeComponent<B1SoundPreload>(this);
		if(soundPreload != null)
		{
			soundPreload.Initialize();
		}

	}
	
	// Popup Notice
	public void OpenPopupNoticeOkAndCancel(string title, string desc, string okBtn, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
	{
		// Without a notice identity the popup request is silently dropped.
		if (PopupNoticeIdentity == null)
			return;

		PopupNoticeIdentity.SetDataOkAndCancel(title, desc, okBtn, okCallback, cancelCallback);
		PopupNoticeIdentity.Open();
	}

	public void OpenPopupNoticeOkOnly(string title, string desc, string okBtn, B1UIPopupNoticeIdentity.CallbackOk callback = null)
	{
		if (PopupNoticeIdentity == null)
			return;

		PopupNoticeIdentity.SetDataOkOnly(title, desc, okBtn, callback);
		PopupNoticeIdentity.Open();
	}

	public void OpenPopupNotice(B1GameResultCode gameResultCode, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        // Unlike the text overloads, this one also requires PopupNoticePanel to be assigned.
        if (PopupNoticePanel == null || PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetData(gameResultCode, okCallback, cancelCallback);
        PopupNoticeIdentity.Open();
    }

    public void OpenPopupNotice(string noticeKey, B1UIPopupNoticeIdentity.CallbackOk okCallback = null, B1UIPopupNoticeIdentity.CallbackCancel cancelCallback = null)
    {
        if (PopupNoticePanel == null || PopupNoticeIdentity == null)
            return;

        PopupNoticeIdentity.SetData(noticeKey, okCallback, cancelCallback);
        PopupNoticeIdentity.Open();
    }

    /// <summary>
    /// Looks at each direct child of the panel and at that child's children, never deeper. A
    /// control tagged label1 gets the title, label2 the description and label3 the button text.
    /// </summary>
    public void OpenLinkPopup(dfPanel panel, string title, string desc, string btn)
    {
		B1GlobalHelper.SetVisible(panel, true);
		if (panel != null)
		{
			for (int i = 0; i < panel.transform.childCount; ++i)
			{
				Transform content = panel.transform.GetChild(i);
				for (int j = 0; j < content.childCount; ++j)
				{
					Transform content_child = content.GetChild(j);
					if (string.Equals("label1", content_child.tag))
					{
						// 제목
						B1GlobalHelper.SetText(B1ObjectHelper.GetSafeComponent<dfControl>(content_child), title, true);
					}
					else if (string.Equals("label2", content_child.tag))
					{
						// 설명
						B1GlobalHelper.SetText(B1ObjectHelper.GetSafeComponent<dfControl>(content_child), desc, true);
					}
					else if (string.Equals("label3", content_child.tag))
					{
						// 버튼
						B1GlobalHelper.SetText(B1ObjectHelper.GetSafeComponent<dfControl>(content_child), btn, true);
					}
				}
				if (string.Equals("label1", content.tag))
				{
					// 제목
					B1GlobalHelper.SetText(B1ObjectHelper.GetSafeComponent<dfControl>(content), title, true);
				}
				else if (string.Equals("label2", content.tag))
				{
					// 설명
					B1GlobalHelper.SetText(B1ObjectHelper.GetSafeComponent<dfControl>(content), desc, true);
				}
				else if(string.Equals("label3", content.tag))
				{
					// 버튼
					B1GlobalHelper.SetText(B1ObjectHelper.GetSafeComponent<dfControl>(content), btn, true);
				}
			}
		}
	}

    /// <summary>
    /// Hides the Popup panel before forwarding the click, so the identity's OK handling runs with
    /// the panel already hidden.
    /// </summary>
    public void OnClickPopupNoticeOk()
	{
        B1GlobalHelper.SetVisible(Popup, false);
		PopupNoticeIdentity.OnClickOK();
	}

    public void OnClickPopupNoticeCancel()
	{
        B1GlobalHelper.SetVisible(Popup, false);
		PopupNoticeIdentity.OnClickCancel();
	}

    /// <summary>
    /// Escape, which also carries the Android back button, opens the exit notice only on Android or
    /// the Windows editor, and only while the login buttons are showing with no blind and no
    /// animation active.
    /// </summary>
    void Update()
    {
		List<GoogleProductTemplate> list = AndroidNativeSettings.Instance.InAppProducts;

		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (PopupLogin.IsVisible && PopupLoginButtons.IsVisible && !Blind.IsVisible && !NetworkingAnimation.activeSelf)
				{
					OpenPopupNotice("Exit", ApplicationQuit);
				}
			}
		}
	}

	public void ApplicationQuit()
	{
		Application.Quit();
	}
}
