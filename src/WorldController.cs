/*
 * Base component for each world type. It holds the world data item, the current map id, the
 * per-run star count and the static-map prefabs. The static helpers act on
 * WorldManager.currentWorldController. Subclasses override navigation, unlock and star queries,
 * and the end-of-game hooks, and each ChangeMap chain ends in the protected int overload, which
 * refreshes the start button.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

public abstract class WorldController : MonoBehaviour
{
	public WorldType worldType;

	[SerializeField]
	protected GameObject[] _staticMapGOs;

	[SerializeField]
	protected WorldMapController[] _mapControllers;

	[SerializeField]
	protected WaveManager _waveManager;

	protected int _debugRandomSeed = -1;

    /// <summary>
    /// Raised on every set, add or reset of starCount.
    /// </summary>
    public static event UnityAction<int> starCountUpdatedEvent;

	public WorldItem worldItem
	{
		get;
		protected set;
	}

	/// <summary>
	/// ObscuredInt is the Anti-Cheat Toolkit type that keeps the value encrypted in memory.
	/// </summary>
	public ObscuredInt starCount
	{
		get;
		private set;
	}

	public int mapId
	{
		get;
		protected set;
	}

	public virtual int savedStarCount
	{
		get
		{
			return 0;
		}
	}

	private static WorldController _current
	{
		get
		{
			return WorldManager.currentWorldController;
		}
	}

	/// <summary>
	/// True when any static prefab's StaticMap.mapId equals the current map id.
	/// </summary>
	public bool isStaticMap
	{
		get
		{
			for (int i = 0; i < this._staticMapGOs.Length; i++)
			{
				StaticMap staticMap = this._staticMapGOs[i].GetComponent<StaticMap>();
				if (staticMap != null && staticMap.mapId == this.mapId)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Returns null when no static prefab carries the given id.
	/// </summary>
	public StaticMap GetStaticMap(int mapId)
	{
		int i = 0;
		int count = this._staticMapGOs.Length;
		while (i < count)
		{
			StaticMap staticMap = this._staticMapGOs[i].GetComponent<StaticMap>();
			if (staticMap != null && staticMap.mapId == mapId)
			{
				return staticMap;
			}
			i++;
		}
		return null;
	}

	public void SetWaveManager(WaveManager waveManager)
	{
		this._waveManager = waveManager;
	}

	/// <summary>
	/// Creates worldItem only once, with no stars dictionary, and leaves it null when WorldDatabase
	/// has no data for this type.
	/// </summary>
	public virtual void Init()
	{
		if (this.worldItem == null)
		{
			WorldData data = WorldDatabase.GetData(this.worldType);
			if (data == null)
			{
				return;
			}
			this.worldItem = new WorldItem(data, null);
		}
	}

	public void Enable()
	{
		// The wave manager is installed before the environment is applied.
		if (this._waveManager != null)
		{
			WaveManager.SetInstance(this._waveManager);
		}
		this.SetEnvironment();
	}

	protected virtual void SetEnvironment()
	{
		if (this._mapControllers.Length > 0)
		{
			EnvironmentManager.SetEnvironment(this._mapControllers[0]);
		}
	}

	public virtual void NextMap()
	{
	}

	public virtual void PrevMap()
	{
	}

	public virtual void GoToCurrentMap()
	{
		this.ChangeMap(this.mapId);
	}

	/// <summary>
	/// Subclasses build their map here; the public overload below drops percentage and forwards.
	/// </summary>
	protected virtual void ChangeMap(int dummy)
	{
		UIStartButtons.UpdateStartButton();
	}

	public virtual void ChangeMap(int mapId, float percentage = 1f)
	{
		this.ChangeMap(mapId);
	}

	public virtual void ShowLastMap()
	{
	}

	public static GameObject GetWorldCurrentMapPrefab()
	{
		if (WorldController._current != null)
		{
			return WorldController._current.GetCurrentStaticMapPrefab();
		}
		return null;
	}

	/// <summary>
	/// Needs an active current controller even when called on this instance, and returns null
	/// otherwise.
	/// </summary>
	public GameObject GetCurrentStaticMapPrefab()
	{
		if (WorldController._current == null || !this.isStaticMap)
		{
			return null;
		}
		for (int i = 0; i < this._staticMapGOs.Length; i++)
		{
			StaticMap staticMap = this._staticMapGOs[i].GetComponent<StaticMap>();
			if (staticMap != null && staticMap.mapId == this.mapId)
			{
				return this._staticMapGOs[i];
			}
		}
		return null;
	}

	public static StaticMap GetCurrentStaticMap()
	{
		if (WorldController._current == null)
		{
			return null;
		}
		if (!WorldController._current.isStaticMap)
		{
			return null;
		}
		GameObject currentStaticMapPrefab = WorldController._current.GetCurrentStaticMapPrefab();
		if (currentStaticMapPrefab != null)
		{
			return currentStaticMapPrefab.GetComponent<StaticMap>();
		}
		return null;
	}

	public virtual bool IsMapUnlocked(int mapId)
	{
		return false;
	}

	public virtual int GetStarCount(int mapId)
	{
		return 0;
	}

	public virtual void SetStarCount(int count)
	{
		this.starCount = (ObscuredInt)count;
		this.OnStarCountUpdated();
	}

	public virtual void AddStarCount(int inc)
	{
		// Adds an int to the obscured value, then notifies listeners.
		this.starCount = this.starCount + inc;
		this.OnStarCountUpdated();
	}

	private void OnStarCountUpdated()
	{
		if (WorldController.starCountUpdatedEvent != null)
		{
			WorldController.starCountUpdatedEvent(this.starCount);
		}
	}

	public virtual void OnStartGame()
	{
		// Each run starts from 0 stars, and listeners are told.
		this.starCount = 0;
		this.OnStarCountUpdated();
	}

	public virtual void OnPreEndGame()
	{
	}

	public virtual void OnPostEndGame()
	{
	}
}
