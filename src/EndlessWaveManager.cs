/*
 * Runs endless mode on top of the normal wave manager, and the wave limit is set out of reach.
 * Wave groups come from the "EndlessWave" setting when it has a group for the wave, and a dragon
 * boss joins each 50th wave. Without setting data, it picks random ground groups, with sea groups
 * optional. It may also add one enemy from a configured id list and triggers the air manager. Each
 * enemy passed to PostEnemySpawn gets an EndlessDrop whose chance grows with enemy level.
 */
using System.Collections.Generic;
using CalriRio;
using UnityEngine;

public class EndlessWaveManager : NormalWaveManager {
    const string ENDLESS_WAVE_SETTING_FILENAME = "EndlessWave";

    [SerializeField]
    private int[] _addEndlessEnemyIds;
    [SerializeField]
    private bool _generateSeaEnemies = true;
    [SerializeField]
    private bool _addEndlessDrop = true;
    [SerializeField]
    private float _maddEndlessEnemyChance = 0.3f;

    protected override EnemyWaveSetting _enemyWaveSetting {
        get {
            return EnemyWaveDataReader.GetWaveSetting(ENDLESS_WAVE_SETTING_FILENAME);
        }
    }

    protected override void SetMaxWaves() {
        // int.MaxValue keeps the wave limit out of reach in endless mode.
        WaveManager.maxWaves = int.MaxValue;
    }

    public override void GenerateWave(int difficulty) {
        var ewList = new List<EnemyWaveData>();
        var waveIndex = (int)WaveManager.currentWave - 1;

        if ((int)WaveManager.currentWave > 0 && (int)WaveManager.currentWave % 50 == 0) {
            SpawnEnemy(BossManager.GetDragonEnemyData ());
        }
        if (_enemyWaveSetting != null && _enemyWaveSetting.GetWaveGroupByIndex(waveIndex) != null) {
            var maxGroup = _enemyWaveSetting.groupList.Count;
            if (waveIndex >= maxGroup) {
                // Past the last configured group, one of the final 20 groups is reused: with 30
                // groups, index 35 picks from 10 to 29.
                waveIndex = Random.Range (Mathf.Max (0, maxGroup - 20), maxGroup);
            }
            GetDataListFromSetting(ewList, waveIndex);
        }
        else {
            ewList = EnemyChooser.GetEnemyWaveDataList(difficulty, waveIndex % 3 + 1, true, _generateSeaEnemies);

            // With the default chance of 0.3, about three waves in ten add one extra enemy, chosen
            // uniformly from _addEndlessEnemyIds.
            if (_addEndlessEnemyIds.Length > 0 && Random.value <= _maddEndlessEnemyChance) {
                var enemy = SpawnEnemy (EnemyDatabase.GetData (_addEndlessEnemyIds [Random.Range (0, _addEndlessEnemyIds.Length)]));
                PostEnemySpawn (enemy);
            }
            _airWaveManager.GenerateWave (difficulty);
        }

        for (int i = 0; i < ewList.Count; i++) {
            if (_isGenerationStarted) {
                StartCoroutine(GenerateWaveCoroutine(ewList[i]));
            }
        }
    }

    protected override bool GenerateNewWave() {
        if (!base.GenerateNewWave()) {
            return false;
        }

        return true;
    }

    protected override void PostEnemySpawn(Enemy enemy) {
        if (_addEndlessDrop && enemy != null) {
            var endlessDrop = enemy.gameObject.GetComponent<EndlessDrop>();
            // An enemy that already carries an EndlessDrop keeps it and gets only a new chance.
            if (endlessDrop == null) {
                endlessDrop = enemy.gameObject.AddComponent<EndlessDrop>();
            }

            // The chance is the level divided by 8000: level 800 gives 0.1.
            endlessDrop.SetChance(enemy.enemyData.level / 8000f);
        }
    }

    protected override int GetDifficulty(float waveMultiplier) {
        // Uses map 25 whatever the current map is, and truncates the scaled value instead of
        // rounding it.
        return (int)(DifficultyOverTime.GetDifficulty(25, (int)WaveManager.currentWave) * waveMultiplier);
    }

    public override List<EnemyData> GetMapEnemyDataList() {
        List<EnemyData> dataList;
        if (_enemyWaveSetting != null) {
            dataList = base.GetMapEnemyDataList();
        } else {
            dataList = EnemyChooser.GetEnemyDataList(true, _generateSeaEnemies);
        }

        // The dragon and the air enemies are appended without checking for entries already in the
        // list.
        dataList.Add(BossManager.GetDragonEnemyData());
        dataList.AddRange(AirEnemyChooser.GetEnemyDataList());

        return dataList;
    }
}
