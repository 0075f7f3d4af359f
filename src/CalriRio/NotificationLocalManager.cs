using System;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// Local notifications, off until the player turns them on. When the app goes to the background with notifications
	/// on, scheduleNotificationsStartedEvent asks the managers to schedule theirs. This platform has
	/// no notification service, so nothing is scheduled: each request is only logged.
	/// Place one in the first scene to get the background event.
	/// </summary>
	public class NotificationLocalManager : Singleton<NotificationLocalManager>
	{
		private const string PREF_IS_ENABLED = "NotificationLocalEnabled";

		public static event UnityAction<bool> toggledEvent;
		public static event UnityAction scheduleNotificationsStartedEvent;

		public static bool isEnabled { get { return PlayerPrefs.GetInt(PREF_IS_ENABLED, 0) == 1; } }

		public static void Toggle()
		{
			PlayerPrefs.SetInt(PREF_IS_ENABLED, isEnabled ? 0 : 1);
			if (toggledEvent != null) { toggledEvent(isEnabled); }
		}

		public static void ScheduleDelayedNotification(string message, TimeSpan delay, string sound, int badgeCount)
		{
			Debug.LogFormat("NotificationLocalManager:ScheduleDelayedNotification - Not scheduled, no notification service: message={0}, delay={1}", message, delay);
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused && isEnabled && scheduleNotificationsStartedEvent != null)
			{
				scheduleNotificationsStartedEvent();
			}
		}
	}
}
