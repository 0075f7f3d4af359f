/*
 * Runs Whale world waves. It registers itself as the wave manager only if a Whale world controller
 * exists, allows 25 waves, and picks air enemy groups from a difficulty based on the map and wave.
 */
using System.Collections.Generic;

using UnityEngine;
using CalriRio;
using CodeStage.AntiCheat.ObscuredTypes;

public class WhaleWaveManager : AirWaveManager
{
	const int MAX_WAVES = 25;

	void Start()
	{
		WorldController wc = WorldManager.GetMapModelByType(WorldType.Whale);

		if (wc != null)
		{
			wc.SetWaveManager(this);
			WaveManager.SetInstance(this);
		}
	}

	public override void StartGenerating()
	{
		base.StartGenerating();

		// Reseeding with the tick count after the base call replaces the per-map seed, so whale
		// waves differ between runs.
		Random.InitState(System.Environment.TickCount);

		maxWaves = MAX_WAVES;
	}

	protected override int GetDifficulty(float dummy)
	{
		
		return DifficultyOverTime.GetDifficulty(WorldManager.currentMapId, currentWave);
	}

	// note: must override GetMapEnemyDataList to return all avail enemies
	public override void GenerateWave(int difficulty)
	{
		difficulty = GetDifficulty(0f);
		
		// The second argument cycles 1, 2, 3 with the wave: wave 1 gives 1, wave 5 gives 2.
		List<EnemyWaveData> ewds = AirEnemyChooser.GetEnemyWaveDataList(difficulty, ((currentWave-1) % 3) + 1);

		for (int i = 0; i < ewds.Count; ++i)
		{
			StartCoroutine(GenerateWaveCoroutine(ewds[i]));
		}
	}

	protected override Enemy SpawnEnemy(EnemyData eData, bool bump = true)
	{
		// The unit-circle offset lands in x and y, then y is replaced by the spawn height, so only
		// x varies before the spawn position is added.
		Vector3 pos = Random.insideUnitCircle;
		pos.y = MapContainer.Scale(MapGenerator.currentMaxHeight + AirEnemySpawnPoint.spawnHeight);
		pos += _spawnPosition;

		return EnemyGenerator.Spawn(eData, pos, 0, 0);
	}

	public override List<EnemyData> GetMapEnemyDataList()
	{
		List<EnemyData> ret = new List<EnemyData>();

		// Collects the distinct enemy and boss data for waves 1 to 24, using the same difficulty
		// and cycle as GenerateWave.
		for (int i = 1; i < MAX_WAVES; ++i)
		{
			int difficulty = DifficultyOverTime.GetDifficulty(WorldManager.currentMapId, i);
			List<EnemyWaveData> ewds = AirEnemyChooser.GetEnemyWaveDataList(difficulty, ((i-1) % 3) + 1);

			foreach (EnemyWaveData data in ewds)
			{
				EnemyData eData = data.enemyData;

				if (eData != null && !ret.Contains(eData))
				{
					ret.Add(eData);
				}
			}

			EnemyData bossData = BossManager.CheckToSpawn(i, false);

			if (bossData != null && !ret.Contains(bossData))
			{
				ret.Add(bossData);
			}
		}

		return ret;
	}
}
