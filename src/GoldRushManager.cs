using System;
using System.Collections.Generic;
using CalriRio;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handles events of GoldRushWorldController and GoldRushWaveManager
/// </summary>
public static class GoldRushManager 
{
	public static bool isRunning { get; private set; }
	public static event UnityAction<bool> uiToggledEvent;

	public static event UnityAction<int,int> towerCountUpdateEvent;

	public static event UnityAction<int,int> waveUpdatedEvent;
	public static event UnityAction<int,int> waveProgressUpdatedEvent;

	/// <summary>
	/// Waves run 1..MAX_WAVES. Clearing the last wave leaves _waveNum at MAX_WAVES + 1, which is
	/// what hasClearedAllWaves tests.
	/// </summary>
	public const int MAX_WAVES = 100;

	public const int REQUIRED_TOWERS_COUNT = 2;

	public const int AMOUNT_COIN_BASE_REWARD = 1;

	const int MAX_TOWER_MULTIPLIER = 1;
	
	const string PREF_MAP_SEED_DATE_TIME = "MapSeedDate";
	const string PREF_BUILT_TOWERS = "RushBuiltTower";
	const string PREF_BUILT_TOWERS_USAGE = "RushBuiltTowerUsage";
	const string PREF_WAVE = "GoldRushWaveNum";
	
	static WaveManager _waveManager;
	
	static Dictionary<int, int> _usageDict = new Dictionary<int, int>();
	
	static bool _isLoop = false;

	/// <summary>
	/// Subscribes once, on first use of the class, and never unsubscribes. For that reason the
	/// handlers check isOn.
	/// </summary>
	static GoldRushManager () 
	{
		UICardInGameSlot.confirmBuiltEvent	+= OnTowerBuilt;
		Tower.towerDespawnedEvent += OnTowerDespawned;
	}

	public static bool hasClearedAllWaves 
	{
		get { return _waveNum > GoldRushManager.MAX_WAVES; }
	}

	public static bool isOn 
	{
		get { return WorldManager.currentWorldType == WorldType.GoldRush; }
	}

	public static bool hasReachedTowerLimit 
	{
		get { return Tower.count >= maxTowerCount; }
	}

	public static int maxTowerCount 
	{
		// One extra tower per cleared wave: wave 1 allows 2 and wave 5 allows 6. The
		// MAX_TOWER_MULTIPLIER branch applies only to a stored wave ≤ 0 (0 gives 3).
		get { return GoldRushManager.REQUIRED_TOWERS_COUNT + (_waveNum > 0 ? _waveNum - 1 : MAX_TOWER_MULTIPLIER); }
	}

	public static int requiredTowerCount 
	{
		get
		{
			// Towers still needed before a start. With 1 built it is 1, and with 5 built it is
			// clamped to 0.
			int reqCount = GoldRushManager.REQUIRED_TOWERS_COUNT - Tower.count;
			return Mathf.Clamp(reqCount, 0, GoldRushManager.REQUIRED_TOWERS_COUNT);
		}
	}

	static int _waveNum 
	{
		// Read and written straight through PlayerPrefs, so the wave survives restarts. It
		// defaults to 1.
		get { return PlayerPrefs.GetInt(PREF_WAVE, 1); }
		set { PlayerPrefs.SetInt(PREF_WAVE, value); }
	}

