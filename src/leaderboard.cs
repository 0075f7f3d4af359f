/// <summary>
/// Leaderboard identifiers; Maps is currently the only member, with the value zero.
/// </summary>
public enum Leaderboard
{
	Maps
}
