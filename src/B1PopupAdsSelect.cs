/// <summary>
/// Shows a two-choice popup, one side for ads and one for cash. SetInfo fills in its texts and
/// icons, and its two buttons run the delegates given to SetCallback. The identity component
/// holding the labels is looked up from the lobby panel on the first Enter and then cached, so
/// SetInfo only takes effect once the popup has been entered. Closing runs neither callback.
/// </summary>
public class B1PopupAdsSelect : B1PopupBase
{
	public delegate void CallbackAdsSelect();
	
	private B1UIPopupAdsSelectIdentity _identity;

	private CallbackAdsSelect		_adsCallback;
	private CallbackAdsSelect		_notAdsCallback;

	public B1PopupAdsSelect(string name) : base(name)
	{
	}

    public override void Enter()
    {
		if(_identity == null)
		{
			dfPanel obj = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupAdsSelectIdentity>(obj);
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
		if(_identity == null)
		{
			return;
		}
	}

    public override void Update()
    {
    }

    public void OnClickAds()
	{
		// With no callback set, the button does nothing.
		if(_adsCallback != null)
			_adsCallback();
	}

    public void OnClickCash()
	{
		if(_notAdsCallback != null)
			_notAdsCallback();
	}
	
    public void OnClickClose()
	{
		B1LobbyManager.Instance.ClosePopup(PopupName);
	}
	
	public void SetInfo(string popupTitle, string popupDesc, string adsSelectIconName, string adsSelectTitle, string adsSelectDesc, 
		string notAdsSelectIconName, string notAdsSelectTitle, string notAdsSelectDesc)
	{
		// Before the first Enter there is no identity, so the texts are dropped silently rather
		// than kept for later.
		if(_identity == null)
		{
			return;
		}

		_identity.HeaderLabel.Text		= popupTitle;
		_identity.DescLabel.Text		= popupDesc;
		
		_identity.AdsIcon.SpriteName	= adsSelectIconName;
		_identity.AdsTitleLabel.Text	= adsSelectTitle;
		_identity.AdsDescLabel.Text		= adsSelectDesc;
		
		_identity.CashIcon.SpriteName	= notAdsSelectIconName;
		_identity.CashTitleLabel.Text	= notAdsSelectTitle;
		_identity.CashDescLabel.Text	= notAdsSelectDesc;
	}
	
	public void SetCallback(CallbackAdsSelect adsSelect, CallbackAdsSelect notAdsSelect)
	{
		_adsCallback				= adsSelect;
		_notAdsCallback				= notAdsSelect;
	}
}
