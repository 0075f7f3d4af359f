using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
	/// <summary>
	/// Coroutines and delayed calls for static code, run by a hidden object that survives scene
	/// loads and is made again on the next call if it was destroyed.
	/// </summary>
	public static class TimeManager
	{
		private class Runner : MonoBehaviour
		{
		}

		private static Runner _runner;

		private static Runner runner
		{
			get
			{
				if (_runner == null)
				{
					GameObject go = new GameObject("TimeManager");
					go.hideFlags = HideFlags.HideInHierarchy;
					Object.DontDestroyOnLoad(go);
					_runner = go.AddComponent<Runner>();
				}
				return _runner;
			}
		}

		public static Coroutine Start(IEnumerator routine)
		{
			return runner.StartCoroutine(routine);
		}

		/// <summary>
		/// Stops a routine given to Start; a null one is ignored.
		/// </summary>
		public static void Stop(IEnumerator routine)
		{
			if (routine != null && _runner != null)
			{
				_runner.StopCoroutine(routine);
			}
		}

		/// <summary>
		/// Calls the action after the given seconds of scaled game time.
		/// </summary>
		public static void Invoke(UnityAction action, float seconds)
		{
			Start(InvokeCoroutine(action, new WaitForSeconds(seconds)));
		}

		/// <summary>
		/// Calls the action after the given seconds of real time, whatever the time scale.
		/// </summary>
		public static void InvokeRealtime(UnityAction action, float seconds)
		{
			Start(InvokeCoroutine(action, new WaitForSecondsRealtime(seconds)));
		}

		public static void CallOnNextFrame(UnityAction action)
		{
			Start(InvokeCoroutine(action, null));
		}

		private static IEnumerator InvokeCoroutine(UnityAction action, object wait)
		{
			yield return wait;
			action();
		}
	}
}
