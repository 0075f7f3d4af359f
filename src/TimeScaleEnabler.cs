/*
 * Forces normal time scale while enabled and restores the earlier scale when disabled.
 */
using UnityEngine;

public class TimeScaleEnabler : MonoBehaviour
{
	private float _lastTimeScale;

	private void OnEnable()
	{
		_lastTimeScale = Time.timeScale;
		Time.timeScale = 1f;
	}

	private void OnDisable()
	{
		Time.timeScale = _lastTimeScale;
	}
}
