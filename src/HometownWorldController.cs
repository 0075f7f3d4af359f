/*
 * Hometown world component. It passes unlock, star and navigation calls to HometownManager and
 * builds each map either from a static prefab or procedurally from a seed. The environment changes
 * every CHANGE_HABITAT_MAP_COUNT maps, cycling through _mapControllers, and _worldNames supplies
 * the matching habitat names.
 */
using UnityEngine;

public class HometownWorldController : WorldController
{
	/// <summary>
	/// Maps 1–25 use habitat 0, maps 26–50 use habitat 1, and so on.
	/// </summary>
	public const int CHANGE_HABITAT_MAP_COUNT = 25;

	/// <summary>
	/// Set in Awake and read by the static GetHabitatName, which returns an empty string before any
	/// instance has woken.
	/// </summary>
	private static HometownWorldController _instance;

	[SerializeField]
	private string[] _worldNames;

	[SerializeField]
	private Vector2 _orbitCameraDefaultView = new Vector2(402f, 34f);

	public override int savedStarCount
	{
		get
		{
			return HometownManager.GetStarCount(this.mapId);
		}
	}

	private void Awake()
	{
		HometownWorldController._instance = this;
	}

	private void Start()
	{
		GE_OrbitCamera.SetOrbit(this._orbitCameraDefaultView, 70f);
		// Both arrays are indexed by habitat, so their lengths are expected to match.
		if (this._mapControllers.Length != this._worldNames.Length)
		{
			Debug.LogError("HometownWorldController:Start - _mapControllers.Length != _worldName.Length");
		}
	}

	protected override void SetEnvironment()
	{
		base.worldItem = HometownManager.worldItem;
		if (this._mapControllers.Length > 1)
		{
			// Indexes wrap around. With 3 controllers, map 60 gives 59/25 = 2 and stays 2, while
			// map 80 gives 3 and wraps to 0.
			int habitatIndex = (this.mapId - 1) / HometownWorldController.CHANGE_HABITAT_MAP_COUNT;
			habitatIndex %= this._mapControllers.Length;
			EnvironmentManager.SetEnvironment(this._mapControllers[habitatIndex]);
		}
	}

	public static string GetHabitatName(int id)
	{
		if (HometownWorldController._instance != null)
		{
			string[] worldNames = HometownWorldController._instance._worldNames;
			// With 4 names, id 5 uses name index 1 in cycle 2 and gets the suffix " 2.0", while id
			// 2 is in cycle 1 and gets no suffix.
			int cycle = id / worldNames.Length + 1;
			return LocalizeUtils.Localize(TermCategory.World, worldNames[id % worldNames.Length]) + ((cycle <= 1) ? string.Empty : string.Format(" {0:0.0}", cycle));
		}
		return string.Empty;
	}

	public override void NextMap()
	{
		HometownManager.GoToMap(this.mapId + 1, false);
	}

	public override void PrevMap()
	{
		HometownManager.GoToMap(this.mapId - 1, false);
	}

	public override void GoToCurrentMap()
	{
		HometownManager.GoToCurrentMap(false);
	}

	public override void ChangeMap(int id, float percentage = 1f)
	{
		// mapId must be set first, because SetEnvironment, isStaticMap and the seeding below all
		// read it.
		this.mapId = id;
		this.SetEnvironment();
		ObjectsGenerator.DespawnAllLots();
		Tower.DespawnAll(true);
		// Seeding with the map id makes each generated map repeatable.
		RandomUtils.InitState(this.mapId);
		if (this.mapId < 21)
		{
			DifficultyController.SetEasy();
		}
		else
		{
			DifficultyController.SetRandomDifficulty(this.mapId);
		}
		if (base.isStaticMap)
		{
			MapGenerator.CleanUp();
			// A static map takes its size and path step count from the StaticMap component on the
			// spawned prefab.
			Transform staticMapTF = ObjectsGenerator.SpawnLots(base.GetCurrentStaticMapPrefab().transform, Vector3.zero);
			PathGenerator.hasSecondPath = false;
			if (staticMapTF != null)
			{
				StaticMap staticMap = staticMapTF.GetComponent<StaticMap>();
				if (staticMap != null)
				{
					MapGenerator.SetInstanceSize(staticMap.width, staticMap.length);
					PathGenerator.step = staticMap.totalStep;
					staticMapTF.SetParent(MapGeneratorController.containerTF);
				}
			}
		}
		else
		{
			int randomSeed = this.mapId;
			// The seed defaults to the map id, and a remote "level_seed_<id>" value can replace
			// it.
			randomSeed = RemoteSettings.GetInt("level_seed_" + this.mapId, randomSeed);
			if (randomSeed != this.mapId)
			{
				Debug.LogFormat("HometownWorldController:ChangeMap - Using Remote Settings value, mapId={0}, randomSeed={1}", new object[]
				{
					this.mapId,
					randomSeed
				});
			}
			MapGenerator.SetInstanceMaxHeight(4);
			MapGenerator.StartGenerate(randomSeed, percentage);
		}
		// The base call refreshes the start button last.
		base.ChangeMap(id);
	}

	public override bool IsMapUnlocked(int mapId)
	{
		return HometownManager.IsMapUnlocked(mapId);
	}

	public override int GetStarCount(int mapId)
	{
		return HometownManager.GetStarCount(mapId);
	}

	public override void OnPreEndGame()
	{
		// Records this run's stars before the end-of-game flow; OnPostEndGame then picks the next
		// map.
		HometownManager.CheckStarCount((int)this.starCount);
	}

	public override void OnPostEndGame()
	{
		HometownManager.CheckUnlockNextMap();
	}
}
