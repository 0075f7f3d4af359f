/*
 * Builds ground and sea enemy waves from a difficulty number. Both public methods filter the
 * database the same way: land only, or everything except air when sea enemies are allowed, then by
 * the Endless flag or the current map habitat. GetEnemyWaveDataList refills the shared static list
 * on every call, seeds RandomUtils with the raw difficulty and splits the budget over typeCount
 * picks. GetEnemyData reads that shared list, so it depends on the refill happening first.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EnemyChooser
{
    public const int DIFFICULTY_CAP = 3000;
    private const float LEVEL_MULTIPLIER = 1.5f;

    private static List<EnemyData> _enemyDataList = new List<EnemyData>();

    public static List<EnemyData> GetEnemyDataList(bool isEndless=false, bool hasSeaEnemies=true)
    {
        List<EnemyData> enemyDataList = new List<EnemyData>();
        List<EnemyData> dataList;
        if (!hasSeaEnemies)
        {
            dataList = EnemyDatabase.GetDatasByType(EnemyType.Land);
        }
        else
        {
            dataList = EnemyDatabase.GetDatasByExcludeType(EnemyType.Air);
        }

        foreach (EnemyData data in dataList)
        {
            if (isEndless)
            {
                if (!data.inEndless) continue;
            }
            else
            {
                if (!data.CheckHabitat(MapGenerator.currentHabitat)) continue;
            }

            // Only this listing method applies the cap. The wave pool keeps higher levels,
            // although the level window never admits them, since its upper bound stays below 1500;
            // only the fallback pick can return one.
            if (data.level < DIFFICULTY_CAP)
            {
                enemyDataList.Add(data);
            }
        }

        return enemyDataList;
    }

    public static List<EnemyWaveData> GetEnemyWaveDataList(int difficulty, int typeCount=1, bool isEndless=false, bool hasSeaEnemies=true)
    {
        // Cleared on every call, so the pool matches this call's Endless and sea flags.
        _enemyDataList.Clear();
        List<EnemyData> dataList;
        if (!hasSeaEnemies)
        {
            dataList = EnemyDatabase.GetDatasByType(EnemyType.Land);
        }
        else
        {
            dataList = EnemyDatabase.GetDatasByExcludeType(EnemyType.Air);
        }
        foreach (EnemyData data in dataList)
        {
            if (isEndless)
            {
                if (!data.inEndless) continue;
            }
            else
            {
                if (!data.CheckHabitat(MapGenerator.currentHabitat)) continue;
            }

            _enemyDataList.Add(data);
        }

        int difficultySeed = difficulty;
        RandomUtils.InitState(difficultySeed);
        
        List<EnemyWaveData> enemyWaveDataList = new List<EnemyWaveData>();
        // Wraps and floors the budget: 3250 becomes 250, and 3000 becomes 0 and is then raised to
        // 100.
        difficulty %= DIFFICULTY_CAP;
        if (difficulty < 100) difficulty = 100;

        for (int i=0; i<typeCount; i++)
        {
            int remainder = difficulty;
            if (i != typeCount-1)
            {
                // Takes 20% to 80% of what is left; the last type gets the whole remainder. For
                // example, 1000 with a value of 0.25 gives 0.35, so this share is 350 and 650 is
                // left.
                remainder = (int)(difficulty * (0.2f + RandomUtils.Value(difficultySeed) * 0.6f));
                difficulty -= remainder;
            }
            
            EnemyData enemyData = GetEnemyData(difficultySeed, remainder);
            if (enemyData == null)
            {
                Debug.LogErrorFormat("DifficutlyGenerator:GenerateEnemyWaveDataList - EnemyData=null! difficultySeed={0}, remainder={1}", difficultySeed, remainder);
                // A null pick skips its share, so the list can hold fewer than typeCount entries,
                // or none.
                continue;
            }

            EnemyWaveData enemyWaveData = new EnemyWaveData();
            enemyWaveData.enemyData = enemyData;
            // Rounded, not truncated. For example, remainder 650, level 50 and spawnRate 1.2 give
            // (650 / 75 + 1) × 1.2 = 11.6, so 12.
            int count = Mathf.RoundToInt(((float)remainder / (enemyData.level * LEVEL_MULTIPLIER) + 1f) * enemyData.spawnRate);
            // Raises any count below 1 to 1; the upper bound is the count itself, so larger values
            // pass unchanged.
            enemyWaveData.enemyCount = Mathf.Clamp(count, 1, count);
            enemyWaveDataList.Add(enemyWaveData);
        }

        return enemyWaveDataList;
    }
	
	private static EnemyData GetEnemyData(int difficultySeed, int difficulty)
    {
        List<EnemyData> activeDataList = new List<EnemyData>();
        // The floor of 80 gives a window of levels 9 to 39.
        if (difficulty < 80) difficulty = 80;

        for (int i=0; i<_enemyDataList.Count; i++)
        {
            if ((_enemyDataList[i].level > difficulty / 10) && 
                (_enemyDataList[i].level < difficulty / 2))
            {
                activeDataList.Add(_enemyDataList[i]);
            }
        }

        if (activeDataList.Count > 0)
        {
            return activeDataList[RandomUtils.Range(difficultySeed, 0, activeDataList.Count)];
        }
        else
        {
            // With no level match, the first pool entry is used whatever its level. The result is
            // null only when the pool is empty.
            if (_enemyDataList.Count >= 1)
            {
                return _enemyDataList[0];
            }

            return null;
        }
    }
}
