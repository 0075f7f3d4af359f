/// <summary>
/// One group of a wave: which enemy and how many of it.
/// </summary>
public class EnemyWaveData
{
    public EnemyData enemyData;
    public int enemyCount;

    public override string ToString()
    {
        return string.Format("[EnemyWaveData: enemyData={0}, enemyCount={1}]", enemyData, enemyCount);
    }
}
