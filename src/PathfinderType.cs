/// <summary>
/// Chooses between grid-based and waypoint-based pathfinding; GridBased is the default.
/// </summary>
public enum PathfinderType
{
	GridBased,
	WaypointBased
}
