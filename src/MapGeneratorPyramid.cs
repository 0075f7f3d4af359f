/*
 * Builds a pyramid-shaped hill whose height falls from the centre toward the edges, optionally
 * topped by a peak prop on a flattened square. The house goes on the left edge or the top row. One
 * random value in FindHousePlatformPosition makes that choice and records it in _isHouseOnTopRow.
 * SpawnHouse and SetupWaypoints read the flag to orient the house and pick where the path starts.
 * SetupWaypoints walks the path around the border and rewrites the terrain under each step; its
 * last waypoint becomes the spawn point.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGeneratorPyramid : MapGenerator
{
    [SerializeField]
    private GameObject _peakPropPrefab;

    [SerializeField]
    private int _minWidth = 10;

    [SerializeField]
    private int _maxWidth = 14;

    [SerializeField]
    private int _minLength = 8;

    [SerializeField]
    private int _maxLength = 12;

    /// <summary>
    /// Bounds for _maxHeight, the pyramid's peak height.
    /// </summary>
    [SerializeField]
    private int _minMaxHeight = 4;

    [SerializeField]
    private int _maxMaxHeight = 5;

    /// <summary>
    /// Side of the square flattened under the peak prop; 3 gives offsets -1 to 1.
    /// </summary>
    [SerializeField]
    private int _peakPropSize = 3;

    [SerializeField]
    private Vector3 _peakPropOffset = Vector3.down * 0.5f;

    /// <summary>
    /// True puts the house on row _length - 2 and starts the path heading toward x = 0.
    /// </summary>
    private bool _isHouseOnTopRow;
    private Vector3 _peakPropPlatformPosition;

    protected override void SetupSize()
    {
        // Each upper bound is passed to RandomUtils.Range as max + 1.
        _width = RandomUtils.Range(_randomSeed, _minWidth, _maxWidth + 1);
        _length = RandomUtils.Range(_randomSeed, _minLength, _maxLength + 1);
        _maxHeight = RandomUtils.Range(_randomSeed, _minMaxHeight, _maxMaxHeight + 1);
    }

    protected override void RandomizeTerrain()
    {
        float distance = (new Vector2(_width, _length)).magnitude;
        float halfWidth = (float)_width / 2f;
        float halfLength = (float)_length / 2f;
        float multiplier;
        for (int x = 0; x < _width; x++)
        {
            for (int z = 0; z < _length; z++)
            {
                // The multiplier falls linearly with distance from the centre, reaching 0 at half
                // the diagonal. For 12 by 10, the centre gives 1, so height is 1 + _maxHeight
                // times a 0.75 to 1 factor. Corner (0, 0), at 7.81 of a 15.62 diagonal, gives 0
                // and so height 1.
                multiplier = 1f - 2f * (new Vector2(x - halfWidth, z - halfLength)).magnitude / distance;
                SetTerrain(x, z, 1f + (float)_maxHeight * RandomUtils.Range(_randomSeed, 0.75f, 1f) * multiplier);
            }
        }
    }

    protected override void FindHousePlatformPosition(Vector3 dummy)
    {
        // Below 0.5 the same value also sets x along the top row; otherwise its complement sets z
        // along the left column. For example, 0.25 with width 12 gives x = 1 + 6 = 7, and 0.75
        // with length 10 gives z = 1 + 5 = 6. Clamping keeps the house off the corners.
        float randomValue = RandomUtils.Value(_randomSeed);
        _isHouseOnTopRow = randomValue < 0.5f;

        int posX = _isHouseOnTopRow ? Mathf.Clamp(1 + (int)((float)_width * randomValue * 2f), 1, _width - 2) : 0;
        int posZ = !_isHouseOnTopRow ? Mathf.Clamp(1 + (int)((float)_length * (1f - randomValue) * 2f), 1, _length - 2) : _length - 2;

        float posY = (float)RandomUtils.Range(_randomSeed, (int)_houseHeightRange.x, (int)_houseHeightRange.y + 1);

        _housePlatformPosition = new Vector3(posX, posY, posZ);

        if (_peakPropPrefab != null)
        {
            // The peak sits on the centre cell at full _maxHeight; without a prefab it keeps its
            // default.
            _peakPropPlatformPosition = new Vector3(_width / 2, _maxHeight, _length / 2);
        }
    }

    protected override void SetHousePlatformTerrain()
    {
        base.SetHousePlatformTerrain();

        if (_peakPropPrefab != null)
        {
            // Flattens a _peakPropSize square around the peak to the peak's height, so the prop
            // sits level.
            int halfSize = _peakPropSize / 2;
            for (int x = -halfSize; x <= halfSize; x++)
            {
                for (int z = -halfSize; z <= halfSize; z++)
                {
                    SetTerrain(_peakPropPlatformPosition.x + x, _peakPropPlatformPosition.z + z, _peakPropPlatformPosition.y);
                }
            }
        }
    }

    protected override void SpawnHouse()
    {
        base.SpawnHouse();

        if (_isHouseOnTopRow)
        {
            // A top-row house is turned a quarter about y.
            _houseGO.transform.eulerAngles = Vector3.up * 90f;
        }

        if (_peakPropPrefab != null)
        {
            GameObject peakPropInstance = SpawnProp(_peakPropPrefab, _peakPropPlatformPosition + _peakPropOffset);

            // For a left-edge house, the peak prop is turned -90 degrees about y unless the house
            // x is negative, in which case it turns +90.
            if (!_isHouseOnTopRow)
            {
                if (_housePlatformPosition.x < 0f)
                {
                    peakPropInstance.transform.localEulerAngles = Vector3.up * 90f;
                }
                else
                {
                    peakPropInstance.transform.localEulerAngles = Vector3.down * 90f;
                }
            }
        }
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

        PathPoint pathPointA;
        PathPoint pathPointB;

        // Angle 0 steps toward lower z, 90 toward higher x, 180 toward higher z and 270 toward
        // lower x. Each time an edge is reached the angle adds 90, so the path circles the border.
        // A top-row house starts from the cell above it heading 270; a left-edge house starts from
        // column 0 heading 0.
        int angle = 0;
        if (_isHouseOnTopRow)
        {
            pathPointA = new PathPoint((int)_housePlatformPosition.x, _length - 1);
            pathPointB = new PathPoint((int)_housePlatformPosition.x - 1, _length - 2);
            angle = 270;
        }
        else
        {
            pathPointA = new PathPoint(0, (int)_housePlatformPosition.z);
            pathPointB = new PathPoint(1, (int)_housePlatformPosition.z - 1);
        }

        // The second cell beside the start is lowered to the house height if it stands above it.
        if (_terrain[pathPointB.x, pathPointB.z] > _housePlatformPosition.y)
        {
            SetTerrain(pathPointB.x, pathPointB.z, _housePlatformPosition.y);
        }

        // The path begins one level below the house platform.
        int level = (int)_housePlatformPosition.y - 1;

        List<Vector3> waypoints = new List<Vector3>();
        bool skip = false;
        bool invert;
        bool elevated;

        // The step count is two fewer than the border cells: width 12 and length 10 give 40 - 2 =
        // 38 steps. It drops by one more when the start sits next to a corner.
        int maxCount = 2 * (_width + _length) - 6;
        if (_isHouseOnTopRow && (pathPointA.x == 0 || pathPointA.x == _width - 2) || !_isHouseOnTopRow && (pathPointA.z == 0 || pathPointA.z == _length - 2))
        {
            maxCount--;
        }

        for (int i = 0; i < maxCount; i++)
        {
            bool rotateBack = false;
            invert = false;
            elevated = false;

            switch (angle)
            {
                case 0:
                    pathPointA += PathPoint.back;
                    if (pathPointA.z <= 0)
                    {
                        rotateBack = true;
                    }
                    break;
                case 90:
                    pathPointA += PathPoint.right;
                    if (pathPointA.x >= _width - 1)
                    {
                        rotateBack = true;
                    }
                    break;
                case 180:
                    pathPointA += PathPoint.forward;
                    if (pathPointA.z >= _length - 1)
                    {
                        rotateBack = true;
                    }
                    break;
                case 270:
                    pathPointA += PathPoint.left;
                    if (pathPointA.x <= 0)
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

            // Turns, the step after a level change, and the first and last steps all keep the
            // current level. Elsewhere a value below 0.25 drops one level when above 1, and a
            // value from 0.25 to 0.5 climbs one when below _maxHeight - 1. The next step is then a
            // skip.
            if (rotateBack || skip)
            {
                skip = false;
            }
            else if (i > 0 && i < maxCount - 1)
            {
                float randomValue = RandomUtils.Value(_randomSeed);

                invert = level > 1 && randomValue < 0.25f;
                elevated = level < _maxHeight - 1 && randomValue >= 0.25f && randomValue < 0.5f;

                if (invert)
                {
                    level -= 1;
                }
                else if (elevated)
                {
                    level += 1;
                }

                skip = invert || elevated;
            }

            // SpawnPath receives 90 and 270 swapped; 0 and 180 pass unchanged.
            int invertedAngle = angle == 90 ? 270 : (angle == 270 ? 90 : angle);

            SpawnPath(pathPointA.ToVector3(level), skip, invertedAngle, invert, rotateBack);
            _pathPoints.Add(pathPointA);
            // The terrain under each path cell is set one above the path level.
            SetTerrain(pathPointA.x, pathPointA.z, level + 1);
            waypoints.Add(PositionToWaypoint(pathPointA.ToVector3(level), invert, elevated));
        }

        // The last waypoint, at the far end of the lap from the house, becomes the spawn point.
        WaypointManager.AddWaypoints(waypoints, true);
        EnemySpawnPointManager.SetSpawnPointPosition(waypoints[waypoints.Count - 1]);
    }

    protected override void GeneratePaths()
    {

    }

    protected override bool CanGenerateProp(Vector3 position)
    {
        if (!base.CanGenerateProp(position))
        {
            return false;
        }

        // Props must lie more than 1.5 times the peak size from the peak, which is 4.5 cells for
        // size 3.
        return Vector3.Distance(position, _peakPropPlatformPosition) > _peakPropSize / 2f * 3f;
    }
}
