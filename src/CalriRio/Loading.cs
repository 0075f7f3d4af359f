/*
 * Static loading-indicator controller that sends show and hide requests through uiToggledEvent to
 * whatever UI listens, keeping the indicator up for at least half a second of unscaled time. Show
 * can start a realtime timeout coroutine through TimeManager that hides the indicator and then
 * runs the stored timeout action. The three static fields are shared state across every call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
	public static class Loading
	{
		private static float _lastShownTime;

		private static IEnumerator _timeoutCoroutine;
		private static UnityEngine.Events.UnityAction _timeoutAction;

		public static event UnityEngine.Events.UnityAction<bool, string, UnityEngine.Events.UnityAction> uiToggledEvent;

		public static void Show (int timeoutTime = 0, UnityEngine.Events.UnityAction timeoutAction = null)
		{
			Toggle(true);
			
			_lastShownTime = Time.unscaledTime;
			_timeoutAction = timeoutAction;
			
			// A timeout left from an earlier Show is stopped, so only the latest call's timeout
			// can fire.
			if (_timeoutCoroutine != null)
			{
				TimeManager.Stop(_timeoutCoroutine);
				_timeoutCoroutine = null;
			}
			
			if (timeoutTime > 0)
			{
				_timeoutCoroutine = TimeoutCoroutine(timeoutTime);
				TimeManager.Start(_timeoutCoroutine);
			}
		}

		public static void Hide ()
		{
			Toggle(false);
			
			if (_timeoutCoroutine != null)
			{
				TimeManager.Stop(_timeoutCoroutine);
			}
		}

		// with extra content params
		public static void Toggle (bool doShow, string content = "", UnityEngine.Events.UnityAction onCancel = null)
		{
			if (doShow)
			{
				_lastShownTime = Time.unscaledTime;
			}
			else
			{
				// make sure UI has been shown for a minimum
				if (Time.unscaledTime < _lastShownTime + 0.5f)
				{
					// A hide that comes too early is deferred: shown at 10.0 and hidden at 10.2,
					// Hide reruns after 0.31 s, which is just past the 0.5 s mark.
					TimeManager.InvokeRealtime(Hide, _lastShownTime + 0.51f - Time.unscaledTime);
					return;
				}
			}
			
			if (uiToggledEvent != null)
			{
				uiToggledEvent(doShow, content, onCancel);
			}
		}

		private static IEnumerator TimeoutCoroutine (int timeoutTime)
		{
			// The realtime wait makes the timeout ignore Time.timeScale.
			yield return new WaitForSecondsRealtime(timeoutTime);
			// The indicator is hidden before the timeout action runs.
			Hide();
			if (_timeoutAction != null)
			{
				_timeoutAction();
			}
		}
	}
}
