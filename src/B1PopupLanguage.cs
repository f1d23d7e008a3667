using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Language popup: one button per language of the language file (its header line
/// Term,English,...). Choosing a language stores it and loads the lobby again, so every text is
/// read in that language.
/// </summary>
public class B1PopupLanguage : B1PopupBase
{
	public const string Language_Korean = "Korean";

	private B1UIPopupLanguageIdentity _identity = null;
	private List<string> _languages = new List<string>();
	private List<dfControl> _languageButtons = new List<dfControl>();

	public B1PopupLanguage(string name) : base(name)
	{
	}

	public override void Enter()
	{
		if (_identity == null)
		{
			dfPanel panel = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupLanguageIdentity>(panel);
		}

		// The buttons are made once, from the template button, one per language.
		if (_languageButtons.Count == 0)
		{
			ReadLanguages();
			_identity.LanguageButton.IsVisible = false;
			for (int i = 0; i < _languages.Count; ++i)
			{
				dfControl button = _identity.LanguageListPanel.AddPrefab(_identity.LanguageButton.gameObject);
				button.name = _languages[i];
				button.IsVisible = true;
				_languageButtons.Add(button);
			}
		}

		UpdateUI();
	}

	public override void Leave()
	{
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	public override void UpdateUI()
	{
		if (_identity == null)
			return;

		string currentLanguage = LocalizationManager.CurrentLanguage;
		_identity.CurrentLanguageLabel.Text = currentLanguage;
		for (int i = 0; i < _languageButtons.Count; ++i)
		{
			dfButton button = _languageButtons[i] as dfButton;
			if (button == null)
				continue;
			// The current language is marked.
			button.Text = (_languages[i] == currentLanguage) ? B1StringHelper.StrBuilder.Append("[ ").Append(_languages[i]).Append(" ]").ToString() : _languages[i];
		}
	}

	public override void Update()
	{
	}

	/// <summary>
	/// The languages are the columns after "Term" in the first line of the language file.
	/// </summary>
	private void ReadLanguages()
	{
		_languages.Clear();
		TextAsset languageFile = Resources.Load("I2Languages") as TextAsset;
		if (languageFile == null)
			return;

		string text = languageFile.text;
		int lineEnd = text.IndexOfAny(new char[] { '\r', '\n' });
		string header = (lineEnd < 0) ? text : text.Substring(0, lineEnd);
		string[] columns = header.Split(',');
		for (int i = 1; i < columns.Length; ++i)
		{
			string language = columns[i].Trim().Trim('"');
			if (!string.IsNullOrEmpty(language))
				_languages.Add(language);
		}
	}

	public void OnClickLanguage(dfControl control)
	{
		int index = _languageButtons.IndexOf(control);
		if (index < 0)
			return;

		string language = _languages[index];
		B1LobbyManager.Instance.ClosePopup(PopupName, false);
		if (language == LocalizationManager.CurrentLanguage)
			return;

		LocalizationManager.CurrentLanguage = language;
		B1LobbyManager.Instance.StartCoroutine(ReloadLobby());
	}

	IEnumerator ReloadLobby()
	{
		B1LobbyManager.Instance.LoadingScreen.LoadingStart();
		// One frame lets the loading screen draw before the scene is loaded.
		yield return B1GlobalStaticValue.frameWait;

		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		UnityEngine.SceneManagement.SceneManager.LoadScene("LobbyScene");
	}

	public void OnClickClose()
	{
		B1LobbyManager.Instance.ClosePopup(PopupName, false);
	}
}
