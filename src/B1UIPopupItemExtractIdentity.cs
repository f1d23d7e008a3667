using UnityEngine;

/// <summary>
/// The item extract popup of the character info popup.
/// </summary>
public class B1UIPopupItemExtractIdentity : MonoBehaviour
{
	public dfControl PopupPanel;

	public B1UIInvenIdentity ExtractItemIdentity;
	public dfLabel ExtractItemNameLabel;
	public dfScrollPanel ExtractResultScrollPanel;

	public dfControl GoldExtractCheck;
	public dfControl CashExtractCheck;
	public dfSprite ExtractPriceTypeIcon;
	public dfLabel ExtractPriceLabel;

	/// <summary>
	/// No gold or cash choice is stored in this class. Each check only forwards its click.
	/// </summary>
	public void OnClickGoldExtractCheck()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickExtractPopupGoldExtractCheck();
	}

	public void OnClickCashExtractCheck()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickExtractPopupCashExtractCheck();
	}

	/// <summary>
	/// Extract reads neither check here, so the price type in use is decided by B1PopupCharInfo.
	/// </summary>
	public void OnClickExtract()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickExtractPopupExtract();
	}

	public void OnClickClose()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickCloseItemExtractPopup();
	}
}
