/*
 * Runs airborne enemy waves on top of the WaveManager cycle, which calls the overrides here. Each
 * new wave picks a fresh spawn point on a circle around the house, raised above the map's highest
 * ground. GenerateWave acts on multiples of five only. It asks AirEnemyChooser for groups at a
 * difficulty taken from the map id minus 40 and half the wave, then starts one coroutine per kept
 * group. Those coroutines and SpawnEnemy share the _spawnPosition field. Two inspector flags
 * decide whether the wave-change effect plays and whether the wave counter advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace CalriRio {
    public class AirWaveManager : WaveManager {
        [SerializeField]
        protected bool _showWaveChangeEffect;
        [SerializeField]
        protected bool _incrementWave;

        protected Vector3 _spawnPosition;

        protected override bool GenerateNewWave() {
            if (!base.GenerateNewWave())
                return false;

            SetSpawnPosition();
            return true;
        }

        protected override void ShowWaveChangeEffect() {
            if (_showWaveChangeEffect) {
                base.ShowWaveChangeEffect();
            }
        }

        protected override void IncrementCurrentWave() {
            if (_incrementWave) {
                base.IncrementCurrentWave();
            }
        }

        protected override int GetDifficulty(float waveMultiplier) {
            int mapId = HometownManager.currentMapId;
            if (DungeonManager.isInDungeon) {
                // Dungeons use the unlocked map count less five, floored at zero, and AR uses the
                // unlocked map count, in place of the current map id.
                mapId = HometownManager.unlockedMapCount - 5;
                if (mapId <= 0) {
                    mapId = 0;
                }
            }
            else if (ARKitManager.isOn) {
                mapId = HometownManager.unlockedMapCount;
            }
            return Mathf.RoundToInt(DifficultyOverTime.GetDifficulty(mapId, (int)WaveManager.currentWave) * waveMultiplier);
        }

        public override void GenerateWave(int difficulty) {
            if (WaveManager.currentWave % 5 != 0) {
                return;
            }

            difficulty = DifficultyOverTime.GetDifficulty(HometownManager.currentMapId - 40, (int)WaveManager.currentWave / 2);
            // The second argument cycles 1, 2, 3 as the wave runs 1, 2, 3: wave 10 gives (9 % 3) +
            // 1 = 1.
            var ewList = AirEnemyChooser.GetEnemyWaveDataList(difficulty, ((int)WaveManager.currentWave - 1) % 3 + 1);
            var airDivider = WorldManager.currentWorldType == WorldType.Hometown ? 5 : 2;
            // Keeps a fifth of the groups in Hometown and half elsewhere, and at least one: 7
            // groups in Hometown give 7 / 5 = 1.
            var enemyCount = Mathf.Max(1, ewList.Count / airDivider);
            for (int i = 0; i < enemyCount; i++) {
                StartCoroutine(GenerateWaveCoroutine(ewList[i]));
            }
        }

        protected override System.Collections.IEnumerator GenerateWaveCoroutine(EnemyWaveData ewData) {
            var wait = new WaitForSeconds(_waveDuration / ewData.enemyCount);
            // The chosen point is copied, because other groups' coroutines call SetSpawnPosition
            // and overwrite the shared field while this one waits.
            SetSpawnPosition();
            var spawnPosition = _spawnPosition;

            for (int i = 0; i < ewData.enemyCount; i++) {
                yield return wait;
                // Restores this group's point just before SpawnEnemy reads the shared field.
                _spawnPosition = spawnPosition;
                SpawnEnemy(ewData.enemyData);
            }
        }

        protected override Enemy SpawnEnemy(EnemyData eData, bool bump = true) {
            // Offsets each enemy by one unit in a random direction, so a group does not stack on a
            // single point.
            return EnemyGenerator.Spawn(eData, _spawnPosition + Random.onUnitSphere);
        }

        private void SetSpawnPosition() {
            // A random cosine in [-1, 1] with a non-negative sine keeps the point on the half
            // circle with a z offset of zero or more, before MapContainer.Scale.
            var cos = Random.Range(-1f, 1);
            var sin = Mathf.Sqrt(1- cos * cos);
            _spawnPosition = House.position + MapContainer.Scale(new Vector3(
                    AirEnemySpawnPoint.spawnRadius * cos,
                    MapGenerator.currentMaxHeight + AirEnemySpawnPoint.spawnHeight,
                    AirEnemySpawnPoint.spawnRadius * sin));
        }

        public override List<EnemyData> GetMapEnemyDataList () {
            var dataList = new List<EnemyData>();

            // Seeding with the map id makes repeated calls on one map return the same list. This
            // call also resets WaveManager.maxWaves as a side effect.
            Random.InitState(HometownManager.currentMapId);
            WaveManager.maxWaves = NormalWaveManager.GetMaxWaves ();

            // Follows GenerateWave's schedule of every fifth wave, with the same difficulty and
            // group argument, but lists all groups without the divider, and each enemy appears
            // once.
            for (int wave = 5; wave <= WaveManager.maxWaves; wave += 5) {
                var difficulty = DifficultyOverTime.GetDifficulty(HometownManager.currentMapId - 40, wave / 2);
                var ewDataList = AirEnemyChooser.GetEnemyWaveDataList(difficulty, (wave - 1) % 3 + 1);
                foreach (var ewData in ewDataList) {
                    var eData = ewData.enemyData;
                    if (!dataList.Contains(eData)) {
                        dataList.Add(eData);
                    }
                }
            }

            return dataList;
        }
    }
}
