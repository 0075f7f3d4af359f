/*
 * Builds a long strip map, either a hometown map or a dungeon map. The strip is mirrored across
 * its width, the house sits near the far end, and two side-by-side paths run toward z = 0. In
 * hometown, CheckCanGenerate hands some map ids to the original or spiral generator instead.
 * RandomizeTerrain draws _stairGap, which SetupWaypoints reuses to space its stairs, so terrain
 * must be randomized before waypoints or the default gap of 5 is used. ShouldSkipBlock leaves the
 * two centre columns empty, the same x positions where SetupWaypoints lays path blocks.
 */
using CalriRio;
using System.Collections.Generic;
using UnityEngine;

public class MapGeneratorLong : MapGenerator
{
    [SerializeField]
    private MapGeneratorOriginal _generatorOriginal;

    [SerializeField]
    private MapGeneratorSpiral _generatorSpiral;

    /// <summary>
    /// Steps between stair pairs on the path; RandomizeTerrain overwrites this before
    /// SetupWaypoints reads it.
    /// </summary>
    private int _stairGap = 5;

    protected override bool CheckCanGenerate()
    {
        // The map id checks run in order: id 9 (9 % 4 == 1) goes to the original generator, id 6
        // (6 % 4 == 2, 6 % 3 == 0) goes to the spiral one, and id 7 matches neither and is built
        // here.
        if (WorldManager.currentWorldType == WorldType.Hometown)
        {
            if (HometownManager.currentMapId % 4 == 1)
            {
                PathGenerator.hasSecondPath = false;
                _generatorOriginal.SetMapController(_worldMapController);
                _generatorOriginal.Generate(_randomSeed, _percent);
                return false;
            }
            else if (HometownManager.currentMapId % 3 == 0)
            {
                PathGenerator.hasSecondPath = false;
                _generatorSpiral.SetMapController(_worldMapController);
                _generatorSpiral.Generate(_randomSeed, _percent);
                return false;
            }
        }

        return true;
    }

    protected override void SetupSize()
    {
        // Dungeon maps use a fixed 25 by 3 strip. Elsewhere a random value of 0.5 gives length 20
        // + 5 = 25 and width (3 + 1) * 2 = 8, so the non-dungeon width is always even and the
        // mirroring below splits it into equal halves.
        if (DungeonManager.isInDungeon)
        {
            _length = 25;
            _width = 3;
        }
        else
        {
            _length = 20 + (int)(10f * RandomUtils.Value(_randomSeed));
            _width = (3 + (int)(3f * RandomUtils.Value(_randomSeed))) * 2;
        }
        _maxHeight = 5;
    }

    protected override void RandomizeTerrain()
    {
        float overhangScale = 0.5f * RandomUtils.Value(_randomSeed);
        float overhangRange = 1f + 3f * RandomUtils.Value(_randomSeed);
        bool hasMiddlePath = RandomUtils.Value(_randomSeed) > 0.3f;
        int stepInterval = 3 + (int)(RandomUtils.Value(_randomSeed) * 3);
        int riseShape = (int)(RandomUtils.Value(_randomSeed) * 3);
        _stairGap = (int)(RandomUtils.Value(_randomSeed) * 10);
        // Only the first half of the width is computed, and each height is written to row z and
        // its mirror _width - 1 - z. The first index of _terrain runs across the width and the
        // second along the length. With the dungeon width of 3, z only reaches 0, so middle row 1
        // is not written here.
        for (int z = 0; z < _width / 2; z++)
        {
            for (int x = 0; x < _length; x++)
            {
                int height = 0;
                // The base height falls stepwise toward the house end. With length 25 and gap 4, x
                // = 0 gives 25 / 5 = 5 plus a sine ripple of up to overhangRange, and the last
                // three columns are left for the flat house end.
                if (x < _length - 3)
                {
                    height = (_length - x) / (1 + _stairGap) + (int)(overhangRange * Mathf.Sin((_length - x - 2) * Mathf.PI * overhangScale));
                }
                
                // Only riseShape 2 keeps the sloped base: it zeroes every stepInterval-th column
                // and adds a term that shrinks as z grows. Shapes 0 and 1 replace the base with a
                // random height scaled by _maxHeight.
                if (riseShape == 2 && x % stepInterval == 0)
                {
                    height = 0;
                }
                else if (riseShape != 2)
                {
                    height = (int)(RandomUtils.Value(_randomSeed) * _maxHeight);
                }
                else
                {
                    height += (int)(_width / overhangRange - z);
                }

                if (x >= _length - 3)
                {
                    height = 1;
                }

                // With a middle path, rows near the centre rise and edge rows sink: width 8 gives
                // +2 at z = 3 and -1 at z = 0. Otherwise the edges rise instead, +4 at z = 0 and
                // +1 at z = 3.
                if (hasMiddlePath)
                {
                    height -= Mathf.Abs(_width / 2 - z) - 3;
                }
                else
                {
                    height += Mathf.Abs(_width / 2 - z);
                }

                // Caps the height at 15; there is no lower bound, so values can go negative.
                if (height > 15)
                {
                    height = 15;
                }

                _terrain[z, x] = height;
                _terrain[_width - 1 - z, x] = height;
            }
        }
    }

