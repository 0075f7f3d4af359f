/*
 * Tracks a repeating daily login reward. The claim count lives in game save data, while the last
 * claim date and the enabled flag live in PlayerPrefs. The count picks both the day within the
 * cycle and whether the first-cycle rewards apply. On entering the main menu with today unclaimed,
 * an event asks the UI to show.
 */
using System;
using CalriRio;
using UnityEngine;
using UnityEngine.Events;

public class DailyLoginManager : Singleton<DailyLoginManager>
{
	private const string GS_DAILY_LOGIN_COUNT = "dailyLoginCount";

	private const string PREF_LAST_DAILY_LOGIN_DATE = "LastDailyLoginDate";
	private const string PREF_DAILY_LOGIN_ENABLED = "DailyLoginEnabled";
	
	public bool debugMode;
	
	public int cycleDays = 7;

	public bool differentFirstCycle = true;
	public Item[] firstCycleItems = new Item[0];
	public Item[] cycleItems = new Item[0];
	
	private static DateTime _lastDailyLoginDate;
	public static event UnityAction<bool> uiToggledEvent;

	private static int _dailyLoginCount 
	{
		get { return GameSaveManager.GetInt(GS_DAILY_LOGIN_COUNT, 0); }
		set { GameSaveManager.SetInt(GS_DAILY_LOGIN_COUNT, value, SyncBehaviour.AutoSync); }
	}

	private static bool _isEnabled;

	/// <summary>
	/// Integer division: with cycleDays 7, counts 0 to 6 form the first cycle.
	/// </summary>
	private static bool _isInFirstCycle
	{
		get { return _dailyLoginCount / s_Instance.cycleDays == 0; }
	}

	public static Item currentRewardItem
	{
		// Arrays need at least cycleDays entries; count 9 with 7 days gives cycleItems[2].
		get { return rewardItems[cycleDay]; }
	}

	public static Item[] rewardItems
	{
		get
		{
			if (s_InstanceExists)
			{
				if (s_Instance.differentFirstCycle && _isInFirstCycle)
				{
					return s_Instance.firstCycleItems;
				}
				return s_Instance.cycleItems;
			}

			return new Item[0];
		}
	}

	public static int cycleDay
	{
		get
		{
			if (s_InstanceExists)
			{
				return _dailyLoginCount%s_Instance.cycleDays;
			}

			return 0;
		}
	}

	public static bool isTodayRewardObtained
	{
		// After a claim the stored date is today's midnight, so this stays true until tomorrow;
		// the default of now minus 24 hours counts a first run as unclaimed.
		get { return DateTimeUtils.Now().Date <= _lastDailyLoginDate; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Load last login date
		_lastDailyLoginDate = DateTimeUtils.GetPastPlayerPrefs(PREF_LAST_DAILY_LOGIN_DATE, DateTimeUtils.Now().AddHours(-24));
		
		_isEnabled = PlayerPrefs.GetInt(PREF_DAILY_LOGIN_ENABLED) == 1;
		
		StateManager.stateChangedEvent += CheckToggleUI;
	}

	public static void Enable()
	{
		if (!RemoteSettings.GetBool("daily_login_enabled", true)) return;

		_isEnabled = true;

		PlayerPrefs.SetInt(PREF_DAILY_LOGIN_ENABLED, 1);
	}

	private static void CheckToggleUI(State state)
	{
		if (state == State.MainMenu && _isEnabled && !isTodayRewardObtained)
		{
			ToggleUI();
		}
	}

	public static void ToggleUI(bool doShow = true)
	{
		if (uiToggledEvent != null) uiToggledEvent(doShow);
	}

	/// <summary>
	/// The item is granted before the count rises because the count selects the item.
	/// </summary>
	public static void ObtainTodayReward()
	{
			if (isTodayRewardObtained) return;
		
		currentRewardItem.Obtain();
		
		_dailyLoginCount++;
		
		_lastDailyLoginDate = DateTimeUtils.Now().Date;
		DateTimeUtils.SetPlayerPrefs(PREF_LAST_DAILY_LOGIN_DATE, _lastDailyLoginDate);
	}
}
