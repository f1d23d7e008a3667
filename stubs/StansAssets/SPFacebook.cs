// Stand-in for Stan's Assets Facebook (SPFacebook): Facebook for the one local player. Init and
// Login succeed at once; an invite is recorded in the log (nothing is sent) and reported as sent.
using System;
using SA.Common.Pattern;
using UnityEngine;

public class SPFacebook : Singleton<SPFacebook>
{
	public static event Action OnInitCompleteAction;
	public static event Action<FB_LoginResult> OnAuthCompleteAction;
	public static event Action<FB_AppRequestResult> OnAppRequestCompleteAction;

	private bool inited;
	private bool loggedIn;

	public bool IsInited
	{
		get { return inited; }
	}

	public bool IsLoggedIn
	{
		get { return loggedIn; }
	}

	public void Init()
	{
		inited = true;
		if (OnInitCompleteAction != null)
		{
			OnInitCompleteAction();
		}
	}

	public void Login(params string[] scopes)
	{
		loggedIn = true;
		Debug.Log("Facebook: logged in as the local player");
		if (OnAuthCompleteAction != null)
		{
			OnAuthCompleteAction(new FB_LoginResult(null));
		}
	}

	public void Logout()
	{
		loggedIn = false;
	}

	public void SendInvite(string title, string message, string data = "", string[] to = null)
	{
		Debug.Log("Facebook invite: recorded, not sent: " + title + " | " + message);
		if (OnAppRequestCompleteAction != null)
		{
			OnAppRequestCompleteAction(new FB_AppRequestResult(null));
		}
	}
}