	/// <summary>
	/// Returns the map id, built from the date the map & towers are presisted from
	/// </summary>
	/// <returns>The map id.</returns>
	/// <param name="waveManager">Wave manager to reference.</param>
	/// <param name="spawnSavedTowers">If set to <c>true</c> spawn saved towers.</param>
	public static int Init (WaveManager waveManager, bool spawnSavedTowers = true) 
	{
		UIInGame.DoToggle();
		UIInGame.DoTogglePauseButton(false);
		UIInGame.DoToggleHomeButton();

		isRunning = false;

		GameManager.isInGame = true;
		
		ResetUI();
		
		CurrencyManager.ToggleUI(false);
		
		StateManager.Set(State.Game);
		
		UIClickDetection.ToggleAllowClick(true);
		
		_waveManager = waveManager;
		
		DateTime nowDate = DateTimeUtils.Now().Date;
		DateTime lastDate = nowDate;
		bool isNew = true;

		if (PlayerPrefs.HasKey(PREF_MAP_SEED_DATE_TIME))
		{
			lastDate = DateTimeUtils.GetPastPlayerPrefs(PREF_MAP_SEED_DATE_TIME);
			// The map is new only when today is later than the saved date. An earlier clock keeps
			// the saved map and towers.
			isNew = nowDate > lastDate;
		}

		if (isNew)
		{
			lastDate = nowDate;
			_waveNum = 1;
			DateTimeUtils.SetPlayerPrefs(PREF_MAP_SEED_DATE_TIME, lastDate);
		}
		
		// Delay and wait for the map to generate
		TimeManager.Start(WaitAndSetTowersCoroutine(isNew, spawnSavedTowers));
		
		UpdateWaveUI();
		
		if (uiToggledEvent != null) uiToggledEvent(true);

 		// Return the map id based on date
		return int.Parse(string.Format("{0:D2}{1:D2}{2:D2}", lastDate.Year, lastDate.Month, lastDate.Day));
	}

	static System.Collections.IEnumerator WaitAndSetTowersCoroutine (bool isNew, bool spawnSavedTowers = true) 
	{
		yield return null;
		yield return null;
		SetTowers(isNew, spawnSavedTowers);
	}

	/// <summary>
	/// Check if the map and towers are new. Load them if not new
	/// </summary>
	/// <param name="isNew">If set to <c>true</c> then everything is reset.",</param>
	static void SetTowers (bool isNew = true, bool spawnSavedTowers = true) 
	{
		_usageDict.Clear();

		if (isNew) 
		{
			_waveNum = 1;
			PlayerPrefs.DeleteKey(PREF_BUILT_TOWERS);
			PlayerPrefs.DeleteKey(PREF_BUILT_TOWERS_USAGE);

			FireTowerCountUpdatedEvent();
		}
		else 
		{
			// One array entry per built tower: [5, 5, 9] becomes {5: 2, 9: 1}. WriteUsage writes
			// the reverse.
			int[] towerIdArray = PlayerPrefsX.GetIntArray(PREF_BUILT_TOWERS_USAGE);
			foreach (int towerId in towerIdArray)
			{
				if (_usageDict.ContainsKey(towerId))
				{
					_usageDict[towerId]++;
				}
				else
				{
					_usageDict.Add(towerId, 1);
				}
			}
			
			if (PlayerPrefs.HasKey(PREF_BUILT_TOWERS))
			{
				// With spawnSavedTowers false, saved towers are not spawned but usage counts from
				// prefs are kept.
				if (spawnSavedTowers)
				{
					// Try to load our towers. If no towers exist, clear the usage dictionary
					if (!Tower.LoadAllTowers(PREF_BUILT_TOWERS, OnAllTowersLoaded))
					{
						_usageDict.Clear();
					}
				}
			}
			else 
			{
				_usageDict.Clear();
			}
		}
		
		CardManager.SetAllCardsInGameDeck();
	}

	static void OnAllTowersLoaded () 
	{
		UIStartButtons.UpdateStartButton();
		FireTowerCountUpdatedEvent();
	}
	
	/// <summary>
	/// Gets the amount of towers built of specific card
	/// </summary>
	public static int GetTowerUsage (int towerId) 
	{
		if (_usageDict.ContainsKey(towerId)) 
			return _usageDict[towerId];

		return 0;
	}

	public static bool CheckMaxTower () 
	{
		if (!hasReachedTowerLimit)
			return false;
		
		// Show max defenses message
		FloatingText ft = new FloatingText();
		ft.text = LocalizeUtils.Localize(TermCategory.Game, "Max defenses reached");
		ft.position = FloatingTextPosition.Middle;
		ft.duration = 2;
		ft.Show();
		return true;
	}

