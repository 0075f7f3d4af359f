/*
 * Builds air-enemy waves from a difficulty number. GetEnemyWaveDataList splits the difficulty
 * budget across typeCount picks, and GetEnemyData chooses one air enemy whose level fits each
 * share. The air list is loaded from the database on first use and kept in a static field that
 * later calls reuse. GetEnemyDataList stands apart and returns the air enemies whose level is
 * below the difficulty cap.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AirEnemyChooser
{
    private const int DIFFICULTY_CAP = 3000;
    private const float LEVEL_MULTIPLIER = 1.5f;
    private const int DEFAULT_ENEMY_ID = 20;

    private static List<EnemyData> _enemyDataList = new List<EnemyData>();

	public static List<EnemyData> GetEnemyDataList()
    {
        List<EnemyData> enemyDataList = new List<EnemyData>();
        List<EnemyData> dataList = EnemyDatabase.GetDatasByType(EnemyType.Air);
        foreach (EnemyData data in dataList)
        {
            if (data.level < DIFFICULTY_CAP)
            {
                enemyDataList.Add(data);
            }
        }

        return enemyDataList;
    }

    public static List<EnemyWaveData> GetEnemyWaveDataList(int difficulty, int typeCount=1)
    {
        // Filled only while empty, so every later call reuses the list loaded by the first call.
        if (_enemyDataList.Count == 0)
        {
            _enemyDataList = EnemyDatabase.GetDatasByType(EnemyType.Air);
        }

		int difficultySeed = difficulty;
        // Seeded with the unmodified difficulty, before it is wrapped below the cap.
        RandomUtils.InitState(difficultySeed);

        List<EnemyWaveData> enemyWaveDataList = new List<EnemyWaveData>();
        // Wraps and floors the budget: 3250 becomes 250, and 3000 becomes 0 and is then raised to
        // 100.
        difficulty %= DIFFICULTY_CAP;
        if (difficulty < 100) difficulty = 100;
        for (int i = 0; i < typeCount; i++)
        {
            int remainder = difficulty;
            if (i != typeCount-1)
            {
                // Every share but the last takes 20% to 80% of what is left, and the last type
                // takes the whole remainder. For example, 500 with a value of 0.5 gives 0.2 + 0.3
                // = 50%, so this share is 250 and 250 is left.
                remainder = (int)(difficulty * (0.2f + RandomUtils.Value(difficultySeed) * 0.6f));
                difficulty -= remainder;
            }

            EnemyData enemyData = GetEnemyData(difficultySeed, remainder);
            EnemyWaveData enemyWaveData = new EnemyWaveData();
            enemyWaveData.enemyData = enemyData;
            // The cast truncates. For example, remainder 250, level 20 and spawnRate 1 give 250 /
            // 30 + 1 = 9.33, so 9 enemies.
            enemyWaveData.enemyCount = (int)(((float)remainder / (enemyData.level * LEVEL_MULTIPLIER) + 1) * enemyData.spawnRate);
            enemyWaveDataList.Add(enemyWaveData);
        }

        return enemyWaveDataList;
    }
	
	private static EnemyData GetEnemyData(int difficultySeed, int difficulty)
    {
        List<EnemyData> activeDataList = new List<EnemyData>();
        if (difficulty < 80) difficulty = 80;
        foreach (EnemyData data in _enemyDataList)
        {
            // Levels must lie strictly between difficulty/10 and difficulty/2, using integer
            // division. A share of 250 admits levels 26 to 124.
            if ((data.level > difficulty / 10) && 
                (data.level < difficulty / 2))
            {
                activeDataList.Add(data);
            }
        }

        if (activeDataList.Count > 0)
        {
            return activeDataList[RandomUtils.Range(difficultySeed, 0, activeDataList.Count)];
        }
        else
        {
            Debug.LogErrorFormat("AirEnemyChooser:GetEnemyData - No enemy generated for difficulty={0}", difficulty);
            // Used when no air enemy's level falls in the window.
            return EnemyDatabase.GetData(DEFAULT_ENEMY_ID);
        }
    }
}
