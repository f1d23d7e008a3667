// Stand-in for Stan's Assets Google Play (GooglePlayConnection): the sign-in to Google Play Games.
// Connect signs in the one local player at once and reports it (ActionPlayerConnected, then
// ActionConnectionResultReceived with SUCCESS); signing out (GooglePlusAPI.ClearDefaultAccount)
// reports ActionPlayerDisconnected.
using System;
using SA.Common.Models;
using SA.Common.Pattern;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;

	private GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState State
	{
		get { return Instance.state; }
	}

	public bool IsConnected
	{
		get { return state == GPConnectionState.STATE_CONNECTED; }
	}

	public void Connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
		UnityEngine.Debug.Log("Google Play Games: signed in as the local player");
		if (ActionPlayerConnected != null)
		{
			ActionPlayerConnected();
		}
		GooglePlayConnectionResult result = new GooglePlayConnectionResult();
		result.code = GP_ConnectionResultCode.SUCCESS;
		if (ActionConnectionResultReceived != null)
		{
			ActionConnectionResultReceived(result);
		}
	}

	internal void Disconnect()
	{
		if (state != GPConnectionState.STATE_CONNECTED)
		{
			return;
		}
		state = GPConnectionState.STATE_DISCONNECTED;
		UnityEngine.Debug.Log("Google Play Games: signed out");
		if (ActionPlayerDisconnected != null)
		{
			ActionPlayerDisconnected();
		}
	}
}