	static void OnTowerBuilt (int towerId, int usage) 
	{
		// Builds in other worlds are ignored.
		if (!isOn) 
		{
			return;
		}

		if (_usageDict.ContainsKey(towerId))
		{
			// The usage is replaced by the count passed in, not incremented.
			_usageDict[towerId] = usage;
		}
		else
		{
			_usageDict.Add(towerId, usage);
		}
		
		UIStartButtons.UpdateStartButton();
		Tower.SaveAllTowers(PREF_BUILT_TOWERS);

		if (_usageDict.Count > 0)
		{
			// Write the tower usage that was changes
			WriteUsage();
		}
		
		FireTowerCountUpdatedEvent();
	}
	
	static void OnTowerDespawned (Tower tower) 
	{
		if (!isOn) 
		{
			return;
		}
		
		// Get the old count
		if (_usageDict.ContainsKey(tower.cardId))
		{
			int count = _usageDict[tower.cardId];
			count--;
			// Keeps the count ≥ 0. A zero entry stays in the dictionary and writes no array
			// entries.
			count = Mathf.Clamp(count, 0, count);
			
			_usageDict[tower.cardId] = count;
			
			// Write the tower usage that was changes
			WriteUsage();
		}
		
		// Save all remaining towers
		Tower.SaveAllTowers(PREF_BUILT_TOWERS);
		
		FireTowerCountUpdatedEvent();

		// While a wave runs, the start button and deck are not refreshed.
		if (isRunning) return;
            
		UIStartButtons.UpdateStartButton();
        CardManager.SetAllCardsInGameDeck();
	}

	public static void RemoveAllTowers () 
	{
		// Remove game pieces and save them again
		Tower.DespawnAll();
		_usageDict.Clear();
		
		WriteUsage();
		Tower.SaveAllTowers(PREF_BUILT_TOWERS);
	}

	/// <summary>
	/// Writes the usage from the Dictionary into PlayerPrefs
	/// </summary>
	static void WriteUsage () 
	{
		List<int> towerArray = new List<int>();
		
		foreach (KeyValuePair<int, int> kvp in _usageDict) 
		{
			int cardId = kvp.Key;
			for (int i=0; i<kvp.Value; i++)
			{
				towerArray.Add(cardId);
			}
		}
		
		PlayerPrefsX.SetIntArray(PREF_BUILT_TOWERS_USAGE, towerArray.ToArray());
	}

	static void FireTowerCountUpdatedEvent () 
	{
		if (GoldRushManager.towerCountUpdateEvent != null)
			GoldRushManager.towerCountUpdateEvent(Tower.count, maxTowerCount);
	}

	/// <summary>
	/// Starts the game.
	/// </summary>
	/// <param name="isLoop"><c>true</c> then start a new wave when wave is complete then try to start a new wave," 
	/// <c>false</c> then stop when wave is complete.",</param>
	public static void StartGame (bool isLoop) 
	{
		if (_waveManager == null)
		{
			Debug.LogErrorFormat("GoldRushManager waveManager was not referenced. Init should be called first before starting the Wave!");
			return;
		}

		if (hasClearedAllWaves)
		{
			ClearedAllWavesMessage();
			return;
		}

		// Play sfx & music
		isRunning = true;
		_isLoop = isLoop;
		SoundManager.PlayConnection("Battle");
		
		UIInGame.DoToggleHomeButton(false);
		UIInGame.DoTogglePauseButton();
		
		UITowerControl.DoHideBaseCards();
		UIStartButtons.HideAllButtons();
		
		UIClickDetection.ToggleAllowClick(false);
		
		// The wave manager reads the wave number from the static currentWave, not from here.
		WaveManager.currentWave = _waveNum;
		_waveManager.StartGenerating();
	}
	
	/// <summary>
	/// Used by GoldRushDrop
	/// </summary>
	/// <returns>The number of coins.</returns>
	public static BaseItem GetRewardItem () 
	{
		// The reward is the wave number, at least 1: wave 7 pays 7 coins. It is fetched when the
		// chest is attached, before _waveNum increments.
		int coin = Mathf.Clamp(_waveNum, 1, _waveNum);
		return new CoinItem(coin);
	}

