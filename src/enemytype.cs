/// <summary>
/// Where an enemy moves: land, sea or air; Land is the default.
/// </summary>
public enum EnemyType
{
	Land,
    Sea,
    Air,
}
