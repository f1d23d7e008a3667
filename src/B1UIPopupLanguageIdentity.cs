using UnityEngine;

/// <summary>
/// The language popup: LanguageButton is the template of the language buttons B1PopupLanguage
/// makes under LanguageListPanel.
/// </summary>
public class B1UIPopupLanguageIdentity : MonoBehaviour
{
	public dfLabel CurrentLanguageLabel;
	public dfControl LanguageListPanel;
	public dfButton LanguageButton;

	public void OnClickLanguage(dfControl control, dfMouseEventArgs mouseEvent)
	{
		B1PopupLanguage popupLanguage = B1LobbyManager.Instance.GetPopup("Popup_Language") as B1PopupLanguage;
		popupLanguage.OnClickLanguage(control);
	}

	public void OnClickClose()
	{
		B1PopupLanguage popupLanguage = B1LobbyManager.Instance.GetPopup("Popup_Language") as B1PopupLanguage;
		popupLanguage.OnClickClose();
	}
}
