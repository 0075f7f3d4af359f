/*
 * Owns the sea spawn points and adds sea enemies on top of the regular waves. Awake caches the
 * transform and GameObject in static fields so the static helpers work without an instance
 * reference. Start subscribes to the wave, AR block and AR toggle events and registers the spawn
 * points as sea waypoints. Each new wave restarts one coroutine on TimeManager, which picks how
 * many sea enemies to spawn from the wave number and map. WaveManager also gets sea spawn indexes
 * and positions through the static methods.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using CalriRio;

public class SeaEnemySpawner : CalriRio.Singleton<SeaEnemySpawner>
{
	[SerializeField]
	Transform[] spawnPoints;

	[SerializeField]
	Vector3 _parentWorldOffset = new Vector3(0f, 1f, 0f);

	[SerializeField]
	int _normalEnemyId = 15;

    [SerializeField]
    int _bossEnemyId = 31;
	/// <summary>
	/// When set, every random spawn index resolves to the first spawn point.
	/// </summary>
	static bool isShipLureOn = false;

    static Transform _myTF;
	static GameObject _myGO;

	static EnemyData _normalEnemyData;
    static EnemyData _bossEnemyData;

    static IEnumerator _spawnEnemyIEnumerator;

    protected override void Awake()
    {
        base.Awake();

        _myTF = transform;
        _myGO = gameObject;
    }

	void Start()
	{
		WaveManager.newWaveGeneratedEvent += OnNewWaveGenerated;
		RealityMapper.blockGenerationStartedEvent += OnARBlockGenerationStarted;
		ARKitManager.arToggledEvent += ARModeToggled;

		_normalEnemyData = EnemyDatabase.GetData(_normalEnemyId);
        _bossEnemyData = EnemyDatabase.GetData(_bossEnemyId);

		WaypointManager.SetSeaWaypoints(this.spawnPoints.ToList());
		SetWaypoints();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		WaveManager.newWaveGeneratedEvent -= OnNewWaveGenerated;
		RealityMapper.blockGenerationStartedEvent -= OnARBlockGenerationStarted;
		ARKitManager.arToggledEvent -= ARModeToggled;
	}

	void ARModeToggled(bool isOn)
	{
		SetWaypoints();
		// Shown when AR turns off and hidden when it turns on, subject to the in-game rule in
		// Toggle.
		Toggle(!isOn);
	}

	void OnARBlockGenerationStarted()
	{
		Toggle(true);
	}

	public static void SetWaypoints()
	{
		if (s_InstanceExists)
		{	
			WaypointManager.SetSeaWaypoints(s_Instance.spawnPoints.ToList());
		}
	}

	/// <summary>
	/// Runs before WaveManager increments currentWave, so the coroutine reads the wave being
	/// generated. Hometown maps below 8, the Whale world and the Endless world get no extra sea
	/// enemies.
	/// </summary>
	static void OnNewWaveGenerated()
	{
		if (WorldManager.currentWorldType == WorldType.Hometown && HometownManager.currentMapId < 8)	return;
		if (WorldManager.currentWorldType == WorldType.Whale)								return;
		if (WorldManager.currentWorldType == WorldType.Endless)								return;

		// Stopping the previous coroutine first keeps at most one spawn sequence running.
		TimeManager.Stop(_spawnEnemyIEnumerator);
		_spawnEnemyIEnumerator = SpawnEnemyCoroutine();
		TimeManager.Start(_spawnEnemyIEnumerator);
	}

	public static void StopSpawning()
	{
		TimeManager.Stop(_spawnEnemyIEnumerator);
		_spawnEnemyIEnumerator = null;
	}

	static IEnumerator SpawnEnemyCoroutine()
	{
		int wave = WaveManager.currentWave;
		int enemyCount = 0;

		// From map 75 on, a single boss spawns on waves 10, 17, 24 and so on, meaning waves above
		// 8 whose remainder mod 7 is 3; other waves get nothing.
		if (HometownManager.currentMapId >= 75)
		{
			if (wave > 8 && wave %7 == 3)
			{
				int posIdx = GetRandomPositionIndex();
				Vector3 pos = GetSpawnPosition(posIdx);

                EnemyData spawnData = _normalEnemyData;
                if (s_InstanceExists)
                {
                    spawnData = EnemyDatabase.GetData(s_Instance._bossEnemyId);
                }

				EnemyGenerator.Spawn(spawnData, pos, -1, posIdx);
			}
		}
		else 
		{
			// Order matters: wave 9 gets one enemy even on hometown maps up to 8, which otherwise
			// get none. Example: wave 13 gives one, wave 15 gives two, wave 16 gives none and wave
			// 20 gives one.
			if (wave == 9) {
				enemyCount = 1;
			} else if ((WorldManager.currentWorldType == WorldType.Hometown && HometownManager.currentMapId <= 8)) {
				// chill
			} else if (wave > 11 && wave < 15) {
				enemyCount = 1;
			} else if (wave == 15 || wave == 18 || wave == 23) {
				enemyCount = 2;
			} else if (wave >= 20) {
				enemyCount = 1;
			}

			int posIndex = GetRandomPositionIndex();
			Vector3 pos = GetSpawnPosition(posIndex);

			if (enemyCount > 0)
			{
				// The 20 seconds are split between spawns, so two enemies come 10 s apart, both at
				// the same spawn point.
				WaitForSeconds wait = new WaitForSeconds(20f / enemyCount);

				for (int i = 0; i < enemyCount; ++i)
				{
					EnemyGenerator.Spawn(_normalEnemyData, pos, -1, posIndex);
					yield return wait;
				}
			}
		}
	}

	public static void ToggleLure(bool b)
	{
		isShipLureOn = b;
	}

	/// <summary>
	/// Returns 0 when the lure is on or no instance exists; otherwise returns a uniform random
	/// index into the spawn points.
	/// </summary>
	public static int GetRandomPositionIndex()
	{
		if (isShipLureOn || !s_Instance)
		{
			return 0;
		}
		else
		{
			return Random.Range(0, s_Instance.spawnPoints.Length);
		}
	}

	public static Vector3 GetSpawnPosition(int index)
	{
		if (s_InstanceExists)
		{
			// Out-of-range indexes are logged and fall back to the first spawn point; with no
			// instance, a scaled point 10 units up is returned.
			if (index < 0 || index >= s_Instance.spawnPoints.Length )
			{
				Debug.LogFormat("SeaWaveManager.GetSpawnPosByIndex - index:{0} is out of Bounds spawnPointLength:{1}" , index, s_Instance.spawnPoints.Length );

				return s_Instance.spawnPoints[0].position;
			}
			return s_Instance.spawnPoints[index].position;
		}

		return MapContainer.Scale(Vector3.up * 10f);
	}

	public Vector3 GetRandomPosition()
	{
		// An empty spawn array logs an error and returns a point 100 units up rather than indexing
		// into it.
		if (spawnPoints.Length > 0)
		{
			if (isShipLureOn)
			{
				return spawnPoints[0].position;
			}
			else
			{
				return spawnPoints[Random.Range(0, spawnPoints.Length)].position;
			}
		}
		else
		{
			Debug.LogError("No spawn point set for water");
			return Vector3.up * 100f;
		}
	}

	public static void SetPosition(float x, float y, float z)
	{
		SetPosition(new Vector3(x, y, z));
	}

	public static void SetPosition(Vector3 pos)
	{
		// Relies on the transform cached in Awake, so Awake must have run before this is called.
		_myTF.localPosition = pos;
	}

	public static void SetScale(float x, float y, float z)
	{
		SetScale(new Vector3(x, y, z));
	}

	public static void SetScale(Vector3 scale)
	{
		_myTF.localScale = scale;
	}

	public static void Toggle(bool isShown)
	{
		// Hiding is refused while AR is on during a game; the null check covers calls made before
		// Awake or after the object is destroyed.
		if (!isShown && ARKitManager.isOn && GameManager.isInGame)
		{
			return;
		}
		
		if (_myGO != null)
		{
			_myGO.SetActive(isShown);
		}
	}
}
