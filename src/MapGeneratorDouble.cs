/*
 * Builds a small square map with the house near one z edge and two parallel lanes winding toward
 * the opposite z edge. The size, height limit and Perlin-noise terrain come from seeded draws, and
 * the house platform search is pulled back to the last rows. The base route generator and path
 * pass are skipped. Instead, SetupWaypoints walks alternating vertical and horizontal segments
 * chosen by FindNextDirection, spawns tiles and stairs as it goes and sets the terrain under both
 * lanes. It then collects both waypoint lists and refills _pathPoints so GenerateLands leaves the
 * lane cells' tops free.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGeneratorDouble : MapGenerator
{
    protected override void SetupSize()
    {
        // For example, a draw of 0.6 gives 12 + 2 = 14 for both sides, and a second draw of 0.5
        // gives a height limit of 2 + 3 = 5.
        _length = 12 + (int)(RandomUtils.Value(_randomSeed) * 4);
        _width = _length;
        _maxHeight = (int)(RandomUtils.Value(_randomSeed) * 4) + 3;
    }

    protected override void RandomizeTerrain()
    {
        // offsetX shifts where the noise is sampled. Despite its name, offsetZ scales the sampled
        // span (draw + 0.7); for example, 1.2 spans 1.2 noise units across the grid.
        float offsetX = RandomUtils.Value(_randomSeed) * 20;
        float offsetZ = RandomUtils.Value(_randomSeed) + 0.7f;
        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _length; z++)
            {
                float y = Mathf.PerlinNoise((float)x / _width * offsetZ + offsetX, (float)z / _length * offsetZ + offsetX) * _maxHeight;
                // The +1 lifts every column by one block, and SetTerrain truncates. For example,
                // noise 0.5 with limit 5 gives 3.5, which is stored as 3.
                SetTerrain(x, z, y + 1);
            }
        }
    }

    // SetupHousePlatform overriten here cos i wanna my little maps
    protected override void SetupHousePlatform()
    {
        // With _houseHeightRange at its declared default, every square clamps to at least 5, above
        // the fallback height of 1, so the search result wins. A result with z below _length - 4
        // is moved to row _length - 2, keeping its x and height.
        FindHousePlatformPosition(new Vector3(_width / 2 - 1, 1, _length - 2));
        if (_housePlatformPosition.z < _length - 4)
        {
            _housePlatformPosition = new Vector3(_housePlatformPosition.x, _housePlatformPosition.y, _length - 2);
        }
        SetHousePlatformTerrain();
    }

    /// <summary>
    /// No PathGenerator route is built; the lanes are laid in SetupWaypoints instead.
    /// </summary>
    protected override void SetupPaths()
    {

        // skipping main path overgeneration
    }

    /// <summary>
    /// Walks outward from beside the house platform one unit step at a time, segment by segment. It
    /// stops when z leaves the inner rows or after 50 segments. Each step lays a main-lane tile
    /// and, depending on where the step falls in its segment, a tile on the parallel lane offset by
    /// secondDirection. Main-lane waypoints go to tempWp (default route) and parallel-lane
    /// waypoints go to tempWp2 (route 1).
    /// </summary>
    protected override void SetupWaypoints()
    {
        // Marks a second route for any code that reads this flag.
        PathGenerator.hasSecondPath = true;
        IntersectionPoint.ToggleInstance(false);
        int iterationCounter = 0;

        WaypointManager.Init();
        List<Vector3> tempWp = new List<Vector3>();
        List<Vector3> tempWp2 = new List<Vector3>();
        // The lanes head toward z = 0 unless the house is in the lower half.
        int finalDirectionZ = _housePosition.z < _length / 2 ? 1 : -1;
        Vector3 lastPosition = _housePlatformPosition + new Vector3(0, -1, _housePosition.z < _length / 2 ? 1 : 0);
        Vector3 secondDirection = Vector3.right;
        Vector2 lastDirection = Vector2.zero;
        Vector2 currentDirection = Vector2.left;
        float heightMarker = lastPosition.y;
        while (lastPosition.z > 0f && lastPosition.z < _length - 1 && iterationCounter < 50)
        {
            currentDirection = FindNextDirection(lastDirection, lastPosition, finalDirectionZ);
            if (lastDirection == Vector2.zero)
            {
                lastDirection = currentDirection;
            }
            secondDirection = Vector3.right;
            Vector2 normalizedDirection = currentDirection / currentDirection.magnitude;
            if (normalizedDirection.x != 0)
            {
                // On horizontal segments, the parallel lane's z side flips with the travel
                // direction. For example, moving -x toward z = 0 gives back * -1 * -1 = back,
                // which is -z.
                secondDirection = Vector3.back * normalizedDirection.x * finalDirectionZ;
            }
            int rotation = 0;
            if (currentDirection.x > 0)
            {
                rotation = 270;
            }
            else if (currentDirection.x < 0)
            {
                rotation = 90;
            }
            else if (currentDirection.y > 0)
            {
                rotation = 180;
            }
            for (int i = 0; i < currentDirection.magnitude; i++)
            {
                lastPosition += new Vector3(normalizedDirection.x, 0, normalizedDirection.y);
                if (lastPosition.z < 0 || lastPosition.z >= _length) break;
                // heightMarker keeps the previous step's lane height. The y value is the top block
                // index, one below the column height.
                heightMarker = lastPosition.y;
                lastPosition.y = _terrain[(int)lastPosition.x, (int)lastPosition.z] - 1;
                // The first two and last two steps of a segment stay at the previous height, and
                // the column is set to match, so turns are level.
                if (i <= 1 || i >= currentDirection.magnitude - 2)
                {
                    lastPosition.y = heightMarker;
                    SetTerrain((int)lastPosition.x, (int)lastPosition.z, heightMarker + 1);
                }

                // Limits each step to one unit of height change. Any change makes a stair, a
                // down-stair when the lane drops.
                if (Mathf.Abs(lastPosition.y - heightMarker) > 1)
                {
                    lastPosition.y = heightMarker + (lastPosition.y > heightMarker ? 1 : -1);
                }
                bool isStair = lastPosition.y != heightMarker;
                SpawnPath(lastPosition, isStair, rotation, lastPosition.y < heightMarker, false);
                Vector3 waypoint = lastPosition + Vector3.up;
                // On the first step, the parallel lane gets a tile only after a vertical segment
                // turning to -x, after a +x segment, or on the very first segment.
                if (i == 0)
                {
                    // parallel with last branch
                    lastPosition.y = heightMarker;
                    if (lastDirection.y != 0 && normalizedDirection.x < 0)
                    {
                        SpawnPath(lastPosition + secondDirection, isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + secondDirection + Vector3.up;
                        tempWp2.Add(waypoint - _terrainOffset);
                    }
                    // "strict corner"
                    else if (lastDirection.x > 0)
                    {
                        SpawnPath(lastPosition + secondDirection, isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + secondDirection + Vector3.up;
                        tempWp2.Add(waypoint - _terrainOffset);
                    }
                    else if (iterationCounter == 0)
                    {
                        SpawnPath(lastPosition + secondDirection, isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + secondDirection + Vector3.up;
                        tempWp2.Add(waypoint - _terrainOffset);
                    }
                }
                else if (i == currentDirection.magnitude - 1)
                {
                    // On the last step at a z edge, the parallel lane simply continues. Before
                    // some turns, it also gets a tile one step ahead, and the main lane gets one
                    // too, with both columns raised, to close the corner.
                    lastPosition.y = heightMarker;
                    if (lastPosition.z == 0 || lastPosition.z == _length - 1)
                    {
                        SpawnPath(lastPosition + secondDirection, isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + secondDirection + Vector3.up;
                        tempWp2.Add(waypoint - _terrainOffset);
                    }
                    else if (currentDirection.x > 0 || (currentDirection.y != 0 && FindNextDirection(currentDirection, lastPosition, finalDirectionZ).x < 0))
                    {
                        SpawnPath(lastPosition + secondDirection, isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + secondDirection + Vector3.up;
                        tempWp2.Add(waypoint - _terrainOffset);
                        SpawnPath(lastPosition + secondDirection + new Vector3(normalizedDirection.x, 0, normalizedDirection.y), isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + secondDirection + Vector3.up + new Vector3(normalizedDirection.x, 0, normalizedDirection.y);
                        tempWp2.Add(waypoint - _terrainOffset);
                        SetTerrain((int)lastPosition.x + (int)secondDirection.x + (int)normalizedDirection.x, (int)lastPosition.z + (int)secondDirection.z + (int)normalizedDirection.y, heightMarker + 1);
                        SpawnPath(lastPosition + new Vector3(normalizedDirection.x, 0, normalizedDirection.y), isStair, rotation, lastPosition.y < heightMarker, false);
                        waypoint = lastPosition + new Vector3(normalizedDirection.x, 0, normalizedDirection.y) + Vector3.up;
                        tempWp2.Add(waypoint - _terrainOffset);
                        SetTerrain((int)lastPosition.x + (int)normalizedDirection.x, (int)lastPosition.z + (int)normalizedDirection.y, heightMarker + 1);
                    }
                }
                else
                {
                    SpawnPath(lastPosition + secondDirection, isStair, rotation, lastPosition.y < heightMarker, false);
                    waypoint = lastPosition + secondDirection + Vector3.up;
                    tempWp2.Add(waypoint - _terrainOffset);
                }
                // Sets the parallel lane's column every step, even where no tile was spawned.
                SetTerrain((int)lastPosition.x + (int)secondDirection.x, (int)lastPosition.z + (int)secondDirection.z, heightMarker + 1);


                Vector3 lesserPlatformWaypoint = lastPosition + Vector3.up;
                tempWp.Add(lesserPlatformWaypoint - _terrainOffset);
            }
            lastDirection = normalizedDirection;
            iterationCounter++;
        }

        // Spawn points sit at the far end of each list, so both lists need at least one entry.
        WaypointManager.AddWaypoints(tempWp, true);
        EnemySpawnPointManager.SetSpawnPointPosition(tempWp[tempWp.Count - 1]);
        WaypointManager.AddWaypoints(1, tempWp2, true);
        EnemySpawnPointManager.SetSpawnPointPosition(1, tempWp2[tempWp2.Count - 1]);

        // Rebuilt from both lanes' waypoints in grid coordinates so that GenerateLands skips the
        // top blocks where lane tiles already stand.
        _pathPoints.Clear();
        foreach (var wp in tempWp)
        {
            var wpConverted = wp + _terrainOffset;

            _pathPoints.Add(new PathPoint((int)wpConverted.x, (int)wpConverted.z));
        }

        foreach (var wp in tempWp2)
        {
            var wpConverted = wp + _terrainOffset;

            _pathPoints.Add(new PathPoint((int)wpConverted.x, (int)wpConverted.z));
        }
    }

    /// <summary>
    /// Returns a segment whose length is its step count and whose axis alternates. The start counts
    /// as following a horizontal segment, so the first segment is vertical. After a vertical
    /// segment, the next goes horizontally toward the wider side and is at least 5 long. After a
    /// horizontal segment, the next goes vertically toward finalDirectionZ.
    /// </summary>
    private Vector2 FindNextDirection(Vector2 lastDirection, Vector3 position, int finalDirectionZ)
    {
        if (lastDirection == Vector2.zero)
        {
            lastDirection = Vector2.left;
        }
        if (lastDirection.x == 0)
        {
            if (position.x > _width / 2)
            {
                return Vector2.left * (int)RandomUtils.Range(_randomSeed, 5f, position.x - 2);
            }
            return Vector2.right * (int)RandomUtils.Range(_randomSeed, 5f, _width - position.x - 2);
        }

        if (finalDirectionZ > 0)
        {
            if (position.z >= _length - 5)
            {
                return Vector2.up * (position.z - 1);
            }
            return Vector2.up * (int)RandomUtils.Range(_randomSeed, 5f, _length - position.z);
        }
        if (position.z < 5)
        {
            // Near z = 0 the segment reaches the edge exactly; for example, z = 3 gives (0, -3),
            // which ends the walk.
            return Vector2.down * position.z;
        }
        return Vector2.down * (int)RandomUtils.Range(_randomSeed, 5f, position.z);
    }

    /// <summary>
    /// The lane tiles were already spawned in SetupWaypoints.
    /// </summary>
    protected override void GeneratePaths()
    {
        // no paths, path generated with land platforms
    }
}
