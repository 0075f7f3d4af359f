/*
 * Handles maps in endless mode. The starting map id comes from EndlessManager.Init, every map
 * counts as unlocked, and scores are submitted before the game ends. Afterwards the leaderboard is
 * shown, the stored map is regenerated and enemies are destroyed.
 */
using CalriRio;

public class EndlessWorldController : WorldController
{
	protected override void SetEnvironment()
	{
		base.SetEnvironment();
		mapId = EndlessManager.Init();
	}

	protected override void ChangeMap(int i)
	{
		ChangeMap(i, 1f);
	}

	public override void ChangeMap(int i, float percentage = 1)
	{
		// This override does not assign mapId, so it keeps the id set in SetEnvironment.
		House.ResetInstance();
		ObjectsGenerator.DespawnAllLots();
		Tower.DespawnAll(true);
		RandomUtils.InitState(i);
		MapGenerator.SetInstanceMaxHeight(4);
		MapGenerator.StartGenerate(i, percentage);
	}

	public override bool IsMapUnlocked(int mapId)
	{
		return true;
	}

	public override void OnPreEndGame()
	{
		// Both values are truncated to int before they are submitted.
		EndlessManager.SubmitScores((int)starCount, (int)WaveManager.currentWave);
	}

	public override void OnPostEndGame()
	{
		ServerLeaderboardManager.Toggle(true);
		ChangeMap(mapId);
		EnemyGenerator.DestroyAll();
	}
}
