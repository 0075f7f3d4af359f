/// <summary>
/// Static count of live enemies plus a kill tally; IsAllEnemyClear counts zero or a negative total
/// as clear, and ResetCounter leaves killCount alone.
/// </summary>
public class EnemyCounter {

    public static int totalEnemies = 0;
    public static int killCount;

    public static void AddEnemy(int i = 1)
    {
        totalEnemies += i;
    }

    public static void RemoveEnemy(int i = 1)
    {
        totalEnemies -= i;
    }

    public static bool IsAllEnemyClear()
    {
        return totalEnemies <= 0;
    }

    public static void ResetCounter()
    {
        totalEnemies = 0;
    }

    public static void ResetKillCount()
    {
        killCount = 0;
    }
}
