/*
 * Keeps the player's control, sound, push-notification and auto-battle settings in one singleton
 * component, persisting them to PlayerPrefs and applying them through setters that also update the
 * sound manager and analytics. Awake loads every setting through LoadOption, which routes stored
 * values through those setters, while SaveOption writes the fields back under the same keys. When
 * the app goes to the background, OnApplicationPause schedules Android local notifications
 * computed from shield, reward-box and rest-point state and saves the game client; on resume it
 * clears those notifications and updates attendance.
 */
using UnityEngine;
using System;
using SA.Common.Pattern;

public class B1OptionManager : MonoSingleton<B1OptionManager>
{
	/// <summary>
	/// 0 selects the virtual pad and 1 touch control, going by the analytics keys in
	/// SetControlType; other values are stored but record nothing.
	/// </summary>
	private int _controlType = 1;
	/// <summary>
	/// Normalized slider position in 0..1; GetVirtualPadSize maps it linearly onto the min..max
	/// range below.
	/// </summary>
	private float _virtualPadSizeValue = 0.5f;
	private float _virtualPadSizeMax = 1.5f;
	private float _virtualPadSizeMin = 0.5f;

	private bool _skillButtonRight = false;
	private bool _joystickPositionFix = false;		// false : dynamic / true : fix
	private bool _iosRegForLocalNotiRequested = false;

    private bool _autoBattleEnabled = false;

	public bool GetIosRegForLocalNotiRequested()
	{
		return _iosRegForLocalNotiRequested;
	}

	public void RegisterForNotifications()
	{
	}

