/*
 * Base driver for timed enemy waves, reached through one static instance set by SetInstance.
 * StartGenerating resets the wave counter and arms a timer. Whenever the timer passes, FixedUpdate
 * calls GenerateNewWave, which raises events, spawns the wave through the subclass's GetDifficulty
 * and GenerateWave, and schedules the next wave. After the last wave it stops, then waits for the
 * field to clear before setting stars and ending the game. The wave counter and events are static
 * and shared with listeners such as the sea spawner.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using CalriRio;

public abstract class WaveManager : MonoBehaviour
{
	//====================================================================================================
	// Attributes
	//====================================================================================================
	protected const float BONUS_WAVE_MULTI = 1.25f;
	protected const float MADNESS_WAVE_MULTI = 1.6f;
	const float WAVE_BUFFER_SECODNDS = 8f; 

	protected static WaveManager _instance;

	[SerializeField]
	protected bool _debugMode;

	[SerializeField]
	protected float _waveDuration = 10f;

	[SerializeField]
	protected float _waveStartDelay = 5f;

	public static event UnityAction<int, int> waveChangedEvent;

	public static event UnityAction newWaveGeneratedEvent;

	public static ObscuredInt currentWave = 1;
	public static int maxWaves = 10;

	protected float _nextWaveTime;

	protected bool _isGenerationStarted;

	IEnumerator showGameStartCoroutine;

	public static bool onMaxWave
	{
		get
		{
			return currentWave >= maxWaves;
		}
	}

	protected float waveStartDelay
	{
		get
		{
			// hack
			if (WorldManager.currentMapId == 1)
			{
				return 5f;
			}

			return _waveStartDelay; 
		}
	}

	float _lastSpawnEnemyTime;
	
	void FixedUpdate()
	{
		if (_isGenerationStarted && Time.time > _nextWaveTime)
		{
			GenerateNewWave();
		}
	}

	public static void SetInstance(WaveManager waveManager)
	{
		if (waveManager != null)
		{
			_instance = waveManager;
		}
	}

	public static void DoStartGenerating()
	{
		if (_instance != null)
		{
			_instance.StartGenerating();
		}
	}

	public virtual void StartGenerating()
	{
		_isGenerationStarted = true;

		// Seeding by map id makes the random wave choices repeat the same way on each map.
		Random.InitState(HometownManager.currentMapId);
		
		currentWave = 1;

		_nextWaveTime = Time.time + waveStartDelay;

		// The start message appears 3 seconds before the first wave; with a 5 s delay it shows at
		// 2 s.
		showGameStartCoroutine = ShowGameStartCoroutine(Mathf.Max(0f, waveStartDelay - 3f));
		StartCoroutine(showGameStartCoroutine);

		BuffManager.ResetBuff();
	}

	IEnumerator ShowGameStartCoroutine(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		new FloatingText(){
            text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Enemy approaching!"),
			duration = 5f,
		}.ShowOnTop();
	}

	public static void DoStopGenerating()
	{
		if (_instance != null)
		{
			_instance.StopGenerating();
		}
	}

	public virtual void StopGenerating()
	{
		_isGenerationStarted = false;

		StopAllCoroutines();
	}

	public static List<EnemyData> DoGetMapEnemyDataList()
	{
		if (_instance != null)
		{
			return _instance.GetMapEnemyDataList();
		}

		return new List<EnemyData>();
	}

	/// <returns>0~1</returns>
	public static float GetFirstWaveIncomingPercentage()
	{
		float pct = 1f;

		if (_instance != null)
		{
			// Falls from 1 at the start to 0 when the first wave fires; with no instance it stays
			// at 1.
			pct = (_instance._nextWaveTime - Time.time)/_instance.waveStartDelay;
		}

		return pct;
	}

	public virtual List<EnemyData> GetMapEnemyDataList()
	{
		return DatabaseManager.GetDatas<EnemyData>();
	}

	public static void StartNextWave()
	{
		if (_instance != null)
		{
			// Moving the timer to now makes the next FixedUpdate generate the wave at once.
			_instance._nextWaveTime = Time.time;

			_instance.StopCoroutine(_instance.showGameStartCoroutine);
		}
	}

	public static void DoGenerateNewWave()
	{
		if (_instance != null)
		{
			_instance.GenerateNewWave();
		}
	}

	protected virtual bool GenerateNewWave()
	{
		if (!_isGenerationStarted)	return false;

		// Cancels the previous wave's coroutines, including deferred spawns and the start message.
		StopAllCoroutines();

		// After the last wave the counter has passed maxWaves, so it is clamped back and
		// generation stops. The clear check starts after StopGenerating so that StopAllCoroutines
		// does not cancel it.
		if (maxWaves > 0 && currentWave > maxWaves)
		{
			currentWave = maxWaves;
			StopGenerating();

			StartCoroutine(CheckAllClearCoroutine());
            
			return false;
		}

		ShowWaveChangeEffect();

		float waveMultiplier = GetWaveMultiplier();

		// The event fires before the counter is incremented, so listeners see the wave being
		// generated.
		if (newWaveGeneratedEvent != null)
		{
			newWaveGeneratedEvent();	
		}

		int difficulty = GetDifficulty(waveMultiplier);
		GenerateWave(difficulty);
        
		BuffManager.UpdateBuff(difficulty);

		IncrementCurrentWave();

		// The next wave comes after the wave duration plus an 8 second buffer, which is 18 s with
		// the default 10 s duration.
		_nextWaveTime = Time.time + _waveDuration + WAVE_BUFFER_SECODNDS;

		return true;
	}

	protected virtual void ShowWaveChangeEffect()
	{
		// With 10 waves, wave 10 is the madness wave and sets the star count to 2, wave 9 is the
		// bonus wave and sets it to 1, and wave 8 shows the final wave message.
		if (currentWave == maxWaves)
		{
			new FloatingText(){
                text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Madness wave!"),
				duration = 10f,
			}.ShowOnTop();
			WorldManager.SetCurrentMapStarCount(2);
		
			SoundManager.PlaySFX("AUDIENCE_CHEERS");

			if (HometownManager.unlockedMapCount >= UIEnding.LEVEL_COUNT_REPLACE_OK_TO_SHARE && !ARKitManager.isOn)
			{
				ScreenshotCamera.TakeScreenshot(3f);
			}
		}
		else if (currentWave == maxWaves-1)
		{
			new FloatingText(){
                text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Bonus wave!"),
				duration = 10f,
			}.ShowOnTop();

			WorldManager.SetCurrentMapStarCount(1);
			SoundManager.PlaySFX("AUDIENCE_CHEERS");
			SoundManager.PlayConnection("Victory");
		}
		else if (currentWave == maxWaves - 2)
		{
			new FloatingText(){
				text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Final wave!"),
				duration = 10f,
			}.ShowOnTop();
		}
		else
		{
			new FloatingText(){
                text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Wave: {0}", currentWave),
				duration = 10f,
			}.ShowOnTop();
		}
	}

	protected virtual float GetWaveMultiplier()
	{
		float multi = 1f;

		// The madness wave gets a 1.6 multiplier and the bonus wave 1.25; all other waves use 1.
		if (currentWave == maxWaves)
		{
			multi = MADNESS_WAVE_MULTI;
		}
		else if (currentWave == maxWaves - 1)
		{
			multi = BONUS_WAVE_MULTI;
		}
		return multi;
	}

	protected virtual void IncrementCurrentWave()
	{
		if (waveChangedEvent != null)
		{
			// Listeners receive the wave just generated, before the counter moves on.
			waveChangedEvent(currentWave, maxWaves);
		}

        currentWave++;
	}

	protected IEnumerator CheckAllClearCoroutine()
	{
		// Polls every 0.2 s until all enemies are gone or the game ends; only a full clear earns 3
		// stars, otherwise the count is 2.
		while (!EnemyCounter.IsAllEnemyClear() && GameManager.isInGame)
		{
			yield return new WaitForSeconds(0.2f);
		}

		bool got3Stars = EnemyCounter.IsAllEnemyClear();

		if (GameManager.isInGame)
		{
			WorldManager.SetCurrentMapStarCount(got3Stars ? 3 : 2);
		}

		SoundManager.PlaySFX("AUDIENCE_CHEERS");

		if (got3Stars)
		{
		    // A 3-star clear waits fireWorks3Count seconds before ending the game.
		    yield return new WaitForSeconds(FireworkLauncher.fireWorks3Count);
		}

		if (GameManager.isInGame)
		{
			GameManager.EndGame();
		}
	}

	protected abstract int GetDifficulty(float waveMultiplier);

	public abstract void GenerateWave(int difficulty);	

	protected abstract IEnumerator GenerateWaveCoroutine(EnemyWaveData ewd);

	protected virtual Enemy SpawnEnemy(EnemyData eData, bool avoidTooNear = true)
	{
		Vector3 pos;
		int pathIndex = 0;
		int startingWaypointIndex = 0;

		// Sea enemies use sea spawn points with path -1. Air enemies spawn near the air spawn
		// point with integer offsets from -2 to 1. All others use alternating ground spawn points.
		switch(eData.type)
		{
			case EnemyType.Sea:
				startingWaypointIndex = SeaEnemySpawner.GetRandomPositionIndex();
				pathIndex = -1;
				pos = SeaEnemySpawner.GetSpawnPosition(startingWaypointIndex);
				break;
	
			case EnemyType.Air:
				pos = AirEnemySpawnPoint.position + new Vector3(Random.Range(-2,2), 0f, Random.Range(-2,2));
				break;

			default:
					if (avoidTooNear && !eData.ignoreTooNearCheck)
					{
						// Ground spawns are kept at least 0.65 s apart: a spawn 0.4 s after the
						// last one is deferred by 0.25 s and returns null.
						if (_lastSpawnEnemyTime > Time.time - 0.65f)
						{
							StartCoroutine(WaitAndSpawnEnemyCoroutine(eData, 0.65f - (Time.time - _lastSpawnEnemyTime)));
							return null;
						}
						_lastSpawnEnemyTime = Time.time;
					}
					pos = EnemySpawnPointManager.GetAlternatingSpawnPointPosition(out pathIndex);
					break;
		}

		if (_debugMode)
		{
			Debug.LogFormat("{0}:SpawnEnemy - eData={1}, pos={2}, pathIndex={3}, startingWaypointIndex={4}, TIme.time={5})", GetType(), eData, pos, pathIndex, startingWaypointIndex, Time.time);
		}
        
		return EnemyGenerator.Spawn(eData, pos, pathIndex, startingWaypointIndex);
	}

	IEnumerator WaitAndSpawnEnemyCoroutine(EnemyData eData, float seconds)
	{
        yield return new WaitForSeconds(seconds);
		// The deferred call goes through the spacing check again.
		SpawnEnemy(eData);
	}
}
