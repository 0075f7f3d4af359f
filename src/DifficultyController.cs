using UnityEngine;

/// <summary>
/// Scales the difficulty of the current world's waves; DifficultyOverTime applies the multiplier.
/// </summary>
public static class DifficultyController
{
    const float EASY_MULTIPLIER = 0.8f;
    const float HARD_MULTIPLIER = 1.3f;

    public static float multiplier { get; private set; } = 1f;

    public static void SetEasy()
    {
        multiplier = EASY_MULTIPLIER;
    }

    public static void SetHard()
    {
        multiplier = HARD_MULTIPLIER;
    }

    /// <summary>
    /// Between easy and hard, the same for the same map every time. It uses its own generator so
    /// the shared map seed is not consumed.
    /// </summary>
    public static void SetRandomDifficulty(int mapId)
    {
        float value = (float)new System.Random(mapId).NextDouble();
        multiplier = Mathf.Lerp(EASY_MULTIPLIER, HARD_MULTIPLIER, value);
    }
}
