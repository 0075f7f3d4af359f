/*
 * Spawns a few extra enemies at the air spawn point when a new wave is generated. It skips Whale
 * and Endless worlds, and it only acts while the house sits above the first enemy spawn point.
 * Start subscribes to the wave and game-end events, and OnDestroy removes both handlers. Each
 * qualifying wave starts one coroutine that picks a count from the world, map and wave, then
 * spaces the spawns. Game end stops every coroutine running on this component.
 */
using System.Collections;
using CalriRio;
using UnityEngine;

public class AirEnemySpawner : MonoBehaviour {
  [SerializeField]
  private int[] enemyIds = null;

  void Start() {
    WaveManager.newWaveGeneratedEvent += SpawnAirEnemy;
    GameManager.gameEndedEvent += StopSpawning;
  }

  void OnDestroy() {
    WaveManager.newWaveGeneratedEvent -= SpawnAirEnemy;
    GameManager.gameEndedEvent -= StopSpawning;
  }

  void SpawnAirEnemy() {
    if (WorldManager.currentWorldType == WorldType.Whale || WorldManager.currentWorldType == WorldType.Endless) {
      return;
    }
    if (House.yPosition > EnemySpawnPointManager.GetSpawnPointPosition(0).y) {
      StartCoroutine(SpawnAirEnemyRoutine());
    }
  }

  public void StopSpawning() {
    StopAllCoroutines();
  }

  IEnumerator SpawnAirEnemyRoutine() {
    if (enemyIds.Length <= 0) {
      yield break;
    }
    var wave = (int)WaveManager.currentWave;
    int enemyCount = 0;
    // Hometown maps above 22 get one enemy on wave 9. Maps above 23 also get 3 on wave 12, 2 on
    // waves 15 and 18, and 2 on each later multiple of three from 21.
    if (WorldManager.currentWorldType == WorldType.Hometown && HometownManager.currentMapId > 22) {
      if (wave == 9) {
        enemyCount = 1;
      }
      if (HometownManager.currentMapId > 23) {
        if (wave == 12) {
          enemyCount = 3;
        }
        else if (wave == 15 || wave == 18) {
          enemyCount = 2;
        }
        else if (wave >= 20 && wave % 3 == 0) {
          enemyCount = 2;
        }
      }
    }
    else if (WorldManager.currentWorldType != WorldType.Hometown) {
      if (wave <= 12) {
        yield break;
      }
      // Integer division: waves 13 and 14 give 0 and exit below, wave 15 gives 1, and wave 21
      // gives 3.
      enemyCount = (wave - 12) / 3;
    }

    if (enemyCount == 0) {
      yield break;
    }

    int enemyId = enemyIds[0];
    if (HometownManager.currentMapId > 27) {
      enemyId = enemyIds[RandomUtils.Range(HometownManager.currentMapId, 0, enemyIds.Length)];
    }

    EnemyData enemyData = EnemyDatabase.GetData(enemyId);
    // Integer seconds between spawns: 3 enemies wait 20 / 3 = 6 seconds each, and 2 enemies wait
    // 10.
    var wait = new WaitForSeconds(20 / enemyCount);

    for (int i = 0; i < enemyCount; i++) {
      EnemyGenerator.Spawn(enemyData, AirEnemySpawnPoint.position);
      yield return wait;
    }
  }
}
