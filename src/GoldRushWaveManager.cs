/*
 * Generates gold rush waves and counts the enemies still alive for each EnemyData. When the last
 * counted enemy dies, it reports the wave as complete to GoldRushManager. StartGenerating clears
 * the counts, resets buffs on wave one or lower, and generates at a difficulty of currentWave
 * times _difficultyMultiplier. GenerateWave starts one spawning coroutine for each wave entry, and
 * only the final enemy of the final entry carries the reward chest.
 */
using System.Collections;
using UnityEngine;
using CalriRio;
using System.Collections.Generic;

public class GoldRushWaveManager : WaveManager 
{
    static int _rewardPatternIndex = 0;

    [SerializeField] int _difficultyMultiplier = 200;

    /// <summary>
    /// Static, so it is shared across instances. An entry is removed once its count reaches zero,
    /// so an empty dictionary means every counted enemy is gone.
    /// </summary>
    static Dictionary<EnemyData, int> _spawnedEnemyDict = new Dictionary<EnemyData, int>();

    void OnEnable() 
    {
        Enemy.enemyDiedEvent += UpdateEnemyDict;
    }

    void OnDisable() 
    {
        Enemy.enemyDiedEvent -= UpdateEnemyDict;
    }

    /// <summary>
    /// Deaths of enemies whose data is not counted are ignored and cannot complete the wave.
    /// </summary>
    void UpdateEnemyDict (Enemy enemy) 
    {
        EnemyData enemyData = enemy.enemyData;

        if (!_spawnedEnemyDict.ContainsKey(enemyData))
            return;

        int currNum = _spawnedEnemyDict[enemyData];
        
        currNum--;

		if (currNum > 0)
			_spawnedEnemyDict[enemyData] = currNum;
		else
			_spawnedEnemyDict.Remove(enemyData);

        if (_spawnedEnemyDict == null || _spawnedEnemyDict.Count <= 0) 
        {
            GoldRushManager.OnCurrentWaveCompleted();
        }
    }

    public override void StartGenerating () 
    {
        this.enabled = true;

        _spawnedEnemyDict.Clear();

        if (WaveManager.currentWave <= 1)
            BuffManager.ResetBuff();

        GenerateWave((int)WaveManager.currentWave * _difficultyMultiplier);
    }

    public override void StopGenerating () 
    {
        base.StopGenerating();

        this.enabled = false;
    }

    protected override int GetDifficulty (float dummy) 
    {
        return DifficultyOverTime.GetDifficulty(HometownManager.unlockedMapCount, WaveManager.currentWave);
    }

    public override void GenerateWave (int difficulty) 
    {
        // The second argument cycles 1, 2, 3 with the wave: wave 4 gives ((4-1)%3)+1 = 1.
        List<EnemyWaveData> ewdList = EnemyChooser.GetEnemyWaveDataList(difficulty, (((int)WaveManager.currentWave - 1) % 3) + 1, false, true);

        for (int i=0; i<ewdList.Count; i++) 
        {
            EnemyWaveData ewd = ewdList[i];
            // Registers the key with zero. The coroutine started next adds the real count before
            // its first yield, so every entry is counted before any spawn.
            UpdateSpawnedEnemyDict(ewd.enemyData);

            bool isLastEnemy = i == ewdList.Count - 1;

            StartCoroutine(GenerateWaveRewardCoroutine(isLastEnemy, ewd));
        }
    }

    protected override IEnumerator GenerateWaveCoroutine (EnemyWaveData ewData) 
	{
        yield return null;
	}

    protected IEnumerator GenerateWaveRewardCoroutine (bool isLastEnemy, EnemyWaveData ewData) 
	{   
        int enemyCount = ewData.enemyCount;

        int extraPathCount = WaypointManager.pathCount - 1;
        if (extraPathCount > 0) 
        {
            // Each extra path adds 30 percent: 10 enemies with 3 paths become round(10*1.6) = 16.
            enemyCount = Mathf.RoundToInt(enemyCount * (1 + 0.3f * extraPathCount));
        }

        UpdateSpawnedEnemyDict(ewData.enemyData, enemyCount);
        
        for (int j=0; j<enemyCount; j++)
        {
            // The spacing divides by the unscaled ewData.enemyCount, not by the scaled enemyCount.
            yield return new WaitForSeconds(_waveDuration / ewData.enemyCount);

            // True only on the last spawn of the last entry, which then spawns with the second
            // argument false and gets the chest.
            bool addChestDrop = isLastEnemy && j == enemyCount - 1;

            Enemy enemy = SpawnEnemy(ewData.enemyData, !addChestDrop);

            if (addChestDrop && enemy != null) 
            {
                _rewardPatternIndex++;

                AddDrop(enemy);
            }
        }
    }

    void AddDrop (Enemy enemy) 
    {
        // Loads the chest prefab and parents it under the enemy. It returns without a drop if the
        // prefab or its EnemyDrop is missing, and the reward comes from
        // GoldRushManager.GetRewardItem.
        GameObject chestGO = NGUITools.AddChild(enemy.gameObject, Resources.Load<GameObject>("GoldRushChestbox"));

        if (chestGO == null)
            return;

        EnemyDrop enemyDrop = chestGO.GetComponent<EnemyDrop>();

        if (enemyDrop == null)
            return;

        enemyDrop.SetEnemy(enemy);

        BaseItem item = GoldRushManager.GetRewardItem();

        enemyDrop.Init(enemy, item);
    }

    /// <summary>
    /// The default amount of zero only ensures the key exists. Repeated data in a wave adds to the
    /// same count.
    /// </summary>
    void UpdateSpawnedEnemyDict (EnemyData enemyData, int amount = 0) 
    {
        if (!_spawnedEnemyDict.ContainsKey(enemyData))
		{
			_spawnedEnemyDict.Add(enemyData, amount);
		}
		else
		{
			_spawnedEnemyDict[enemyData] += amount;
		}
	}
}
