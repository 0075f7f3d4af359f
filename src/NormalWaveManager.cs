/*
 * Drives the standard wave cycle for a map. When generation starts, it sets the map's wave limit.
 * Each wave becomes enemy groups, taken either from a per-map wave setting or chosen at random at
 * a computed difficulty. Each group spawns in its own coroutine across the wave duration. Without
 * a setting group, maps past id 40 also trigger the linked AirWaveManager, and stopping generation
 * stops that manager too. GetMapEnemyDataList lists a map's possible enemies by walking every wave
 * with the same chooser calls, seeded with the map id.
 */
using System.Collections.Generic;
using CalriRio;
using System.Collections;
using UnityEngine;

public class NormalWaveManager : WaveManager {
    protected const int DEFAULT_CHICKA_ID = 3;
    const int FIRST_AIR_WAVE_AT = 40;
    [SerializeField]
    protected CalriRio.AirWaveManager _airWaveManager;

    protected virtual EnemyWaveSetting _enemyWaveSetting {
        get {
            return EnemyWaveDataReader.GetWaveSetting(HometownManager.currentMapId);
        }
    }

    public override void StartGenerating () {
        base.StartGenerating ();
        SetMaxWaves ();

        base.transform.position = EnemySpawnPointManager.GetSpawnPointPosition(0);
    }

    public override void StopGenerating() {
        base.StopGenerating();
        
        _airWaveManager.StopGenerating ();
    }

    protected virtual void SetMaxWaves () {
        WaveManager.maxWaves = GetMaxWaves ();
    }


    /// <summary>
    /// Static maps use their own maxWave, and a value of 0 keeps the current limit. After that come
    /// AR 50, dungeon 30, map 0 with -1, maps 1 to 4 with 10, and 5 to 14 with 15. Multiples of 50
    /// get 50, other multiples of 25 get 35, and the rest get 20. So map 75 gives 35 and map 100
    /// gives 50.
    /// </summary>
    public static int GetMaxWaves () {
        int mapId = HometownManager.currentMapId;
        if (WorldManager.currentWorldIsInStaticMap) {
            var staticMap = WorldController.GetCurrentStaticMap ();
            return staticMap.maxWave == 0 ? WaveManager.maxWaves : staticMap.maxWave;
        }
        if (WorldManager.currentWorldType == WorldType.AR) {
            return 50;
        }
        if (DungeonManager.isInDungeon) {
            return 30;
        } else if (mapId == 0) {
            
            return -1;
        }
        else if (mapId < 5) {
            return 10;
        }
        else if (mapId < 15) {
            return 15;
        }
        else if (mapId % 50 == 0) {
            return 50;
        }
        else if (mapId % 25 == 0) {
            return 35;
        }
        return 20;
    }

    protected override int GetDifficulty(float waveMultiplier) {
        return GetDifficulty(waveMultiplier, (int)WaveManager.currentWave);
    }

    protected int GetDifficulty(float waveMultiplier, int wave) {
        int mapId = HometownManager.currentMapId;
        if (DungeonManager.isInDungeon) {
            // Dungeons base difficulty on the unlocked map count less five, floored at zero, and
            // AR on the unlocked map count.
            mapId = HometownManager.unlockedMapCount - 5;
            if (mapId <= 0) {
                mapId = 0;
            }
        }
        else if (ARKitManager.isOn) {
            mapId = HometownManager.unlockedMapCount;
        }
        if (_debugMode) {
            Debug.LogFormat("{0}:GetDifficulty - HometownManager.currentMapId={1}, currentWave={2}, difficulty={3}", GetType(), HometownManager.currentMapId, WaveManager.currentWave, (int)(DifficultyOverTime.GetDifficulty(mapId, (int)WaveManager.currentWave) * waveMultiplier));
        }

        var diff = Mathf.RoundToInt(DifficultyOverTime.GetDifficulty(mapId, wave) * waveMultiplier);
        if (WorldManager.currentWorldType == WorldType.Hometown) {
            // A per-map remote scale is used first. If it is 1, or missing and so defaulting to 1,
            // the global level_difficulty scale is tried. A diff of 40 with scale 1.25 becomes 50.
            var diffScale = RemoteSettings.GetFloat("level_difficulty_" + HometownManager.currentMapId, 1);
            if (diffScale == 1) {
                diffScale = RemoteSettings.GetFloat("level_difficulty", 1);
            }
            if (diffScale != 1) {
                Debug.LogFormat("NormalWaveManager:GetDifficulty - Using Remote Settings value, diff={0}, diffScale={1}", diff, diffScale);
            }
            if (diffScale != 1) {
                diff = Mathf.RoundToInt(diff * diffScale);
            }
        }
        return diff;
    }

    public override void GenerateWave(int difficulty) {
        if (_debugMode) {
            Debug.LogFormat("{0}:GenerateWave({1})", GetType(), difficulty);
        }
        var ewList = new List<EnemyWaveData>();
        // Waves count from 1, so wave 1 reads setting group 0.
        var waveIndex = (int)WaveManager.currentWave - 1;
        if (_enemyWaveSetting != null && _enemyWaveSetting.GetWaveGroupByIndex(waveIndex) != null) {
            GetDataListFromSetting(ewList, waveIndex);
        }
        else {
            // The second argument cycles 1, 2, 3 as the wave runs 1, 2, 3.
            ewList = EnemyChooser.GetEnemyWaveDataList(difficulty, waveIndex % 3 + 1, false, true);
            if (HometownManager.currentMapId > FIRST_AIR_WAVE_AT) {
                // AirWaveManager then acts only on multiples of five.
                _airWaveManager.GenerateWave(difficulty);
            }
        }

        for (int i = 0; i < ewList.Count; i++) {
            if (_isGenerationStarted) {
                StartCoroutine(GenerateWaveCoroutine(ewList[i]));
            }
        }
    }

