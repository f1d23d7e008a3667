/*
 * Fills a popup's labels with system messages looked up by id, and reacts to its buttons. Enter
 * finds the panel once and caches its identity component, and UpdateUI does nothing until that has
 * happened, so Enter must run before the labels are filled. Each click handler first plays the
 * same button sound. After that, Ok quits the application, Cancel closes the popup, Save asks for
 * confirmation and then hands off to the option popup, and the other handlers open external pages
 * or start a login.
 */
using UnityEngine;

//=====================================================================================
// Summary		: 게임 종료 팝업.
//=====================================================================================

public class B1PopupGameExit : B1PopupBase
{
	/// <summary>
	/// Null until the first Enter; after that it is reused, so the panel lookup and component fetch
	/// run only once.
	/// </summary>
	private B1UIPopupGameExitIdentity _identity;

	//=====================================================================================
	// Region		: Constructor / Destructor
	//=====================================================================================
	#region [ Constructor / Destructor ] ----------------------------------------

	public B1PopupGameExit(string name) : base(name) { }

	#endregion

	//=====================================================================================
	// Region		: Method ( Basic )
	//=====================================================================================
	#region [ Method  ( Basic ) ] -----------------------------------------------

	/// <summary>
	/// 팝업 시작.
	/// </summary>
	public override void Enter() { 
		if(_identity == null)
		{
			dfControl panel = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupGameExitIdentity>(panel);
		}
		
		// Runs on every Enter, so the labels are refreshed each time the popup opens, not just the
		// first time.
		UpdateUI(); 
	}

	/// <summary>
	/// 팝업 종료.
	/// </summary>
	public override void Leave() { }

	/// <summary>
	/// 팝업 일시 중지.
	/// </summary>
	/// <param name="invisible">UI만 가리고 싶을 때 사용.</param>
	public override void Pause(bool invisible = false) { }

	/// <summary>
	/// 재생.
	/// </summary>
	public override void Resume() { }

	/// <summary>
	/// UI 업데이트.
	/// </summary>
	public override void UpdateUI()
	{
		// Guards calls made before Enter has cached the identity, for example when UpdateUI is
		// called from outside.
		if (_identity == null) { return; }

		_identity.HeaderLabel.Text = B1DataNodeHelper.GetSystemMessage(3980);
		_identity.DescLabel.Text = B1DataNodeHelper.GetSystemMessage(3978);
		_identity.GameExitQuestionDescLabel.Text = B1DataNodeHelper.GetSystemMessage(3979);
		_identity.OkLabel.Text = B1DataNodeHelper.GetSystemMessage(3981);
		_identity.CancelLabel.Text = B1DataNodeHelper.GetSystemMessage(102);
	}

	/// <summary>
	/// 갱신.
	/// </summary>
	public override void Update() { }

	public void OnClickOk()
    {
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1DebugHelper.Log("PopupGameExit SetPushAlramState");
		// Set before Application.Quit, because Quit ends the application.
		MonoSingleton<B1OptionManager>.Instance.SetPushAlramState(true);
		
		Application.Quit();
    }

	public void OnClickCancel()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		//팝업 닫기
		if (B1LobbyManager.Instance != null)
		{
			// The popup is named by the literal "Popup_GameExit" here, not by PopupName.
			B1LobbyManager.Instance.ClosePopup("Popup_GameExit", false);
		}
	}

	public void OnClickSave()
    {
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		string OkMsg = B1DataNodeHelper.GetSystemMessage(812);
		string SaveMsg = B1DataNodeHelper.GetSystemMessage(3970);
		string SkipMsg = B1DataNodeHelper.GetSystemMessage(103);

		// TryCloudSave runs only if the Ok button is chosen; the cancel callback is null, so
		// Cancel just dismisses the notice.
		B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(
			 OkMsg, SaveMsg, SkipMsg,
			 new B1UIPopupNoticeIdentity.CallbackOk(TryCloudSave)
			 , null);

	}

	private void TryCloudSave()
    {
		B1PopupSystemOption OptionPopup = B1LobbyManager.Instance.GetPopup("Popup_Option") as B1PopupSystemOption;
		// The save work itself lives in the option popup's handler, which is reused here rather
		// than repeated.
		OptionPopup.OnClickSave();
	}

	/// <summary>
	/// Does nothing if already logged in. Otherwise input is blocked and the loading indicator is
	/// shown, and both are cleared in the callback whatever the connection result.
	/// </summary>
	public void TryGPGSLogin()
    {
		//로그인이 되어 있지 않으면 로그인 시도.
		if (!MonoSingleton<B1GooglePlayGameManager>.Instance.IsLoggedIn())
		{
			B1LobbyManager.Instance.PopupEventBlock(true);	//이벤트 블럭

			B1LobbyManager.Instance.LoadingActive(true);
			MonoSingleton<B1GooglePlayGameManager>.Instance.Login(new B1GooglePlayGameManager.CallbackLogin((GooglePlayConnectionResult success) => {
				B1LobbyManager.Instance.PopupEventBlock(false); //이벤트 블럭 해제
				B1LobbyManager.Instance.LoadingActive(false);
			}));
		}
	}

	public void OnClickCommunity()
    {
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		Application.OpenURL("https://game.nanoo.so/wonderheroes/");
	}

	public void OnClickReview()
    {
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		// The flag chooses which store page opens.
		if (B1GameDebugOption.IsPaidVersion)
		{
			Application.OpenURL("market://details?id=com.dravitix.wonderheroespaid");
		}
		else
		{
			Application.OpenURL("market://details?id=com.dravitix.wonderheroes");
		}

	}

	#endregion
}
