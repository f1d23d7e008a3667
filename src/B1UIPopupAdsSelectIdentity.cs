using UnityEngine;

/// <summary>
/// A choice between paying by watching ads and paying by cash.
/// </summary>
public class B1UIPopupAdsSelectIdentity : MonoBehaviour
{
	public dfLabel HeaderLabel;
	public dfLabel DescLabel;

	public dfSprite AdsIcon;
	public dfLabel AdsTitleLabel;
	public dfLabel AdsDescLabel;

	public dfSprite CashIcon;
	public dfLabel CashTitleLabel;
	public dfLabel CashDescLabel;

	/// <summary>
	/// Every handler looks up "Popup_AdsSelect", which must be of type B1PopupAdsSelect.
	/// </summary>
	public void OnClickAds()
	{
		B1PopupAdsSelect popupAdsSelect = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
		popupAdsSelect.OnClickAds();
	}

	public void OnClickCash()
	{
		B1PopupAdsSelect popupAdsSelect = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
		popupAdsSelect.OnClickCash();
	}

	public void OnClickClose()
	{
		B1PopupAdsSelect popupAdsSelect = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
		popupAdsSelect.OnClickClose();
	}
}
