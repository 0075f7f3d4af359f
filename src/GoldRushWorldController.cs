/*
 * Sets up the gold rush world. Setting the environment initializes GoldRushManager, whose
 * date-based id becomes mapId. Map changes reseed the random state with the map id, clear the lots
 * and regenerate with a max height of four.
 */
using UnityEngine;

public class GoldRushWorldController : WorldController 
{
	protected override void SetEnvironment () {
		base.SetEnvironment();
		
		mapId = GoldRushManager.Init(_waveManager);
	}

	protected override void ChangeMap (int i) {
		ChangeMap(i, 1f);
	}

	public override void ChangeMap (int i, float percentage = 1) {
		RandomUtils.InitState(i);
		ObjectsGenerator.DespawnAllLots();
        MapGenerator.SetInstanceMaxHeight(4);
		MapGenerator.StartGenerate(i, percentage);
	}
	
	public override bool IsMapUnlocked (int mapId) 
	{
		return true;
	}

	/// <summary>
	/// Passing false resets or keeps the saved progress by date but skips respawning the saved
	/// towers.
	/// </summary>
	public override void OnPostEndGame () 
	{
		// Need to reset here as well, in case user exits before end game
		GoldRushManager.Init(_waveManager, false);
		House.ResetInstance();
	}
}
