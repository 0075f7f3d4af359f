/*
 * Generates AR maps: each change clears spawned lots and towers, seeds the random generator with
 * the map id, forces hard difficulty, and then sets random generator dimensions before generation
 * starts. UpdateGenerator draws its ranges after InitState, so the drawn height, length and width
 * come from the seeded state.
 */
using CalriRio;

public class ARWorldController : WorldController
{
	public override void GoToCurrentMap()
	{
		ChangeMap(mapId, 1f);
	}

	public override void ChangeMap(int i, float percentage = 1)
	{
		// An inactive controller ignores the request, and mapId keeps its old value.
		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		mapId = i;

		ObjectsGenerator.DespawnAllLots();
		Tower.DespawnAll(true);
		RandomUtils.InitState(mapId);

		DifficultyController.SetHard();

		UpdateGenerator();
		MapGenerator.StartGenerate(mapId, percentage);
	}

	void UpdateGenerator()
	{
		MapGenerator.SetInstanceMaxHeight(RandomUtils.Range(3,13));
		// A ratio below 1 adds 5 to the length, so a roll of 8 gives 13. The width is the current
		// width scaled by the ratio and truncated, so 10 at ratio 0.75 gives 7.
		float ratio = MapContainer.GetRatio();
		int boost = 0;
		if(ratio < 1f)
		{
			boost = 5;
		}
		MapGenerator.SetInstanceLength(RandomUtils.Range(6, 10) + boost);
		MapGenerator.SetInstanceWidth((int)((float)MapGenerator.currentWidth * ratio));
	}

	public override void NextMap(){
		ChangeMap(++mapId, 1f);
	}

	public override void PrevMap(){
		ChangeMap(--mapId, 1f);
	}

	public override void OnPostEndGame()
	{
		//just in case
		RealityMapper.ResetGeneratedMap();
		House.ResetInstance();
	}
}
