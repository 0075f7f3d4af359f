/*
 * World with one whale object and a level counter kept in the game save. The player's built towers
 * are saved in PlayerPrefs under one key and reloaded whenever a level is built. OnPreEndGame
 * advances the level when enough stars were earned and rebuilds it, OnPostEndGame saves the
 * towers, and DoForfeit resets the level to 1.
 */
using CalriRio;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class WhaleWorldController : WorldController
{
	/// <summary>
	/// IsMapUnlocked compares against this current level, not against the highest one.
	/// </summary>
	private const string GS_WHALE_CURRENT_MAP_ID = "whaleWorldCurrentMapId";

	/// <summary>
	/// Only ever raised, never lowered; GetStarCount reads it.
	/// </summary>
	private const string GS_WHALE_HIGHEST_MAP_ID = "whaleWorldHighestMapId";

	private const string PREF_BUILT_TOWERS = "WhaleBuiltTowers";

	[SerializeField]
	private GameObject _whalePrefab;

	private GameObject _whaleGO;

	private int _highestMapId = 1;

    public static event UnityAction<int, int> whaleCampaignUpdatedEvent;

	private void Awake()
	{
		this.Load();
		// Also reloads when the game save changes. OnDestroy unsubscribes, which works because
		// delegate equality compares target and method.
		GameSaveManager.gameSaveUpdatedEvent += new UnityAction(this.Load);
	}

	private void OnDisable()
	{
		// Hides the whale while disabled; GenerateWhale shows it again.
		this.ToggleWhale(false);
	}

	private void OnDestroy()
	{
		GameSaveManager.gameSaveUpdatedEvent -= new UnityAction(this.Load);
	}

	private void Load()
	{
		// With no save, both ids read 1.
		this.mapId = GameSaveManager.GetInt("whaleWorldCurrentMapId", 1);
		this._highestMapId = GameSaveManager.GetInt("whaleWorldHighestMapId", 1);
	}

	/// <summary>
	/// Reads base.worldItem, so Init must have created it first. The campaign event carries the
	/// level and maxLevel before the base call refreshes the start button.
	/// </summary>
	protected override void ChangeMap(int i)
	{
		EnemySpawnPointManager.Init();
		this.mapId = i;
		ObjectsGenerator.DespawnAllLots();
		RandomUtils.InitState(this.mapId);
		this.GenerateWhale();
		if (WhaleWorldController.whaleCampaignUpdatedEvent != null)
		{
			WhaleWorldController.whaleCampaignUpdatedEvent(this.mapId, base.worldItem.worldData.maxLevel);
		}
		base.ChangeMap(i);
	}

	private void GenerateWhale()
	{
		// The first call instantiates the whale and later calls reactivate it.
		if (this._whaleGO == null)
		{
			this._whaleGO = UnityEngine.Object.Instantiate<GameObject>(this._whalePrefab);
		}
		else
		{
			this.ToggleWhale(true);
		}
		this.RefreshTowers();
		MapGenerator.CleanUp();
	}

	private void ToggleWhale(bool isShown = true)
	{
		if (this._whaleGO != null)
		{
			this._whaleGO.SetActive(isShown);
		}
	}

	private void RefreshTowers()
	{
		// Unity cannot start coroutines on an inactive object, so towers are not reloaded while
		// the world is inactive.
		if (base.gameObject.activeInHierarchy)
		{
			base.StartCoroutine(this.RefreshTowerCoroutine());
		}
	}

	private IEnumerator RefreshTowerCoroutine()
	{
		// Waits two frames, then loads the saved towers and shows the Go button from the load
		// callback.
		yield return null;
		yield return null;
		Tower.LoadAllTowers("WhaleBuiltTowers", new UnityAction(UIWorld.instance.ShowGoButton));
    }

	public override bool IsMapUnlocked(int mapId)
	{
		return mapId <= GameSaveManager.GetInt("whaleWorldCurrentMapId", 1);
	}

	public override void OnPreEndGame()
	{
		if ((int)base.starCount >= base.worldItem.worldData.requiredStars)
		{
			// With 3 required stars, 3 earned and level 4 of 10, the level becomes 5. At maxLevel
			// it stays the same.
			this.mapId = Mathf.Min(this.mapId + 1, base.worldItem.worldData.maxLevel);
			GameSaveManager.SetInt("whaleWorldCurrentMapId", this.mapId, SyncBehaviour.AutoSync);
			if (this.mapId > this._highestMapId)
			{
				this._highestMapId = this.mapId;
				GameSaveManager.SetInt("whaleWorldHighestMapId", this._highestMapId, SyncBehaviour.AutoSync);
			}
		}
		this.ChangeMap(this.mapId);
	}

	public override void OnPostEndGame()
	{
		Debug.LogFormat("WhaleWorldController:OnPostEndGame - starCount={0}", new object[]
		{
			base.starCount
		});
		if ((int)base.starCount <= 0)
		{
			// After a zero-star run every tower is removed first, so an empty set is saved.
			Tower.DespawnAll(true);
		}
		Tower.SaveAllTowers("WhaleBuiltTowers");
		House.ResetInstance();
	}

	public static void DoForfeit()
	{
		Tower.DespawnAll(true);
		// Resets the current level only; the highest level is kept.
		GameSaveManager.SetInt("whaleWorldCurrentMapId", 1, SyncBehaviour.AutoSync);
		PlayerPrefs.DeleteKey("WhaleBuiltTowers");
		WorldManager.ChangeCurrentWorldMap(1, 1f);
	}

	public override int GetStarCount(int mapId)
	{
		// Levels up to the highest reached report exactly requiredStars, and all later levels
		// report 0.
		return (this._highestMapId < mapId) ? 0 : base.worldItem.worldData.requiredStars;
	}
}
