/*
 * Handles maps for dungeons. The map id comes from the selected dungeon's data, and ending a game
 * returns the dungeon state to home.
 */
using CalriRio;

public class DungeonWorldController : WorldController
{
	public override void GoToCurrentMap()
	{
		// Outside a dungeon, or when the selected item has no data, no map is generated.
		if(DungeonManager.isInDungeon)
		{
			DungeonData dData = DungeonManager.selectedDungeonItem.dungeonData;
			if(dData != null)
			{
				ChangeMap(dData.mapId, 1f);
			}
		}
	}

	public override void ChangeMap(int i, float percentage = 1)
	{
		// Unlike the AR controller, there is no active-object check and no random dimension step.
		mapId = i;

		ObjectsGenerator.DespawnAllLots();
		Tower.DespawnAll(true);
		RandomUtils.InitState(mapId);

		DifficultyController.SetHard();

		MapGenerator.StartGenerate(mapId, percentage);
	}

	public override void OnPostEndGame()
	{
		DungeonManager.ClearDungeonToHome();
	}
}
