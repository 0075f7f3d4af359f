using UnityEngine;

/// <summary>
/// The difficulty budget of a wave, which the enemy choosers spend on enemies: it grows with the
/// map id and, within a map, with each wave, scaled by DifficultyController.
/// </summary>
public static class DifficultyOverTime
{
    const int BASE_DIFFICULTY = 100;
    const int DIFFICULTY_PER_MAP = 15;
    const float GROWTH_PER_WAVE = 0.15f;

    /// <summary>
    /// Map ids below 0 count as 0 and waves below 1 as 1. For example, map 10 wave 5 at multiplier
    /// 1 gives (100 + 150) x 1.6 = 400.
    /// </summary>
    public static int GetDifficulty(int mapId, int wave)
    {
        int mapDifficulty = BASE_DIFFICULTY + DIFFICULTY_PER_MAP * Mathf.Max(0, mapId);
        float waveGrowth = 1f + GROWTH_PER_WAVE * (Mathf.Max(1, wave) - 1);
        return Mathf.RoundToInt(mapDifficulty * waveGrowth * DifficultyController.multiplier);
    }
}