	/// <summary>
	/// Called by GoldRushWaveManager
	/// </summary>
	public static void OnCurrentWaveCompleted () 
	{
		SoundManager.PlayConnection("Main");
		
		// Launch fireworks
		FireworkLauncher.LaunchFirework(Mathf.CeilToInt(3f * _waveNum / 100f));
		
		House.InitInstance();
		
		GoldRushDrop.OpenGoldRushChest();
		
		_waveNum++;
		
		UpdateWaveUI();
		FireTowerCountUpdatedEvent();
		
		// Receives the already incremented number, i.e. the next wave.
		GameAnalyticsManager.CompleteGoldRush(_waveNum);

		foreach (Tower tower in Tower.towerList)
		{
			GameAnalyticsManager.LogGoldRushTower(_waveNum, tower.cardId);
		}
		
		// In loop mode the next wave starts at once, from inside the last enemy's death handling.
		if (!hasClearedAllWaves && _isLoop)
		{
			// Restart the battle
			StartGame(_isLoop);
		}
		else 
		{
			UIInGame.DoToggleHomeButton();
			UIInGame.DoTogglePauseButton(false);

			isRunning = false;
			CardManager.SetAllCardsInGameDeck();
			
			// If all waves were cleared, then display a msg
			if (hasClearedAllWaves)
			{
				ClearedAllWavesMessage();
			}

			UIClickDetection.ToggleAllowClick(true);
		}
	}

	static void ClearedAllWavesMessage () 
	{
		Message msg = new Message();
		msg.title = LocalizeUtils.Localize(TermCategory.Message, "All Cleared!");
		msg.content = LocalizeUtils.LocalizeFormat(TermCategory.Message, "You have cleared all waves for today, come back tomorrow.");
		msg.Show();
	}
	
	/// <summary>
	/// Reset the UI. Used in Init and BackToHome
	/// </summary>
	static void ResetUI () 
	{
		UIInGame.DoToggleTopLeft();
		
		EnemyManager.HideNewEnemy();
		
		UpdateWaveUI();
	}

	/// <summary>
	/// When we press the home button, reward is lost
	/// </summary>
	public static void BackToHome () 
	{
		SoundManager.PlayConnection("Main");

		isRunning = false;
		
		GoldRushDrop.DestroyChest();
		
		// Requires Init to have set _waveManager.
		_waveManager.StopGenerating();
		
		EnemyGenerator.DespawnAll();
		
		UIInGame.DoToggle(false, false);
		UIInGame.DoToggleHomeButton(false);
		UIInGame.DoTogglePauseButton();
		UIInGame.DoTogglePause(false);
		UIInGame.DoToggleTopLeft();

		StateManager.Set(State.MainMenu);
		GameManager.isInGame = false;

		WorldManager.GoHometown();
		CurrencyManager.ToggleUI();

		GameSpeedManager.ResetGameSpeed();

		Tower.DespawnAll(false);

		if (uiToggledEvent != null) uiToggledEvent(false);
	}

	static void UpdateWaveUI () 
	{
		if (!hasClearedAllWaves)
		{
			FloatingText ft = new FloatingText();
			ft.text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Wave: {0}", _waveNum);
			ft.duration = 10;
			ft.ShowOnTop();
		}

		// After all waves are cleared, this reports MAX_WAVES rather than MAX_WAVES + 1.
		if (waveUpdatedEvent != null) waveUpdatedEvent(hasClearedAllWaves ? MAX_WAVES : _waveNum, MAX_WAVES);

		// Progress counts cleared waves: _waveNum 4 shows 3, capped at MAX_WAVES.
		int showedWaveNo = Mathf.Clamp(_waveNum - 1, 0, MAX_WAVES);
		if (waveProgressUpdatedEvent != null) waveProgressUpdatedEvent(showedWaveNo, MAX_WAVES);
	}
}
