/*
 * Shows a help popup whose description label is filled from the system message selected by
 * systemMessageID. Enter binds the panel's identity component once and then refreshes, so the ID
 * should be set before Enter or UpdateUI is called again.
 */
using UnityEngine;

public class B1PopupHelp : B1PopupBase {
	
	
	public B1PopupHelp(string name) : base(name)
	{
	}
	
	public uint systemMessageID = 0;
	
	//UI
	public B1UIPopupHelpIdentity _identity = null;
	
	public override void Enter()
	{
		//UI연결
		if (_identity == null)
		{		
			var panel = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupHelpIdentity>(panel);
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
		
		// With an ID of zero the lookup is skipped and the label keeps whatever text it already
		// had.
		if (systemMessageID == 0)
			return;
		
		string strHelpMessage = B1DataNodeHelper.GetSystemMessage(systemMessageID);
		
		_identity.DescLabel.Text = strHelpMessage;

	}
	
	public override void Update()
	{
	}
}
