using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The paths enemies walk, built by the map generators. Each path runs from index 0, the spawn
/// end, to its last index, the house end. Path index -1 is the sea route of SeaEnemySpawner.
/// </summary>
public static class WaypointManager
{
    static readonly List<List<Vector3>> _paths = new List<List<Vector3>>();
    static List<Waypoint> _staticWaypoints = new List<Waypoint>();
    static List<Transform> _seaWaypoints = new List<Transform>();

    /// <summary>
    /// True while the current path comes from a StaticMap's Waypoint objects.
    /// </summary>
    public static bool isStaticPath { get; private set; }

    public static int pathCount
    {
        get { return _paths.Count; }
    }

    /// <summary>
    /// Clears the land paths before a map sets up its own. The sea route is kept.
    /// </summary>
    public static void Init()
    {
        _paths.Clear();
        _staticWaypoints = new List<Waypoint>();
        isStaticPath = false;
    }

    public static void AddWaypoint(Vector3 position)
    {
        AddWaypoint(0, position);
    }

    public static void AddWaypoint(int pathIndex, Vector3 position)
    {
        GetPath(pathIndex).Add(position);
    }

    public static void AddWaypoints(List<Vector3> positions, bool reverse)
    {
        AddWaypoints(0, positions, reverse);
    }

    /// <summary>
    /// reverse is for lists collected from the house outward, so index 0 stays the spawn end.
    /// </summary>
    public static void AddWaypoints(int pathIndex, List<Vector3> positions, bool reverse)
    {
        List<Vector3> list = new List<Vector3>(positions);
        if (reverse)
            list.Reverse();
        GetPath(pathIndex).AddRange(list);
    }

    public static void AddStaticWaypoints(List<Waypoint> waypoints)
    {
        _staticWaypoints = new List<Waypoint>(waypoints);
        isStaticPath = true;
    }

    public static Waypoint GetStaticWaypoint(int index)
    {
        return (index >= 0 && index < _staticWaypoints.Count) ? _staticWaypoints[index] : null;
    }

    public static void SetSeaWaypoints(List<Transform> waypoints)
    {
        _seaWaypoints = waypoints ?? new List<Transform>();
    }

    public static int GetWaypointCount(MapType mapType)
    {
        return _paths.Count > 0 ? _paths[0].Count : 0;
    }

    /// <summary>
    /// An index past either end is clamped to it. A path that does not exist falls back to path 0,
    /// and an empty path gives Vector3.zero.
    /// </summary>
    public static Vector3 GetPathWaypointPosition(int pathIndex, int waypointIndex)
    {
        if (pathIndex < 0)
        {
            if (_seaWaypoints.Count == 0)
                return Vector3.zero;
            return _seaWaypoints[Mathf.Clamp(waypointIndex, 0, _seaWaypoints.Count - 1)].position;
        }
        List<Vector3> path = pathIndex < _paths.Count ? _paths[pathIndex] : (_paths.Count > 0 ? _paths[0] : null);
        if (path == null || path.Count == 0)
            return Vector3.zero;
        return path[Mathf.Clamp(waypointIndex, 0, path.Count - 1)];
    }

    /// <summary>
    /// True once the index is past the path's last waypoint, that is, the walker has reached the
    /// house end (or, on the sea route, the end of the loop).
    /// </summary>
    public static bool IsLastWaypoint(int pathIndex, int waypointIndex)
    {
        int count = pathIndex < 0 ? _seaWaypoints.Count
            : (pathIndex < _paths.Count ? _paths[pathIndex].Count : (_paths.Count > 0 ? _paths[0].Count : 0));
        return waypointIndex >= count;
    }

    /// <summary>
    /// The waypoint before the one nearest to position on any land path, or Vector3.zero when the
    /// nearest is a path's first waypoint or there is none.
    /// </summary>
    public static Vector3 GetPreviousWaypointByNearestPosition(Vector3 position)
    {
        Vector3 previous = Vector3.zero;
        float nearest = float.MaxValue;
        foreach (List<Vector3> path in _paths)
        {
            for (int i = 0; i < path.Count; i++)
            {
                float distance = Vector3.Distance(path[i], position);
                if (distance < nearest)
                {
                    nearest = distance;
                    previous = i > 0 ? path[i - 1] : Vector3.zero;
                }
            }
        }
        return previous;
    }

    static List<Vector3> GetPath(int pathIndex)
    {
        while (_paths.Count <= pathIndex)
            _paths.Add(new List<Vector3>());
        return _paths[pathIndex];
    }
}
