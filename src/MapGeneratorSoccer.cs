/*
 * Builds a fixed flat 26 by 17 soccer field with five parallel lanes running from x = 0 toward the
 * house at the high-x end. SpawnHouse places the house, goal post, field, stands and lights.
 * SetupWaypoints lays the lanes, drops a despawner at each lane's house end and puts the ball on
 * the first lane. Only the first spawn point is shown at first, and SoccerGoal reveals more as
 * waves pass. Random props are turned off.
 */
using CalriRio;
using System.Collections.Generic;
using UnityEngine;

public class MapGeneratorSoccer : MapGenerator
{
    [SerializeField]
    private GameObject _goalPostPrefab;

    [SerializeField]
    private GameObject _soccerFieldPrefab;

    [SerializeField]
    private GameObject _stadiumLightPrefab;

    [SerializeField]
    private GameObject _seatingsPrefab;

    [SerializeField]
    private GameObject _soccerBallPrefab;

    [SerializeField]
    private GameObject _enemyDespawnerPrefab;

    /// <summary>
    /// Ground height for every cell; the house, props and lanes are all placed relative to it.
    /// </summary>
    [SerializeField]
    private int _height = 4;

    protected override void SetupSize()
    {
        _length = 17;
        _width = 26;
        _maxHeight = 1;
    }

    protected override void RandomizeTerrain()
    {
        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _length; z++)
            {
                SetTerrain(x, z, _height);
            }
        }
    }

    protected override void FindHousePlatformPosition(Vector3 dummy)
    {
        // The house sits two cells in from the high-x edge on the middle row, z = 8.
        _housePlatformPosition = new Vector3(_width - 2, _height, _length / 2);
    }

    protected override void SpawnHouse()
    {
        base.SpawnHouse();

        // Turned a quarter about y and shifted half a cell toward lower z.
        _houseGO.transform.Rotate(Vector3.up * 90f);
        _houseGO.transform.localPosition += Vector3.back * 0.5f;

        SpawnProp(_soccerFieldPrefab, _terrainOffset + new Vector3(-0.5f, _height - 0.5f, -0.5f));

        // The goal post goes just in front of the house and gets the SoccerGoal singleton, which
        // SoccerBall targets once it runs out of waypoints.
        GameObject goalPost = SpawnProp(_goalPostPrefab, _housePosition + new Vector3(-1.5f, -1f, -0.5f));
        goalPost.name = "Soccer Goal Post Right";
        goalPost.AddComponent<SoccerGoal>();

        // Three stands line each long side: at z = 1 facing in, and at z = _length - 2 turned 180
        // degrees.
        SpawnProp(_seatingsPrefab, new Vector3(_width / 2 - 0.5f, _height - 0.5f, 1));
        SpawnProp(_seatingsPrefab, new Vector3(_width / 2 + 6f, _height - 0.5f, 1));
        SpawnProp(_seatingsPrefab, new Vector3(_width / 2 - 7f, _height - 0.5f, 1));

        GameObject seatingGO = SpawnProp(_seatingsPrefab, new Vector3(_width / 2 - 0.5f, _height - 0.5f, _length - 2));
        seatingGO.transform.localEulerAngles = Vector3.up * 180f;

        seatingGO = SpawnProp(_seatingsPrefab, new Vector3(_width / 2 + 6f, _height - 0.5f, _length - 2));
        seatingGO.transform.localEulerAngles = Vector3.up * 180f;

        seatingGO = SpawnProp(_seatingsPrefab, new Vector3(_width / 2 - 7f, _height - 0.5f, _length - 2));
        seatingGO.transform.localEulerAngles = Vector3.up * 180f;

        // Four lights sit at x = 23 and x = 2 on both long edges, with the far-side pair turned
        // 180 degrees.
        SpawnProp(_stadiumLightPrefab, new Vector3(_width / 2 + 10f, _height - 0.5f, 0));
        SpawnProp(_stadiumLightPrefab, new Vector3(_width / 2 - 11, _height - 0.5f, 0));

        GameObject stadiumLight = SpawnProp(_stadiumLightPrefab, new Vector3(_width / 2 + 10f, _height - 0.5f, _length - 1));
        stadiumLight.transform.localEulerAngles = Vector3.up * 180f;

        stadiumLight = SpawnProp(_stadiumLightPrefab, new Vector3(_width / 2 - 11, _height - 0.5f, _length - 1));
        stadiumLight.transform.localEulerAngles = Vector3.up * 180f;
    }

    protected override void SetupPaths()
    {

    }

    protected override void SetupWaypoints()
    {
        WaypointManager.Init();
        IntersectionPoint.ToggleInstance(false);
        _pathPoints.Clear();

        // Lanes start at the middle row 8 and alternate outward through 10, 6, 12 and 4, so lane
        // indices 0 to 4 map to these rows and the lowest indices are the central lanes.
        int[] zPath = new int[] { 8, 10, 6, 12, 4 };
        for (int zIndex = 0; zIndex < zPath.Length; zIndex++)
        {
            int z = zPath[zIndex];
            List<Vector3> list = new List<Vector3>();
            // Each lane runs from x = 22 down to 0, giving 23 cells. list[0] is the house end, and
            // the last entry, x = 0, is the spawn point.
            for (int x = _width - 4; x >= 0; x--)
            {
                Vector3 position = new Vector3(x, _height - 1, z);
                SpawnPath(position, false, 270, false, false);
                list.Add(position - _terrainOffset + Vector3.up);
                _pathPoints.Add(new PathPoint(x, z));
            }

            WaypointManager.AddWaypoints(zIndex, list, true);
            EnemySpawnPointManager.SetSpawnPointPosition(zIndex, list[list.Count - 1]);
            // The despawner sits at list[0], with the terrain offset added back.
            SpawnProp(_enemyDespawnerPrefab, list[0] + _terrainOffset);

            if (zIndex == 0)
            {
                // On lane 0, the ball goes on the fourth-from-last cell, x = 3.
                SpawnProp(_soccerBallPrefab, _pathPoints[_pathPoints.Count-4].ToVector3(_height - 0.5f));
            }
        }

        // Hides every spawn point except lane 0's until SoccerGoal calls ShowExtra.
        EnemySpawnPointManager.HideNotFirst();
    }

    protected override void GeneratePaths()
    {

    }

    protected override bool CanGenerateProp(Vector3 position)
    {
        return false;
    }

    protected override GameObject GenerateProp(Vector3 position)
    {
        GameObject prop = base.GenerateProp(position);
        // Props at z = 0 keep their rotation; all others are turned 180 degrees.
        prop.transform.localEulerAngles = Vector3.up * (position.z == 0 ? 0 : 180);

        return prop;
    }
}
