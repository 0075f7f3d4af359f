/*
 * Builds a raised block map whose single path starts at the centre, runs out to the edge and then
 * around, descending one level at set cells. The current map index picks the shape: some indices
 * go to the original generator, and others cut crosses, grid lines or corners, or add slopes.
 * RandomizeTerrain sets _skipColumnIndex, which SetupWaypoints uses as a turning line and
 * ShouldSkipBlock uses to hollow out grid lines, so terrain must be randomized before both.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGeneratorSpiral : MapGenerator
{
    [SerializeField]
    private MapGeneratorOriginal _generatorOriginal;

    /// <summary>
    /// When false, every map gets the same grid-line pattern, whatever its index.
    /// </summary>
    [SerializeField]
    private bool _randomizeTerrainFromMapIndex = true;

    /// <summary>
    /// Spacing of the grid lines cut into the terrain; -1 means no lines.
    /// </summary>
    private int _skipColumnIndex = -1;

    protected override bool CheckCanGenerate()
    {
        // Indices 1, 4, 7 and so on go to the original generator.
        if (_generatorOriginal != null && _currentMapIndex % 3 == 1)
        {
            PathGenerator.hasSecondPath = false;
            _generatorOriginal.SetMapController(_worldMapController);
            _generatorOriginal.Generate(_randomSeed, _percent);
            return false;
        }

        return true;
    }

    protected override void SetupSize()
    {
        // With index-driven shapes, indices not divisible by 3 give each side its own random size;
        // the others are square. The height cap follows the size: 5 by 5 gives 120 / 10 - 1 = 11.
        if (_randomizeTerrainFromMapIndex && _currentMapIndex % 3 != 0)
        {
            _length = 5 + RandomUtils.Range(_randomSeed, 0, 3);
            _width = 5 + RandomUtils.Range(_randomSeed, 0, 8);
        }
        else
        {
            _length = 5 + RandomUtils.Range(_randomSeed, 0, 3);
            _width = _length;
        }
        _maxHeight = 120 / (_width + _length) - 1;
    }

    protected override void RandomizeTerrain()
    {
        // Odd indices, and fixed mode, get a spacing of 2 plus a random offset; even indices get
        // -1. The odd-index checks below only use the spacing when it has been set.
        if (!_randomizeTerrainFromMapIndex || _currentMapIndex % 2 == 1)
        {
            _skipColumnIndex = 2 + RandomUtils.Range(_randomSeed, 0, 3);
        }
        else
        {
            _skipColumnIndex = -1;
        }

        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _length; z++)
            {
                if (_randomizeTerrainFromMapIndex)
                {
                    if (_currentMapIndex % 7 == 0)
                    {
                        // Multiples of 7 carve a cross: cells with x or z in the middle half drop
                        // to 0.
                        if ((x > _width / 4 && x < _width * 3 / 4) || (z > _length / 4 && z < _length * 3 / 4))
                        {
                            SetTerrain(x, z, 0);
                            continue;
                        }
                    }

                    // Odd indices cut grid lines at every multiple of the spacing, including row
                    // and column 0. A spacing of 3 zeroes cells where x or z is 0, 3 or 6.
                    if (_currentMapIndex % 2 == 1)
                    {
                        if (x % _skipColumnIndex == 0 || z % _skipColumnIndex == 0)
                        {
                            SetTerrain(x, z, 0);
                            continue;
                        }
                    }

                    // Indices 12 above a multiple of 17 keep only the corner block up to the
                    // spacing.
                    if (_currentMapIndex % 17 == 12)
                    {
                        if (_skipColumnIndex > 0 && (x > _skipColumnIndex || z > _skipColumnIndex))
                        {
                            SetTerrain(x, z, 0);
                            continue;
                        }
                    }

                    // Multiples of 3 slope down away from the origin: with a cap of 11, cell (3,
                    // 6) gets 11 - 1 - 2 = 8.
                    if (_currentMapIndex % 3 == 0)
                    {
                        SetTerrain(x, z, _maxHeight - x / 3 - z / 3);
                    }
                    else
                    {
                        SetTerrain(x, z, _maxHeight);
                    }
                }
                else
                {
                    if (x % _skipColumnIndex == 0 || z % _skipColumnIndex == 0)
                    {
                        SetTerrain(x, z, 0);
                    }
                    else
                    {
                        SetTerrain(x, z, _maxHeight);
                    }
                }
            }
        }
    }

    protected override void FindHousePlatformPosition(Vector3 dummy)
    {
        // The house sits on the centre cell at the cap height.
        _housePlatformPosition = new Vector3(_width / 2, _maxHeight, _length / 2);
    }

    protected override void SetupPaths()
    {

    }

    protected override void SetupWaypoints()
    {
        PathGenerator.hasSecondPath = false;

        WaypointManager.Init();
        IntersectionPoint.ToggleInstance(false);
        EnemySpawnPointManager.HideNotFirst();
        _pathPoints.Clear();

        // The walk starts at the centre, one level below the house. Angle 0 steps toward lower z,
        // 90 toward higher x, 180 toward higher z and 270 toward lower x.
        PathPoint pathPointA = new PathPoint(_width / 2, _length / 2);
        int angle = 0;
        int level = _maxHeight - 1;
        bool skip = false;

        List<Vector3> waypoints = new List<Vector3>();

        for (int i = 0; i <= 140; i++)
        {
            bool rotateBack = false;
            switch (angle)
            {
                case 0:
                    pathPointA += PathPoint.back;
                    // Leaving the grid or landing on the spacing line turns the heading a quarter;
                    // the path is still laid on that cell.
                    if (pathPointA.z < 0 || pathPointA.z == _skipColumnIndex)
                    {
                        rotateBack = true;
                    }
                    break;
                case 90:
                    pathPointA += PathPoint.right;
                    if (pathPointA.x > _width - 1 || pathPointA.x == _skipColumnIndex)
                    {
                        rotateBack = true;
                    }
                    break;
                case 180:
                    pathPointA += PathPoint.forward;
                    if (pathPointA.z > _length - 1 || pathPointA.z == _skipColumnIndex)
                    {
                        rotateBack = true;
                    }
                    break;
                case 270:
                    pathPointA += PathPoint.left;
                    if (pathPointA.x < 0 || pathPointA.x == _skipColumnIndex)
                    {
                        rotateBack = true;
                    }
                    break;
            }

            if (rotateBack)
            {
                angle += 90;
            }
            if (angle == 360)
            {
                angle = 0;
            }

            // At the listed rows and columns the path drops a level and marks the cell as a ramp,
            // and the next cell cannot drop. When a drop falls due at level 0 the walk ends;
            // otherwise it stops after 141 cells.
            if (rotateBack || skip)
            {
                skip = false;
            }
            else if (pathPointA.z == _length / 2 - 1 || pathPointA.x == _width / 2 - 1 ||
                pathPointA.x == 1 || pathPointA.z == 1 || pathPointA.z == _length - 1 || pathPointA.x == _width - 1)
            {
                if (level == 0 && !skip)
                {
                    break;
                }
                level -= 1;
                skip = true;
            }

            int invertedAngle = angle == 90 ? 270 : (angle == 270 ? 90 : angle);

            // Every cell is passed with invert set, and waypoints on ramp cells are flagged with
            // skip.
            SpawnPath(pathPointA.ToVector3(level), skip, invertedAngle, true, rotateBack);
            _pathPoints.Add(pathPointA);
            waypoints.Add(PositionToWaypoint(pathPointA.ToVector3(level), skip, false));
        }

        WaypointManager.AddWaypoints(waypoints, true);
        EnemySpawnPointManager.SetSpawnPointPosition(waypoints[waypoints.Count - 1]);
    }

    protected override bool ShouldSkipBlock(int x, int y, int z)
    {
        // Omits blocks on the centre column with z below the centre, from height
        // _housePlatformPosition.z - 2 upward. It also omits blocks on the grid lines at every
        // height except one below the house platform.
        return (x == _width / 2 && z < _length / 2 && y >= _housePlatformPosition.z - 2)
               || (_skipColumnIndex > 0 && (x % _skipColumnIndex == 0 || z % _skipColumnIndex == 0) && y != _housePlatformPosition.y - 1);
    }

    protected override void GeneratePaths()
    {

    }
}
