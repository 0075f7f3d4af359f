using System.Collections.Generic;

/// <summary>
/// Random numbers. The unseeded calls use Unity's global random state. The seeded calls draw from
/// a stream of their own for each seed, so map generation with one seed repeats whatever else
/// draws numbers; InitState restarts every stream.
/// </summary>
public static class RandomUtils
{
    private static readonly Dictionary<int, System.Random> _seededRandoms = new Dictionary<int, System.Random>();

    public static void InitState(int seed)
    {
        UnityEngine.Random.InitState(seed);
        _seededRandoms.Clear();
    }

    /// <summary>
    /// min inclusive, max exclusive.
    /// </summary>
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static float Value()
    {
        return UnityEngine.Random.value;
    }

    /// <summary>
    /// min inclusive, max exclusive, as Unity's int Range; max at or below min gives min.
    /// </summary>
    public static int Range(int seed, int min, int max)
    {
        return max <= min ? min : GetRandom(seed).Next(min, max);
    }

    public static float Range(int seed, float min, float max)
    {
        return min + Value(seed) * (max - min);
    }

    /// <summary>
    /// 0 inclusive to 1 exclusive.
    /// </summary>
    public static float Value(int seed)
    {
        return (float)GetRandom(seed).NextDouble();
    }

    private static System.Random GetRandom(int seed)
    {
        System.Random random;
        if (!_seededRandoms.TryGetValue(seed, out random))
        {
            random = new System.Random(seed);
            _seededRandoms.Add(seed, random);
        }
        return random;
    }
}
