/*
 * Drives the in-game progress display. Gold rush worlds show the wave bar without star holders,
 * endless worlds swap the bar for an "x" score label, and other worlds show the bar with star
 * markers. World changes choose the layout, wave and gold rush events refresh the bar, and game
 * start clears bar and stars. The layout chosen by OnWorldChanged decides how ShowStars reads each
 * later count.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UIProgress : MonoBehaviour
{
	#region VARIABLES
	[SerializeField]
	private UIProgressBar _progressBar;
	[SerializeField]
	private GameObject[] _starHolderGOs;
	[SerializeField]
	private GameObject[] _starGOs;
	[SerializeField]
	private UILabel _endlessScoreLabel;
	#endregion

	private void Awake()
	{
		WorldManager.worldChangedEvent += OnWorldChanged;
		WorldController.starCountUpdatedEvent += ShowStars;
		WaveManager.newWaveGeneratedEvent += UpdateProgress;
		GameManager.gameStartedEvent += ResetProgress;
		GoldRushManager.waveProgressUpdatedEvent += UpdateProgress;
	}

	private void OnDestroy()
	{
		WorldManager.worldChangedEvent -= OnWorldChanged;
		WaveManager.newWaveGeneratedEvent -= UpdateProgress;
		WorldController.starCountUpdatedEvent -= ShowStars;
		GameManager.gameStartedEvent -= ResetProgress;
		GoldRushManager.waveProgressUpdatedEvent -= UpdateProgress;
	}

	private void OnWorldChanged(WorldItem worldItem)
	{
		switch (worldItem.worldType)
		{
		case WorldType.GoldRush:
			_progressBar.gameObject.SetActive(true);
			_endlessScoreLabel.gameObject.SetActive(false);
			ToggleAllStarHolders(false);
			break;
		case WorldType.Endless:
			_progressBar.gameObject.SetActive(false);
			_endlessScoreLabel.gameObject.SetActive(true);
			_endlessScoreLabel.text = "x0";
			break;
		default:
			_progressBar.gameObject.SetActive(true);
			_endlessScoreLabel.gameObject.SetActive(false);
			ToggleAllStarHolders(true);
			break;
		}
	}

	private void UpdateProgress()
	{
		UpdateProgress((int)WaveManager.currentWave, WaveManager.maxWaves);
	}

	private void UpdateProgress(int wave, int maxWave)
	{
		// An unbounded wave count is capped at 500 so the bar still moves; for example, wave 50
		// then fills 50/500 = 0.1.
		if (maxWave == int.MaxValue)
		{
			maxWave = 500;
		}

		// The float cast avoids integer division, which would keep the bar at 0 until the final
		// wave.
		_progressBar.value = wave / (float)maxWave;
	}

	private void ShowStars(int i)
	{
		// An active bar marks a star world; otherwise the count is the endless score and goes to
		// the label, so 7 shows "x7".
		if (_progressBar.gameObject.activeSelf)
		{
			if(i == 1 && _starGOs.Length >= 1)
			{
				_starGOs[0].SetActive(true);
			}
			else if(i == 2 && _starGOs.Length >= 2)
			{
				_starGOs[1].SetActive(true);
			}
			else if(i == 3 && _starGOs.Length >= 3)
			{
				_starGOs[2].SetActive(true);
			}
			else if(i == 0)
			{
				ResetProgress();
			}
		}
		else
		{
			_endlessScoreLabel.text = string.Format("x{0}", i);
		}
	}

	private void ResetProgress()
	{
		_progressBar.value = 0;
		// Only the filled stars are hidden; the star holders keep whatever OnWorldChanged set.
		foreach (var go in _starGOs)
		{
			go.SetActive(false);
		}
	}

	private void ToggleAllStarHolders(bool doShow)
	{
		foreach(var go in _starHolderGOs)
		{
			go.SetActive(doShow);
		}
	}
}