    /// <summary>
    /// Appends one entry per raw entry in the wave's setting group. Unknown ids fall back to
    /// DEFAULT_CHICKA_ID, and the entry is skipped if that is missing too. Counts below 1 become 1,
    /// which keeps the later division by the count from hitting zero.
    /// </summary>
    protected void GetDataListFromSetting(List<EnemyWaveData> ewdList, int waveIndex) {
        var waveGroup = _enemyWaveSetting.GetWaveGroupByIndex(waveIndex);
        foreach (var rawData in waveGroup.rawDataList) {
            int id = rawData.id;
            EnemyData eData = EnemyDatabase.GetData(id);
            if (eData == null) {
                id = DEFAULT_CHICKA_ID;
                eData = EnemyDatabase.GetData(id);
            }
            if (eData == null) {
                continue;
            }
            var ewData = new EnemyWaveData() {
                enemyData = eData,
                enemyCount = Mathf.Max(1, rawData.count)
            };
            ewdList.Add(ewData);
        }
    }

    protected override IEnumerator GenerateWaveCoroutine(EnemyWaveData ewData) {
        if (_debugMode) {
            Debug.LogFormat("{0}:GenerateWaveCoroutine({1})", GetType(), ewData);
        }

        var enemyCount = ewData.enemyCount;
        yield return new WaitForSeconds(0.65f);
        // Read after the 0.65 second delay, so the spawn point count is the one active when
        // spawning begins.
        var extraPathCount = EnemySpawnPointManager.currentActiveSpawnPointCount - 1;
        if (extraPathCount > 0) {
            // Each spawn point beyond the first adds 30%: 10 enemies with 3 active points become
            // round(10 × 1.6) = 16.
            enemyCount = Mathf.RoundToInt(enemyCount * (1 + 0.3f * extraPathCount));
        }
        // Spreads the group over the wave duration: 16 enemies in a 20 second wave arrive 1.25
        // seconds apart.
        var wait = new WaitForSeconds(_waveDuration / enemyCount);
        for (int i = 0; i < enemyCount; i++) {
            Enemy enemy = SpawnEnemy(ewData.enemyData);
            PostEnemySpawn(enemy);

            yield return wait;
        }
    }

    /// <summary>
    /// Hook called for each spawned enemy. EndlessWaveManager overrides it to attach drops.
    /// </summary>
    protected virtual void PostEnemySpawn(Enemy enemy) {

    }

    public override List<EnemyData> GetMapEnemyDataList () {
        var dataList = new List<EnemyData>();

        if (_enemyWaveSetting != null) {
            // Lists every id in every group once, with the same fallback as
            // GetDataListFromSetting.
            foreach (var awg in _enemyWaveSetting.groupList) {
                foreach (var rd in awg.rawDataList) {
                    EnemyData eData = EnemyDatabase.GetData(rd.id);
                    if (eData == null) {
                        eData = EnemyDatabase.GetData(DEFAULT_CHICKA_ID);
                    }
                    if (eData == null) {
                        continue;
                    }
                    if (!dataList.Contains(eData)) {
                        dataList.Add(eData);
                    }
                }
            }
        }
        else {
            // get from random enemies
            Random.InitState(HometownManager.currentMapId);
            // This also overwrites WaveManager.maxWaves.
            SetMaxWaves();
            var waveMultiplier = 1f;
            for (int j = 1; j <= WaveManager.maxWaves; j++) {
                // With 20 waves, wave 18 uses BONUS_WAVE_MULTI, and waves 19 and 20 use
                // MADNESS_WAVE_MULTI, since the multiplier is not reset.
                if (j == WaveManager.maxWaves - 1) {
                    waveMultiplier = MADNESS_WAVE_MULTI;
                }
                else if (j == WaveManager.maxWaves - 2) {
                    waveMultiplier = BONUS_WAVE_MULTI;
                }
                var difficulty = GetDifficulty(waveMultiplier, j);
                var ewDataList = EnemyChooser.GetEnemyWaveDataList(difficulty, j % 3 + 1, false, true);
                foreach (var ewData in ewDataList) {
                    var eData = ewData.enemyData;
                    if (!dataList.Contains(eData)) {
                        dataList.Add(eData);
                    }
                }

                // Adds the boss, if any, that BossManager reports for wave j.
                var bossData = BossManager.CheckToSpawn(j, false);
                if (bossData != null) {
                    if (!dataList.Contains(bossData)) {
                        dataList.Add(bossData);
                    }
                }

                // This runs once per wave without duplicate checks. Each call reseeds Random with
                // the map id, so the next iteration's chooser calls draw from that restarted
                // sequence.
                dataList.AddRange(_airWaveManager.GetMapEnemyDataList());
            }
        }

        return dataList;
    }
}