    protected override void SetupHousePlatform()
    {
        // The house sits on the two centre columns two cells from the far end, and the 2 by 2 pad
        // under it is set to height 2.
        _housePlatformPosition = new Vector3(_width / 2 - 1, 1, _length - 2);

        for (int x = 0; x <= 1; x++)
        {
            for (int z = 0; z <= 1; z++)
            {
                _terrain[(int)_housePlatformPosition.x + x, (int)_housePlatformPosition.z + z] = 2;
            }
        }
    }

    protected override void SetupPaths()
    {

    }

    protected override void SetupWaypoints()
    {
        // Two parallel lanes are built, so the second path and spawn point 1 are switched on.
        PathGenerator.hasSecondPath = true;

        IntersectionPoint.ToggleInstance(false);
        EnemySpawnPointManager.Toggle(1, true);

        int count = 0;
        // The walk starts one cell in front of the house pad and steps toward z = 0, laying two
        // path blocks side by side each time. It stops after 40 waypoints or on reaching z = 0.
        Vector3 nextWaypoint = new Vector3(_width / 2 - 1, 1, _length - 3);
        int level = 1;
        int stairCounter = 5;
        bool stairTime = false;
        WaypointManager.Init();

        List<Vector3> firstList = new List<Vector3>();
        List<Vector3> secondList = new List<Vector3>();

        while (count < 40)
        {
            if (nextWaypoint.z <= 0) break;

            // Waypoints are taken before the step, one unit above the current cells, at the level
            // height set at the end of the previous iteration.
            Vector3 pos1 = nextWaypoint + Vector3.up;
            Vector3 pos2 = nextWaypoint + new Vector3(1, 1, 0);

            SpawnObject(_worldMapController.blockPathPrefab, nextWaypoint);
            SpawnObject(_worldMapController.blockPathPrefab, nextWaypoint + Vector3.right);
            nextWaypoint += Vector3.back;

            stairCounter -= 1;
            // A stair pair is placed after the fifth step and then every _stairGap steps, each
            // pair raising the level by one. With a gap of 4, stairs come at steps 5, 9, 13 and so
            // on.
            if (stairCounter == 0)
            {
                // Above level 10, or within three cells of the edge, no stair is placed; that step
                // adds no waypoint and does not count toward 40. stairCounter then goes negative,
                // so no later stairs come. A gap of 0 likewise leaves the counter at zero, so it
                // goes negative on the next step.
                if (level > 10 || nextWaypoint.z < 3) continue;
                
                Transform t = SpawnObject(_worldMapController.stairsPrefab, nextWaypoint + new Vector3(0, 0.5f, 1)).transform;
                t.localEulerAngles = Vector3.up * 180f;
                t = SpawnObject(_worldMapController.stairsPrefab, nextWaypoint + new Vector3(1, 0.5f, 1)).transform;
                t.localEulerAngles = Vector3.up * 180f;

                level++;
                stairTime = true;
                stairCounter += _stairGap;
            }
            else
            {
                stairTime = false;
            }

            // Waypoints on a stair step are raised half a unit.
            if (stairTime)
            {
                pos1 += Vector3.up * 0.5f;
                pos2 += Vector3.up * 0.5f;
            }

            firstList.Add(pos1 - _terrainOffset);
            secondList.Add(pos2 - _terrainOffset);

            nextWaypoint.y = level;
            count++;
        }

        // The last entry of each lane, the point farthest from the house, becomes that lane's
        // enemy spawn point.
        WaypointManager.AddWaypoints(firstList, true);
        EnemySpawnPointManager.SetSpawnPointPosition(firstList[firstList.Count - 1]);

        WaypointManager.AddWaypoints(1, secondList, true);
        EnemySpawnPointManager.SetSpawnPointPosition(1, secondList[secondList.Count - 1]);
    }

    protected override bool ShouldSkipBlock(int x, int y, int z)
    {
        // Omits terrain blocks in the two centre columns where SetupWaypoints lays path blocks,
        // keeping the last two rows under the house solid.
        return (x == _width / 2 || x == _width / 2 - 1) && z < _length - 2;
    }

    protected override void GeneratePaths()
    {

    }
}
