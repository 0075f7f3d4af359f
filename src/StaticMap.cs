/*
 * Describes one prebuilt level: its start position, waypoint path in walking order, house,
 * restricted land and enemy waves. Enabling the map makes it the active map, points the enemy
 * spawn point at its start, builds the waypoint path, sets up the house and subscribes to the
 * game-end and prop-disabled events; disabling it clears the active map and unsubscribes. Props
 * that disable during play are collected and reset together when the game ends. The static helpers
 * act on whichever map was enabled most recently.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;

public class StaticMap : MonoBehaviour
{
	/// <summary>
	/// IsUnconventional treats an id as unconventional when it appears in either list; for example,
	/// 25 or 40 gives true and 41 gives false.
	/// </summary>
	public static readonly List<int> unconventionalMap1List = 
		new List<int>{25, 48};
	public static readonly List<int> unconventionalMap2List = 
		new List<int>{40};

	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it refers to the map enabled last.
	/// </summary>
	public static StaticMap activeStaticMap;

	public Transform startPoint;
	/// <summary>
	/// Keeps values that were serialized under the earlier field name.
	/// </summary>
	[FormerlySerializedAs("_mapNum")]
	public int mapId;
	[SerializeField]
	bool _useStaticCards = false;
	public int totalStep;
	public int width;
	public int length;
	public int startCoins;
	public int[] fixedSelectCards;
	public Vector3 defaulStartPos = Vector3.zero;
	[SerializeField]
	List<Waypoint> _wayPoints = new List<Waypoint>();
	[SerializeField]
	Vector2 _setTargetView = Vector2.zero;
	[SerializeField]
	List<Transform> _restrictedLandList = new List<Transform>();

	public Wave[] waves;

	/// <summary>
	/// Cached on the first enable, where it is found among children including inactive ones.
	/// </summary>
	House _myHouse;

	/// <summary>
	/// Props that raised propDisabledEvent since the last reset, each held once.
	/// </summary>
	List<Prop> propList = new List<Prop>();

	public Vector3 startPos
	{
		get
		{
			// Falls back to defaulStartPos when no start Transform is assigned.
			if (startPoint != null)
				return startPoint.position;

			return defaulStartPos;
		}
	}

	public bool useStaticCards
	{
		get { return _useStaticCards; }
	}

	#region Lifecycle
	void OnEnable()
	{
		EnemySpawnPointManager.SetSpawnPointPosition(startPos);
		activeStaticMap = this;

		GameManager.postGameEndedEvent += Reset;
		Prop.propDisabledEvent += RegisterProp;

		SetPath();

		// If there is no House child, House keeps whatever instance it already had, but
		// InitInstance and ResetInstance still run.
		if (_myHouse == null)
			_myHouse = GetComponentInChildren<House>(true);

		if (_myHouse != null)
			House.SetInstance(_myHouse);

		House.InitInstance();
		House.ResetInstance();
	}
	/// <summary>
	/// Unsubscribing here stops a disabled map from resetting props or registering new ones.
	/// </summary>
	void OnDisable()
	{
		activeStaticMap = null;

		GameManager.postGameEndedEvent -= Reset;
		Prop.propDisabledEvent -= RegisterProp;
	}
	void SetPath()
	{
		// Selection sort: each pass picks the lowest-index child not yet in the list, so indices
		// 2, 0, 1 are added as 0, 1, 2. On later enables the already filled list is reused as it
		// is.
		if (_wayPoints == null || _wayPoints.Count <= 0)
		{
			Waypoint[] waypoints = GetComponentsInChildren<Waypoint>();
			for (int i = waypoints.Length, j = 0; j < i; j++)
			{
				Waypoint waypoint = waypoints[j];
				foreach (Waypoint wp in waypoints)
				{
					if (_wayPoints.Contains(wp))
						continue;

					if (_wayPoints.Contains(waypoint) || waypoint.index > wp.index)
						waypoint = wp;
				}

				_wayPoints.Add(waypoint);
			}
		}

		// Init runs before the positions and the static waypoints are added.
		WaypointManager.Init();

		foreach (Waypoint waypoint in _wayPoints)
			WaypointManager.AddWaypoint(waypoint.transform.position);

		WaypointManager.AddStaticWaypoints(_wayPoints);
	}
	/// <summary>
	/// Runs after each game ends: it resets the house and every registered prop, skips props that
	/// were destroyed, then clears the list.
	/// </summary>
	void Reset()
	{
		House.ResetInstance();

		for (int i = 0; i < propList.Count; i++)
		{
			Prop prop = propList[i];
			if (prop == null)
				continue;

			prop.Reset();
		}
		propList.Clear();
	}
	/// <summary>
	/// Handler for Prop.propDisabledEvent; a prop that is already registered is ignored.
	/// </summary>
	void RegisterProp(Prop prop)
	{
		if (propList.Contains(prop))
			return;

		propList.Add(prop);
	}
	#endregion
	public int maxWave
	{
		get
		{
			return waves.Length;
		}
	}
	/// <summary>
	/// Waves are numbered from 1, so index 1 returns waves[0]. An index of 0 or less, or past the
	/// end, logs an error and returns the last wave; with 3 waves, index 5 gives waves[2].
	/// </summary>
	public Wave GetWave(int index)
	{
		if (index <= 0 || index > waves.Length)
		{
			Debug.LogError("StaticMap->GetWave() index INVALID.");
			return waves[waves.Length - 1];
		}
		return waves[index - 1];
	}

	public static void SetStartingRotation()
	{
		if (activeStaticMap == null || activeStaticMap._setTargetView == Vector2.zero)
			return;

		GE_OrbitCamera.SetOrbit(activeStaticMap._setTargetView, 70);
	}
	/// <summary>
	/// True only when there is an active map, its object is active in the hierarchy, and the
	/// Transform is in its restricted land list.
	/// </summary>
	public static bool Contains(Transform landTF)
	{
		if (activeStaticMap == null || !activeStaticMap.gameObject.activeInHierarchy)
			return false;

		return activeStaticMap._restrictedLandList.Contains(landTF);
	}
	public static bool IsUnconventional(int mapId)
	{
		if (unconventionalMap1List.Contains(mapId) || unconventionalMap2List.Contains(mapId))
			return true;

		return false;
	}

	[System.Serializable]
	public struct Wave
	{
		public WaveElement[] waveElements;
	}
	[System.Serializable]
	public struct WaveElement
	{
		public GameObject monster;
		public int count;
		public float spawnDelay;
	}
}
