// Stand-in for Stan's Assets Android Native (AndroidNotificationManager): local notifications are
// recorded (and written to the log) instead of scheduled, and cancelled on request.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
	private readonly List<string> scheduled = new List<string>();
	private int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		++lastId;
		scheduled.Add(title + " | " + message);
		Debug.Log("Local notification " + lastId + " in " + seconds + " s: " + title + " | " + message);
		return lastId;
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("Local notifications cancelled: " + scheduled.Count);
		scheduled.Clear();
	}
}