	/// <summary>
	/// Settings are loaded and applied to the sound manager on creation; on Android any
	/// notifications scheduled at the last pause are then cancelled.
	/// </summary>
	void Awake()
	{
		LoadOption();

		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidNotificationManager.Instance.CancelAllLocalNotifications();
		}
	}

	#region sound option
	private bool _bgmOn = true;
	private bool _effectOn = true;
	/// <summary>
	/// Volumes are percentages; the sound manager receives them scaled by 0.01, so 100 gives 1.0.
	/// </summary>
	private int _bgmValue = 100;
	private int _effectValue = 100;
	
	public bool GetBGMOn() { return _bgmOn; }
	/// <summary>
	/// Toggling snaps the volume to 100 or 0, so a custom volume is lost when sound is switched off
	/// and on again.
	/// </summary>
	public void SetBGMOn(bool BGMOn) 
	{ 
		_bgmOn = BGMOn;
		_bgmValue = _bgmOn ? 100 : 0;
		B1SoundManager.Instance.GlobalVolume = (float)_bgmValue * 0.01f;
	}
	public int GetBGMValue() { return _bgmValue; }
	/// <summary>
	/// The value drives the on flag: SetBGMValue(40) gives GlobalVolume 0.4 with BGM on, and 0
	/// turns it off. BGMVolume is reset to full so only the global volume scales music.
	/// </summary>
	public void SetBGMValue(int bgmValue)
	{
		_bgmValue = bgmValue;
		_bgmOn = _bgmValue > 0;
		B1SoundManager.Instance.GlobalVolume = (float)_bgmValue * 0.01f;
		B1SoundManager.Instance.BGMVolume = 1.0f;
	}

	public bool GetEffectOn() { return _effectOn; }
	public void SetEffectOn(bool effectOn) 
	{ 
		_effectOn = effectOn;
		_effectValue = _effectOn ? 100 : 0;
		B1SoundManager.Instance.GlobalEffectVolume = (float)_effectValue * 0.01f;
	}
	public int GetEffectValue() { return _effectValue; }
	/// <summary>
	/// Same pattern as SetBGMValue for effects, without touching a per-channel volume.
	/// </summary>
	public void SetEffectValue(int effectValue)
	{
		_effectValue = effectValue;
		_effectOn = _effectValue > 0;
		B1SoundManager.Instance.GlobalEffectVolume = (float)_effectValue * 0.01f;
	}
	#endregion

	#region play option
	public bool GetSkillButtonRight()
	{
		return _skillButtonRight;
	}

	/// <summary>
	/// Each change records one analytics event keyed by the chosen side.
	/// </summary>
	public void SetSkillButtonRight(bool controlRight)
	{
		_skillButtonRight = controlRight;

		if (_skillButtonRight)
		{
			B1AnalyticsManager.Instance.RecordOptionSetting("SkillBtnPosRight", 1);
		}
		else
		{
			B1AnalyticsManager.Instance.RecordOptionSetting("SkillBtnPosLeft", 1);
		}
	}

	public int GetControlType()
	{
		return _controlType;
	}

	public void SetControlType(int controlType)
	{
		_controlType = controlType;

		if (_controlType == 0)
		{
			// Record analytics
			B1AnalyticsManager.Instance.RecordOptionSetting("ControlType_VirtualPad", 1);
		}
		else if(_controlType == 1)
		{
			B1AnalyticsManager.Instance.RecordOptionSetting("ControlType_Touch", 1);
		}
	}

	public bool GetJoystickPositionFix()
	{
		return _joystickPositionFix;
	}

	public void SetJoystickPositionFix(bool joystickPositionFix)
	{
		_joystickPositionFix = joystickPositionFix;

		if (_joystickPositionFix)
		{
			B1AnalyticsManager.Instance.RecordOptionSetting("JoystickFixed", 1);
		}
		else
		{
			B1AnalyticsManager.Instance.RecordOptionSetting("JoystickDynamic", 1);
		}
	}

	/// <summary>
	/// Input is clamped to 0..1 before storing and recording, so 1.3 is saved as 1.0.
	/// </summary>
	public void SetVirtualPadSizeValue(float sliderValue)
	{
		_virtualPadSizeValue = Mathf.Clamp(sliderValue, 0.0f, 1.0f);

		// Record analytics
		B1AnalyticsManager.Instance.RecordOptionSetting("VirtualPadSize", _virtualPadSizeValue);
	}

	public float GetVirtualPadSizeValue()
	{
		return _virtualPadSizeValue;
	}

	/// <summary>
	/// Linear mapping from slider to pad scale: a value of 0 gives 0.5, 0.5 gives 1.0 and 1 gives
	/// 1.5.
	/// </summary>
	public float GetVirtualPadSize()
	{
		float size = _virtualPadSizeMin + (_virtualPadSizeMax - _virtualPadSizeMin) * _virtualPadSizeValue;

		return size;
	}
	#endregion

	#region push alarm option
	/// <summary>
	/// These flags are read only when the app is paused, in SetPushAlramState, to decide which
	/// notifications to schedule.
	/// </summary>
	private bool _pushAlarmFreeShieldOn = true;
	public bool GetPushAlarmFreeShieldOn() { return _pushAlarmFreeShieldOn; }
	public void SetPushAlarmFreeShieldOn(bool alarmOn) { _pushAlarmFreeShieldOn = alarmOn; }

	private bool _pushAlarmShieldFullRechargeOn = true;
	public bool GetPushAlarmShieldFullRechargeOn() { return _pushAlarmShieldFullRechargeOn; }
	public void SetPushAlarmShieldFullRechargeOn(bool alarmOn) { _pushAlarmShieldFullRechargeOn = alarmOn; }

	private bool _pushAlarmInfinityModeRewardBoxOpen = true;
	public bool GetPushAlarmInfinityModeRewardBoxOpen() { return _pushAlarmInfinityModeRewardBoxOpen; }
	public void SetPushAlarmInfinityModeRewardBoxOpen(bool alarmOn) { _pushAlarmInfinityModeRewardBoxOpen = alarmOn; }

	private bool _pushAlarmRestReward = true;
	public bool GetPushAlarmRestReward() { return _pushAlarmRestReward; }
	public void SetPushAlarmRestReward(bool alarmOn) { _pushAlarmRestReward = alarmOn; }
	#endregion

    #region auto battle option
    public bool GetAutoBattleEnabled() { return _autoBattleEnabled; }
    public void SetAutoBattleEnabled(bool enabled) { _autoBattleEnabled = enabled; }
    #endregion

    /// <summary>
    /// Each stored value falls back to the current field, so on first run the field initializers
    /// act as defaults. Values pass through the setters, so loading also sets sound volumes and
    /// records analytics. BGMOnOff is applied before BGMVolume, so the stored volume has the last
    /// word: volume 0 with the flag on still loads as off.
    /// </summary>
    public void LoadOption()
	{
		int ctrlType = PlayerPrefs.GetInt("ControlType", _controlType);
		SetControlType(ctrlType);

		bool joyPos = (PlayerPrefs.GetInt("JoystickPosFix", _joystickPositionFix ? 1 : 0) == 1);
		SetJoystickPositionFix(joyPos);

		bool skillBtn = (PlayerPrefs.GetInt("SkillButtonRight", _skillButtonRight ? 1 : 0) == 1);
		SetSkillButtonRight(skillBtn);

		float vpSize = PlayerPrefs.GetFloat("VirtualPadSizeValue", _virtualPadSizeValue);
		SetVirtualPadSizeValue(vpSize);

		bool bgmOn = PlayerPrefs.GetInt("BGMOnOff", _bgmOn ? 1 : 0) == 1;
		SetBGMOn(bgmOn);

		int bgmValue = PlayerPrefs.GetInt("BGMVolume", _bgmValue);
		SetBGMValue(bgmValue);

		bool effectOn = PlayerPrefs.GetInt("EffectSoundOnOff", _effectOn ? 1 : 0) == 1;
		SetEffectOn(effectOn);
		
		int effectValue = PlayerPrefs.GetInt("EffectSoundVolume", _effectValue);
		SetEffectValue(effectValue);

		bool pushAlarmFreeShieldOn = PlayerPrefs.GetInt("PushAlarmFreeOnOff", _pushAlarmFreeShieldOn ? 1 : 0) == 1;
		SetPushAlarmFreeShieldOn(pushAlarmFreeShieldOn);

		bool pushAlarmShieldFullRechargeOn = PlayerPrefs.GetInt("PushAlarmShieldFullRechargeOn", _pushAlarmShieldFullRechargeOn ? 1 : 0) == 1;
		SetPushAlarmShieldFullRechargeOn(pushAlarmShieldFullRechargeOn);

		bool pushAlarmInfinityModeRewardBoxOpen = PlayerPrefs.GetInt("PushAlarmInfinityModeRewardBoxOpen", _pushAlarmInfinityModeRewardBoxOpen ? 1 : 0) == 1;
		SetPushAlarmInfinityModeRewardBoxOpen(pushAlarmInfinityModeRewardBoxOpen);

		bool pushAlarmRestReward = PlayerPrefs.GetInt("PushAlarmRestReward", _pushAlarmRestReward ? 1 : 0) == 1;
		SetPushAlarmRestReward(pushAlarmRestReward);

		// This flag is assigned directly rather than through a setter, so loading it records
		// nothing.
		_iosRegForLocalNotiRequested = (PlayerPrefs.GetInt("IOSRegForLocalNotiRequested", _iosRegForLocalNotiRequested ? 1 : 0) == 1);
        
        bool autoBattleOnOff = PlayerPrefs.GetInt("AutoBattleEnabled", GetAutoBattleEnabled() ? 1 : 0) == 1;
        SetAutoBattleEnabled(autoBattleOnOff);
	}

	/// <summary>
	/// Writes the same keys LoadOption reads, with booleans stored as 1 or 0.
	/// </summary>
	public void SaveOption()
	{
		PlayerPrefs.SetInt("BGMOnOff", _bgmOn ? 1 : 0);
		PlayerPrefs.SetInt("BGMVolume", _bgmValue);
		PlayerPrefs.SetInt("EffectSoundOnOff", _effectOn ? 1 : 0);
		PlayerPrefs.SetInt("EffectSoundVolume", _effectValue);

		PlayerPrefs.SetInt("SkillButtonRight", _skillButtonRight ? 1 : 0);
		PlayerPrefs.SetInt("JoystickPosFix", _joystickPositionFix ? 1 : 0);

		PlayerPrefs.SetInt("PushAlarmFreeOnOff", _pushAlarmFreeShieldOn ? 1 : 0);
		PlayerPrefs.SetInt("PushAlarmShieldFullRechargeOn", _pushAlarmShieldFullRechargeOn ? 1 : 0);
		PlayerPrefs.SetInt("PushAlarmInfinityModeRewardBoxOpen", _pushAlarmInfinityModeRewardBoxOpen ? 1 : 0);
		PlayerPrefs.SetInt("PushAlarmRestReward", _pushAlarmRestReward ? 1 : 0);

		PlayerPrefs.SetInt("ControlType", _controlType);
		PlayerPrefs.SetInt("IOSRegForLocalNotiRequested", _iosRegForLocalNotiRequested ? 1 : 0);
        PlayerPrefs.SetInt("AutoBattleEnabled", GetAutoBattleEnabled() ? 1 : 0);

        PlayerPrefs.SetFloat("VirtualPadSizeValue", GetVirtualPadSizeValue());
	}

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns.
    /// Notifications are handled first; then a pause records logout with attendance and saves the
    /// game client, while a resume records login.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {        
		SetPushAlramState(pauseStatus);

		if (pauseStatus)
		{
			MonoSingleton<B1GameClient>.Instance.Attendance.LogoutUpdate();
			MonoSingleton<B1GameClient>.Instance.Save();
		}
		else
		{
			MonoSingleton<B1GameClient>.Instance.Attendance.LoginUpdate();
		}
	}

	/// <summary>
	/// On Android, pending notifications are cancelled on every call, so resuming clears them and
	/// pausing replaces them with freshly computed ones. Scheduling happens only when pauseStatus
	/// is true and only on Android.
	/// </summary>
	public void SetPushAlramState(bool pauseStatus)
	{
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidNotificationManager.Instance.CancelAllLocalNotifications();
			}

			if(pauseStatus)
			{
				// 무료 쉴드 충전완료 알림
				if (!MonoSingleton<B1GameClient>.Instance.Shop.HasInfinityShieldPackage() && GetPushAlarmShieldFullRechargeOn())
				{
					B1DataNode playerInfoTable = B1DataNodeHelper.GetPlayerInfoTable();
					int shieldMax = MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeMaxCount();
					int remainShield = MonoSingleton<B1GameClient>.Instance.Player.GetShield();
					
					if(remainShield < shieldMax)
					{
						int rechargeTimeInterval = B1DataNodeHelper.GetIntAttribute(playerInfoTable, "ShieldRechargeIntervalSec");
						int remainRechargeNum = shieldMax - remainShield;
						// Current recharge timer plus a full interval for each further shield:
						// with max 5, 2 shields, a 600 s interval and 120 s left, this gives
						// (3-1)*600+120 = 1320 s.
						int remainTimeTotalSec = Mathf.Max(remainRechargeNum - 1, 0) * rechargeTimeInterval;
						remainTimeTotalSec += (int)MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeRemainTimeSec();

						string title	= B1DataNodeHelper.GetSystemMessage(1193);
						string message	= B1DataNodeHelper.GetSystemMessage(1194);
						string timeStr = B1GlobalHelper.SecondsToTimeString(remainTimeTotalSec);
						B1DebugHelper.Log("noti shield full recharge remain time : " + timeStr);

						if(Application.platform == RuntimePlatform.Android)
						{
							AndroidNotificationManager.Instance.ScheduleLocalNotification(title, message, remainTimeTotalSec);
						}
					}
				}
			

				// 무료쉴드 타임 알림(게임종료시)
				if (!MonoSingleton<B1GameClient>.Instance.Shop.HasInfinityShieldPackage() && GetPushAlarmFreeShieldOn())
				{
					// Skipped when an infinity shield package is owned; one notification is
					// scheduled per quest id.
					NotificationFreeShieldByQuestID(1001);
					NotificationFreeShieldByQuestID(1002);
					NotificationFreeShieldByQuestID(1003);
					NotificationFreeShieldByQuestID(1004);
				}

				// 타워 저장상자 오픈 알림
				if (GetPushAlarmInfinityModeRewardBoxOpen())
				{
					string title = B1DataNodeHelper.GetSystemMessage(1193);
					string message = B1DataNodeHelper.GetSystemMessage(1196);

					// Null slots are skipped and the loop breaks after the first unlocking box, so
					// at most one reward-box notification is scheduled even if several are
					// unlocking.
					for(int i = 0; i < MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBoxSlotMaxCount(); ++i)
					{
						B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(i);
						if(rewardBox == null)
							continue;

						if (rewardBox.GetState() == B1InfinityModeData.RewardBox.RewardBoxState.Unlocking)
						{
							B1DataNode rewardBoxTable = B1DataNodeHelper.GetInfinityModeRewardBoxTable();
							B1DataNode rewardBoxTableNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(rewardBoxTable, rewardBox.rewardBoxTableId);
							int sec = B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockTimeSec(rewardBoxTableNode);

							// Remaining time comes from unbiased UTC ticks and the table unlock
							// time; a box already finished schedules nothing but still ends the
							// loop.
							int remainTimeSec = (int)rewardBox.GetRemainTimeSec(UnbiasedTime.Instance.UtcNow().Ticks, sec);
							if(remainTimeSec > 0)
							{
								if(Application.platform == RuntimePlatform.Android)
								{
									AndroidNotificationManager.Instance.ScheduleLocalNotification(title, message, remainTimeSec);
								}
							}
							break;
						}
					}
				}

				// 휴식보상 획득완료 알림
				if(GetPushAlarmRestReward())
				{
					int restCount = MonoSingleton<B1GameClient>.Instance.Attendance.GetRestPoint();
					int restCountMax = MonoSingleton<B1GameClient>.Instance.Attendance.GetRestRewardPointMax();
					int restTimeInterval = MonoSingleton<B1GameClient>.Instance.Attendance.GetTimeSecPerRestPoint();
					// Clamp keeps the missing count within 0..max: with max 10, 4 points and 360 s
					// each, this gives 6*360 = 2160 s; a full or overfull count gives 0 and no
					// notification.
					int notiSec = Mathf.Clamp(restCountMax - restCount, 0, restCountMax) * restTimeInterval;
					if(notiSec > 0)
					{
						string message = B1DataNodeHelper.GetSystemMessage(1396);

						if(Application.platform == RuntimePlatform.Android)
						{
							string title = B1DataNodeHelper.GetSystemMessage(1193);
							AndroidNotificationManager.Instance.ScheduleLocalNotification(title, message, notiSec);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Schedules a notification for the next start hour of the quest's free-shield window, read
	/// from the first node of its quest group.
	/// </summary>
	public void NotificationFreeShieldByQuestID(uint questTableId)
	{
		B1DataNode questSubTargetNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(questTableId, 0);
		int startHour = B1DataNodeHelper.GetIntAttribute(questSubTargetNode, "SubValue");
		int endHour = B1DataNodeHelper.GetIntAttribute(questSubTargetNode, "SubValue2");

		DateTime nowDateTime = UnbiasedTime.Instance.Now();
		DateTime dt_free_shield = new DateTime(nowDateTime.Year, nowDateTime.Month, nowDateTime.Day, startHour, 0, 0);
		// Once the start hour has been reached the window is taken from tomorrow: with start 12,
		// 13:30 gives 22.5 h (81000 s) and 09:15 gives 9900 s.
		if (nowDateTime.Hour >= startHour)
			dt_free_shield = dt_free_shield.AddDays(1);

		TimeSpan elapsed_reset = dt_free_shield - nowDateTime;
		int alarmTimeInSeconds = (int)elapsed_reset.TotalSeconds;

		var title = B1DataNodeHelper.GetSystemMessage(1193);
		var subject = B1DataNodeHelper.GetSystemMessage(1195);
		// Body is the window as hours, such as [12:00-14:00], followed by the table message.
		var message = "[" + startHour + ":00-" + endHour + ":00]" + subject;

		B1DebugHelper.Log("noti free shield remain time : " + elapsed_reset);

		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidNotificationManager.Instance.ScheduleLocalNotification(title, message, alarmTimeInSeconds);
		}
	}
}
