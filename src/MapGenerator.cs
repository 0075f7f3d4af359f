/*
 * Builds a block map in a coroutine from a grid of column heights. Subclasses choose the size and
 * shape of the grid. The shared steps then flatten a 2x2 platform for the house at the highest
 * clamped spot, grade a route from the house to the spawn end and turn that route into enemy
 * waypoints. Last, they stack land blocks under each column and lay path tiles and stairs on top.
 * One generator is reachable through the static _instance, which Init sets from the controller;
 * the static helpers and accessors forward to it or fall back to defaults while it is unset. Every
 * step reads and edits the shared _terrain grid, so the order in GenerateCoroutine matters: all
 * height edits finish before GenerateLands turns heights into blocks. A _percent below 1 builds
 * only part of the lands and paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// The single active generator. StartGenerate and the SetInstance helpers do nothing while it
    /// is null, and the accessors return defaults.
    /// </summary>
    protected static MapGenerator _instance = null;
    protected int _randomSeed;
    /// <summary>
    /// Build fraction. Below 0.8, GenerateLands stops early and no path tiles are laid. From 0.8 up
    /// to 1, only part of the path is laid. At 1, everything is built.
    /// </summary>
    protected float _percent;

    protected WorldMapController _worldMapController = null;
    protected int _width;
    protected int _length;

    /// <summary>
    /// x is the lowest and y the highest platform height allowed by FindHousePlatformPosition.
    /// </summary>
    [SerializeField] protected Vector2 _houseHeightRange = new Vector2(5f, 10f);
    [SerializeField] protected float _houseHeightOffset = 0.5f;
    /// <summary>
    /// Upper bound for raising route heights in GetNextElevated and a factor in the partial-build
    /// block budget of GenerateLands. Subclasses or SetInstanceMaxHeight set it.
    /// </summary>
    protected int _maxHeight;

    [SerializeField] protected Vector2 _propsDensityRange = new Vector2(0.6f, 1f);
    [Tooltip("Not props around house distance")]
    [SerializeField] protected float _noPropsDistance = 4f;
    /// <summary>
    /// Column heights indexed [x, z]. A value h means blocks at y = 0..h-1, with y = h-1 the top
    /// block where path tiles and props go.
    /// </summary>
    protected int[,] _terrain;
    /// <summary>
    /// Half the grid size, subtracted from grid coordinates in every spawn and waypoint so the map
    /// is centred on its holder. For example, width 14 maps cell x 0 to local x -7.
    /// </summary>
    protected Vector3 _terrainOffset;
    protected Vector3 _housePlatformPosition;
    protected Vector3 _housePosition;
    protected GameObject _houseGO;

    /// <summary>
    /// Route cells ordered from the spawn end (index 0) to the house end (last index), which is how
    /// the passes below read them.
    /// </summary>
    protected List<PathPoint> _pathPoints = new List<PathPoint>();
    protected PathGenerator _pathGenerator;
    /// <summary>
    /// Running counter that gives each land block and path tile a three-digit name suffix. It is
    /// reset before paths and lands are built.
    /// </summary>
    protected int _blockCount = 0;

    public static float currentWidth { get { return _instance != null ? _instance._width : 0; } }
    public static float currentLength { get { return _instance != null ? _instance._length : 0; } }
    /// <summary>
    /// The taller of the terrain limit and House.yPosition, or House.yPosition alone when no
    /// generator is set.
    /// </summary>
    public static float currentMaxHeight { get { return _instance != null ? Mathf.Max(_instance._maxHeight, House.yPosition) : House.yPosition; } }
    public static Habitat currentHabitat { get { return _instance != null && _instance._worldMapController != null ? _instance._worldMapController.habitat : Habitat.Forest; } }
    public static Transform currentWorldBlockTopTF { get { return _instance != null && _instance._worldMapController != null && _instance._worldMapController.blockTopPrefab != null ? _instance._worldMapController.blockTopPrefab.transform : null; } }
    /// <summary>
    /// Map number read by GetNextElevated. Above 10, a blocked height change still steps up or
    /// down; at 10 or below, the cell stays flat.
    /// </summary>
    protected virtual int _currentMapIndex { get { return HometownManager.currentMapId; } }

    protected abstract void SetupSize();
    protected abstract void RandomizeTerrain();

    #region Static pseudo-singleton methodss

    /// <summary>
    /// Takes the generator attached to the controller and links the controller back into it.
    /// </summary>
    public static void Init(WorldMapController worldMapController)
    {
        _instance = worldMapController.generator;
        if (_instance != null)
        {
            _instance.SetMapController(worldMapController);
        }

    }

    public static void SetInstanceWidth(int wid)
    {
        if (_instance != null)
        {
            _instance._width = wid;
        }
    }

    public static void SetInstanceLength(int len)
    {
        if (_instance != null)
        {
            _instance._length = len;
        }
    }

    public static void SetInstanceMaxHeight(int height)
    {
        if (_instance != null)
        {
            _instance._maxHeight = height;
        }
    }

    /// <summary>
    /// Tears down what the previous build spawned and resets shared scene objects. It runs at the
    /// start of every generation.
    /// </summary>
    public static void CleanUp()
    {
        MapContainer.SetToDefaultSetting();
        Tower.DespawnAll(true);
        ObjectsGenerator.DespawnAllLots();
        MapGeneratorController.DestroyAllContainerItems();
        EnemySpawnPointManager.HideNotFirst();
        IntersectionPoint.ToggleInstance(false);
    }

    /// <summary>
    /// Water is sized from both width and length, so it is refreshed only after both are stored.
    /// </summary>
    public static void SetInstanceSize(int width, int length)
    {
        SetInstanceWidth(width);
        SetInstanceLength(length);
        if (_instance != null)
        {
            _instance.SetupWaterLayer();
        }
    }

    public static void StartGenerate(int randomSeed, float percent = 1f)
    {
        if (_instance != null)
        {
            _instance.Generate(randomSeed, percent);
        }
    }

    #endregion

    public void SetMapController(WorldMapController worldMapController)
    {
        _worldMapController = worldMapController;
    }

    /// <summary>
    /// The work runs in a coroutine, so the map is not ready when this returns; PostGenerate runs
    /// at the end.
    /// </summary>
    public void Generate(int randomSeed, float percent = 1f)
    {
        _randomSeed = randomSeed;
        _percent = percent;

        StartCoroutine(GenerateCoroutine());
    }

    IEnumerator GenerateCoroutine()
    {
        // Safety check to avoid check error traces in logs
        if (!CheckCanGenerate())
        {
            yield break;
        }

        // Init data
        CleanUp();

        // Building starts only after one frame has passed since CleanUp.
        yield return null;

        // Each step from here edits _terrain in turn. The noise shape comes first, then the house
        // platform and the route overwrite heights, and only then are blocks spawned from the
        // final values.
        SetupSize();

        SetupTerrain();

        SetupWaterLayer();

        RandomizeTerrain();

        SetupHousePlatform();

        SpawnHouse();

        // GadgetManager has to init before all the things spawn out. However, we don't really know what gadget will be activate at the begining.
        GadgetManager.ResetGadgets();

        _blockCount = 0;

        SetupPaths();

        SetupWaypoints();

        GenerateLands();
        GeneratePaths();
        // enable house after map generated
        _houseGO.SetActive(true);
        // Partial builds wait briefly before PostGenerate batches the land.
        if (_percent < 1)
        {
            yield return new WaitForSeconds(0.1f);
        }
        PostGenerate();
    }

    protected virtual bool CheckCanGenerate()
    {
        return true;
    }

    /// <summary>
    /// Allocates the grid with all heights 0; RandomizeTerrain fills it.
    /// </summary>
    protected virtual void SetupTerrain()
    {
        _terrain = new int[_width, _length];
        _terrainOffset = new Vector3(_width / 2f, 0f, _length / 2f);
    }

    protected void SetTerrain(int x, int z, int height)
    {
        _terrain[x, z] = height;
    }

    protected void SetTerrain(float x, float z, float height)
    {
        // Truncates toward zero. For example, (3.9, 2.2, 4.7) writes height 4 at cell [3, 2].
        SetTerrain((int)x, (int)z, (int)height);
    }

    protected void SetTerrain(Vector3 position)
    {
        // The y of the position is the height; x and z pick the cell.
        SetTerrain(position.x, position.z, position.y);
    }

    protected virtual void SetupWaterLayer()
    {
        SeaEnemySpawner.SetPosition(-0.5f, -1.2f, -0.5f);
        // The water volume sits below the grid and is 5 units wider and longer than the map.
        SeaEnemySpawner.SetScale(_width + 5, 2, _length + 5);
    }

    protected virtual void SetupHousePlatform()
    {
        FindHousePlatformPosition();
        SetHousePlatformTerrain();
    }

    /// <summary>
    /// Tests every 2x2 square whose lower corner is (x, z). It averages the four heights with
    /// integer division, clamps the result into _houseHeightRange and keeps the first square with
    /// the highest value. Because the test is strict, ties keep the earlier square. For example,
    /// heights 3, 4, 5, 6 average to 18/4 = 4, which is clamped up to 5. The default position stays
    /// only if no square beats its height.
    /// </summary>
    protected virtual void FindHousePlatformPosition(Vector3 defaultPosition = default(Vector3))
    {
        _housePlatformPosition = defaultPosition;
        // Both loops stop one short of the edge so that x + 1 and z + 1 stay inside the grid.
        for (int x = 0; x < _width - 1; x++)
        {
            for (int z = 0; z < _length - 1; z++)
            {
                // tiles heights indexes
                int sw = _terrain[x, z];
                int se = _terrain[x + 1, z];
                int nw = _terrain[x, z + 1];
                int ne = _terrain[x + 1, z + 1];

                int height = (sw + se + nw + ne) / 4;
                height = Mathf.Clamp(height, (int)_houseHeightRange.x, (int)_houseHeightRange.y);
                if (_housePlatformPosition.y < height)
                {
                    _housePlatformPosition = new Vector3(x, height, z);
                }
            }
        }
    }

    protected virtual void SetHousePlatformTerrain()
    {
        // Sets the four cells of the chosen square to the platform height so the house stands
        // level.
        for (int ix = 0; ix <= 1; ++ix)
        {
            for (int iz = 0; iz <= 1; ++iz)
            {
                SetTerrain(_housePlatformPosition.x + ix, _housePlatformPosition.z + iz, _housePlatformPosition.y);
            }
        }
    }

    protected virtual void SpawnHouse()
    {
        // Adding 0.5 centres the house on the 2x2 platform. The house stays inactive until the
        // whole map is built.
        _housePosition = new Vector3(_housePlatformPosition.x + 0.5f, _housePlatformPosition.y + _houseHeightOffset, _housePlatformPosition.z + 0.5f);
        _houseGO = SpawnProp(_worldMapController.housePrefab, _housePosition);
        _houseGO.SetActive(false);
    }

    /// <summary>
    /// Grades route heights by walking from the house end toward the spawn end while carrying the
    /// current height in lastHeight. Fixed points keep lastHeight: both ends, corners and points
    /// within 3 steps of where the route splits. Elsewhere, nextElevate counts the flat points left
    /// before GetNextElevated may move the height by one.
    /// </summary>
    protected virtual void SetupPaths()
    {
        _pathGenerator = new PathGenerator(_randomSeed, _width, _length, _housePosition);
        _pathPoints = _pathGenerator.pathPoints;

        // spawn path from house to ground
        PathPoint lastPathPoint = _pathPoints[_pathPoints.Count - 1];
        SetTerrain(lastPathPoint.x, lastPathPoint.z, _housePlatformPosition.y);

        int lastHeight = (int)_housePlatformPosition.y;
        // Stays -1 until the walk passes the split zone, where it records the height at which the
        // second route must join.
        int secondLastHeight = -1;
        // Starts at 1 so the first graded point is flat and the one after it may change height.
        int nextElevate = 1;
        int step = _pathPoints.Count;
        for (int i = step - 1; i >= 0; --i)
        {
            PathPoint pathPoint = _pathPoints[i];

            bool isSpawnDirect = false;
            // The ends are handled first so the i - 1 and i + 1 lookups below stay in range.
            if (i == 0 || i == step - 1)
            {
                isSpawnDirect = true;
            }
            else if (PathGenerator.hasSecondPath && i <= (step - _pathGenerator.splitStep) + 3 && i >= step - _pathGenerator.splitStep - 3)
            {
                isSpawnDirect = true;
                // Get second last height when the final path is divided
                secondLastHeight = lastHeight;
            }
            // two neighbours with different x value ->
            else if (_pathPoints[i + 1].x != _pathPoints[i - 1].x)
            {
                // and two neighbours with different z value ->
                if (_pathPoints[i + 1].z != _pathPoints[i - 1].z)
                {
                    // the path should be flat
                    isSpawnDirect = true;
                }
            }

            if (isSpawnDirect)
            {
                SetTerrain(pathPoint.x, pathPoint.z, lastHeight);
            }
            else
            {
                // The start of the second path should start on the same height as the final path
                if (PathGenerator.hasSecondPath && i > (step - _pathGenerator.secondaryStartStep - 3) && i <= (step - _pathGenerator.secondaryStartStep + 3))
                {
                    // Jumps straight to the recorded split height rather than stepping by one.
                    lastHeight = secondLastHeight;
                    SetTerrain(pathPoint.x, pathPoint.z, lastHeight);
                }
                else if (nextElevate > 0)
                {
                    SetTerrain(pathPoint.x, pathPoint.z, lastHeight);
                }
                else
                {
                    // For example, a return of 4 becomes 3 after the decrement below, so the next
                    // three graded points stay flat and the fourth calls here again. A return of 0
                    // draws again on the next point.
                    nextElevate = GetNextElevated(pathPoint, ref lastHeight);
                }

                // Fixed points skip this, so they do not use up the flat count.
                --nextElevate;
            }
        }
    }

    /// <summary>
    /// Draws one value and compares it with a threshold built from three terms. For example, with
    /// platform height 6, lastHeight 2 and no second path, the threshold is 0.03 + 0.4 + 0.05 =
    /// 0.48. A draw below that raises the cell by one if it is under _maxHeight; a draw above
    /// lowers it by one if it is above 1. Returns n, meaning the next n - 1 graded points stay
    /// flat.
    /// </summary>
    protected virtual int GetNextElevated(PathPoint pathPoint, ref int lastHeight)
    {
        float rand = RandomUtils.Value(_randomSeed);
        // Higher houses starts have less spawning lower houses
        float chanceModifier = _housePlatformPosition.y > 4 ? 0.03f : 0.15f;
        // Less spawning lower houses if height is too low
        chanceModifier += lastHeight <= 2 ? 0.4f : 0f;
        // More spawning lower houses if they do not connect
        chanceModifier -= PathGenerator.hasSecondPath ? 0.3f : -0.05f;
        if (rand < chanceModifier && lastHeight < _maxHeight)
        {
            SetTerrain(pathPoint.x, pathPoint.z, ++lastHeight);
        }
        else if (rand > chanceModifier && lastHeight > 1)
        {
            SetTerrain(pathPoint.x, pathPoint.z, --lastHeight);
        }
        else
        {
            // Reached when the draw equals the threshold or a height bound blocks the chosen
            // direction.
            if (_currentMapIndex > 10)
            {
                if ((lastHeight == (int)_housePlatformPosition.y && rand > 0.1f) ||
                    (lastHeight == (int)_housePlatformPosition.y && lastHeight > 2))
                {
                    SetTerrain(pathPoint.x, pathPoint.z, --lastHeight);
                }
                else
                {
                    SetTerrain(pathPoint.x, pathPoint.z, ++lastHeight);
                }
            }
            else
            {
                SetTerrain(pathPoint.x, pathPoint.z, lastHeight);
                return 0;
            }
        }
        // Maps with more than 70 cells allow longer flat runs, with an upper bound of 10 instead
        // of 3.
        return RandomUtils.Range(_randomSeed, 0, _width * _length > 70 ? 10 : 3);
    }

    /// <summary>
    /// Walks the route from the spawn end to the house and places each waypoint at the average of
    /// the cell's height and the next cell's height; for example, heights 4 and 2 give 3. With a
    /// second route, cells from its start up to the split go only to route 1, cells from the split
    /// onward go to both routes and earlier cells go only to the default route.
    /// </summary>
    protected virtual void SetupWaypoints()
    {
        WaypointManager.Init();
        for (int i = 0, step = _pathPoints.Count; i < step; ++i)
        {
            // Basically, path should went to previous direction
            int index = _pathPoints[i].x;
            int index2 = _pathPoints[i].z;
            float lowerHeight = _terrain[index, index2];
            if (i < step - 1)
            {
                int indexNext = _pathPoints[i + 1].x;
                int indexNext2 = _pathPoints[i + 1].z;

                // 0.5 offset to h
                lowerHeight -= (_terrain[index, index2] - _terrain[indexNext, indexNext2]) * 0.5f;
            }
            Vector3 pos = new Vector3(_pathPoints[i].x, lowerHeight, _pathPoints[i].z) - _terrainOffset;

            bool hasSecondPathWay = false;

            if (i == 0)
            {
                EnemySpawnPointManager.SetSpawnPointPosition(pos);
            }

            if (PathGenerator.hasSecondPath)
            {
                // Both values are counts measured from the house end, turned here into indices
                // from the spawn end.
                int secondaryStartStep = step - _pathGenerator.secondaryStartStep - 1;
                int intersectionStep = step - _pathGenerator.splitStep;

                if (i == secondaryStartStep)
                {
                    EnemySpawnPointManager.SetSpawnPointPosition(1, pos);
                }
                else if (i == intersectionStep)
                {
                    IntersectionPoint.SetPosition(pos);
                }

                if (i >= secondaryStartStep && i < intersectionStep)
                {
                    hasSecondPathWay = true;
                }

                if (hasSecondPathWay || i >= intersectionStep)
                {
                    WaypointManager.AddWaypoint(1, pos);
                }
            }
            else
            {
                // With a single route, the intersection marker and the extra spawn points are
                // hidden.
                IntersectionPoint.ToggleInstance(false);
                if (i == 0)
                {
                    EnemySpawnPointManager.HideNotFirst();
                }

            }

            if (!hasSecondPathWay)
            {
                WaypointManager.AddWaypoint(pos);
            }
        }
    }

    /// <summary>
    /// Stacks a block for every y below each column's height, using the top prefab for the highest
    /// block and the side prefab below it. The top of each route cell is skipped because
    /// GeneratePaths places a path tile there. Prop density is drawn once per build within
    /// _propsDensityRange.
    /// </summary>
    protected void GenerateLands()
    {
        // Block budget for partial builds. For example, 14 x 14 x 5 / 2 = 490, so with _percent
        // 0.5 spawning stops at block 246, the first count above 245.
        int maxBlockCount = _width * _length * _maxHeight / 2;
        int currentBlockCount = 0;
        float propDesity = _propsDensityRange.x;
        if (_propsDensityRange.x != _propsDensityRange.y)
        {
            propDesity = _propsDensityRange.x + RandomUtils.Value(_randomSeed) * (_propsDensityRange.y - _propsDensityRange.x);
        }

        for (int posX = 0; posX < _width; posX++)
        {
            for (int posZ = 0; posZ < _length; posZ++)
            {
                for (int posY = 0; posY < _terrain[posX, posZ]; posY++)
                {
                    if (ShouldSkipBlock(posX, posY, posZ))
                    {
                        continue;
                    }

                    GameObject prefab = posY == _terrain[posX, posZ] - 1 ? _worldMapController.blockTopPrefab : _worldMapController.blockSidePrefab;
                    Vector3 pos = new Vector3(posX, posY, posZ);
                    GameObject block = SpawnObject(prefab, pos);
                    // For example, the 7th object spawned gets the prefab name followed by 007.
                    block.name = prefab.name + (++_blockCount).ToString("D3");

                    currentBlockCount++;
                    if (_percent < 0.8f && currentBlockCount > (maxBlockCount * _percent))
                    {
                        return;
                    }

                    // A top block gets a prop when a draw falls below propDesity, the block lies
                    // more than _noPropsDistance from the house (both in grid coordinates) and
                    // CanGenerateProp agrees.
                    if (posY == _terrain[posX, posZ] - 1)
                    {
                        // Generate props only for top blocks
                        if (RandomUtils.Value(_randomSeed) < propDesity && Vector3.Distance(pos, _housePosition) > _noPropsDistance && CanGenerateProp(pos))
                        {
                            GenerateProp(pos);
                        }
                    }
                    // Land blocks go on layer 12; path tiles use layer 13.
                    block.layer = 12;
                }
            }
        }
    }

    protected virtual bool ShouldSkipBlock(int x, int y, int z)
    {
        // Leaves the top cell of each route point empty for its path tile. IsOnPath scans the
        // whole route on every call.
        return y == _terrain[x, z] - 1 && IsOnPath(x, z);
    }

    /// <summary>
    /// Lays one path tile per route cell, from the house end to the spawn end. Each tile's yaw
    /// comes from its step direction, and corners use the corner prefab with an extra quarter turn
    /// for some turns. A height change from the previous cell swaps in a stair offset by half a
    /// unit.
    /// </summary>
    protected virtual void GeneratePaths()
    {
        int allCount = 0;
        PathPoint nextRotation = new PathPoint((int)_housePosition.x, (int)_housePosition.z);
        int samePosY = -1;

        for (int i = _pathPoints.Count - 1; i >= 0; --i)
        {
            PathPoint pathPiece = _pathPoints[i];
            int x = _pathPoints[i].x;
            int z = _pathPoints[i].z;
            int arrayHeight = _terrain[x, z];

            // Terrain is changed by per 0.1f * n. After 0.8f, the terrain will start showing elevated platafroms.
            if (allCount >= _pathPoints.Count * (_percent - 0.8f) * 5 && _percent < 1f)
            {
                // For example, 40 cells with _percent 0.9 give 40 x 0.1 x 5 = 20 tiles. Any
                // _percent below 0.8 gives a negative limit and no tiles at all.
                return;
            }
            allCount ++;

            bool isCorner = false;
            PathPoint dir = PathPoint.right;
            if (i > 0)
            {
                // Direction of the step from the previous cell into this one.
                dir = pathPiece - _pathPoints[i - 1];
                if (i < _pathPoints.Count - 1)
                {
                    // two neighbours with different z value and
                    // two neighbours with different x value ->
                    // it's corner
                    isCorner = _pathPoints[i - 1].z != _pathPoints[i + 1].z && _pathPoints[i - 1].x != _pathPoints[i + 1].x;
                }
                else
                {
                    // Find next point (around path but does not intersecting)
                    string[,] im = _pathGenerator.getIm();  // im is string array containing "S" and " "
                    // Checks forward, back, left and right in that order. The first neighbour
                    // marked S sets the house's facing and becomes the cell past the route's end
                    // used by the corner test.
                    if (z + 1 < _length && im[x, z + 1] == "S")
                    {
                        nextRotation = pathPiece + PathPoint.forward;
                        _houseGO.transform.localEulerAngles = Vector3.zero;
                    }
                    else if (z > 0 && im[x, z - 1] == "S")
                    {
                        nextRotation = pathPiece + PathPoint.back;
                        _houseGO.transform.localEulerAngles = Vector3.up * 180;
                    }
                    else if (x > 0 && im[x - 1, z] == "S")
                    {
                        nextRotation = pathPiece + PathPoint.left;
                        _houseGO.transform.localEulerAngles = Vector3.up * 270;
                    }
                    else if (x + 1 < _width && im[x + 1, z] == "S")
                    {
                        nextRotation = pathPiece + PathPoint.right;
                        _houseGO.transform.localEulerAngles = Vector3.up * 90;
                    }
                    isCorner = _pathPoints[i - 1].z != nextRotation.z && _pathPoints[i - 1].x != nextRotation.x;
                }
            }
            else
            {
                // end of the path
                if (x == 0)
                {
                    dir = PathPoint.right;
                }
                else if (x == _width)
                {
                    dir = PathPoint.left;
                }
                else if (z == _length)
                {
                    dir = PathPoint.forward;
                }
                else
                {
                    dir = PathPoint.back;
                }

                PathPoint lastPoint = pathPiece + dir;
                isCorner = _pathPoints[i + 1].z != lastPoint.z && _pathPoints[i + 1].x != lastPoint.x;
            }

            // The prefab is chosen before the spawn-end cell is forced to count as a corner, so
            // that forcing changes only its rotation.
            GameObject prefab = isCorner ? _worldMapController.blockPathCornerPrefab : _worldMapController.blockPathPrefab;

            if (i <= 0)
            {
                isCorner = true;
            }

            // samePosY holds the previous cell's height, or -1 before the first cell. On a rise,
            // the stair sits half a unit lower. On a drop, it sits half a unit higher with a side
            // block under it.
            float yPos = arrayHeight - 1;
            if (samePosY > 0 && arrayHeight > samePosY)
            {
                prefab = _worldMapController.stairsPrefab;
                yPos -= 0.5f;
            }
            else if (arrayHeight < samePosY)
            {
                prefab = _worldMapController.stairsPrefab;
                yPos += 0.5f;
                SpawnObject(_worldMapController.blockSidePrefab, pathPiece.x, yPos - 0.5f, pathPiece.z);
            }
            GameObject pathGO = SpawnObject(prefab, new Vector3(pathPiece.x, yPos, pathPiece.z));
            pathGO.name = prefab.name + (++_blockCount).ToString("D3");

            pathGO.layer = 13;

            // The first tile always passes the height test because samePosY is -1, so the index
            // check excludes it.
            if (arrayHeight > samePosY && i < _pathPoints.Count - 1)
            {
                dir *= -1f;
            }

            float angle = 0f;
            // Yaw per direction: +z is 0, -z is 180, +x is 90 and -x is 270.
            if (dir.x == 0)
            {
                angle = (dir.z == 1 ? 0 : 180);
            }
            else
            {
                angle = (dir.x == 1 ? 90 : 270);
            }

            if (isCorner)
            {
                PathPoint nextDir = PathPoint.right;
                if (i < _pathPoints.Count - 1)
                {
                    nextDir = pathPiece - _pathPoints[i + 1];
                }
                else
                {
                    nextDir = pathPiece - nextRotation;
                }

                // These pairs of incoming and outgoing directions turn the corner piece a further
                // quarter turn.
                if ((nextDir.z == 1 && dir.x == -1) || (nextDir.x == 1 && dir.z == 1)
                     || (nextDir.x == -1 && dir.z == -1) || (nextDir.z == -1 && dir.x == 1))
                {
                    angle += 90f;
                }
            }

            pathGO.transform.localEulerAngles = Vector3.up * angle;

            samePosY = arrayHeight;
        }
    }

    protected virtual bool CanGenerateProp(Vector3 position)
    {
        // Props need a controller with at least one decoration prefab.
        return _worldMapController != null && _worldMapController.decorationPrefabTFs.Length > 0;
    }

    protected virtual GameObject GenerateProp(Vector3 position)
    {
        GameObject prefab = _worldMapController.decorationPrefabTFs[RandomUtils.Range(_randomSeed, 0, _worldMapController.decorationPrefabTFs.Length)].gameObject;
        GameObject prop = SpawnProp(prefab, position + Vector3.up * 0.5f);
        // The rotation comes from UnityEngine.Random, not from the seeded RandomUtils draws.
        prop.transform.localEulerAngles = Vector3.up * new int[4] { 0, 90, 180, 270 }[UnityEngine.Random.Range(0, 4)];
        Rigidbody rb = prop.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Made kinematic so physics does not move props.
            rb.isKinematic = true;
        }
        return prop;
    }

    protected virtual void PostGenerate()
    {
        // Combines the land blocks for static batching; props live under a different holder and
        // are not included.
        if (MapGeneratorController.landHolderTF != null)
        {
            StaticBatchingUtility.Combine(MapGeneratorController.landHolderTF.gameObject);
        }
    }


    protected GameObject SpawnObject(GameObject prefab, float x, float y, float z)
    {
        return SpawnObject(prefab, new Vector3(x, y, z));
    }

    protected GameObject SpawnProp(GameObject prefab, Vector3 position)
    {
        return SpawnObject(prefab, position, true);
    }

    protected GameObject SpawnObject(GameObject prefab, Vector3 position, bool isProp = false)
    {
        // Parents the object to the props holder or the land holder and places it in local space
        // relative to the grid centre.
        Transform objTF = GameObject.Instantiate(prefab, isProp ? MapGeneratorController.propsHolderTF : MapGeneratorController.landHolderTF).transform;
        objTF.localPosition = position - _terrainOffset;
        return objTF.gameObject;
    }

    protected GameObject SpawnPath(Vector3 position, bool isStair, int rotation, bool isDownStair, bool isCorner)
    {
        if (isStair)
        {
            // Up-stairs are turned 180 degrees from the given rotation; down-stairs keep it.
            return SpawnStair(position, isDownStair ? rotation : rotation + 180, isDownStair, true);
        }

        return SpawnPath(position, rotation, isCorner);
    }

    protected GameObject SpawnPath(Vector3 position, int rotation, bool isCorner)
    {
        GameObject path = SpawnObject(isCorner ? _worldMapController.blockPathCornerPrefab : _worldMapController.blockPathPrefab, position);
        path.transform.localEulerAngles = Vector3.up * rotation;
        return path;
    }

    protected GameObject SpawnStair(Vector3 position, int rotation, bool isDownstair, bool spawnBlockUnderneath = true)
    {
        // Down-stairs sit 0.5 above the position and up-stairs 0.5 below it; a down-stair also
        // gets a side block at the position.
        GameObject stairs = SpawnObject(_worldMapController.stairsPrefab, position + Vector3.up * (isDownstair ? 0.5f : -0.5f));
        stairs.transform.localEulerAngles = Vector3.up * rotation;

        if (isDownstair && spawnBlockUnderneath)
        {
            SpawnObject(_worldMapController.blockSidePrefab, position);
        }

        return stairs;
    }

    protected bool IsOnPath(int x, int z)
    {
        for (int i = 0, num = _pathPoints.Count; i < num; i++)
        {
            if (_pathPoints[i].x == x && _pathPoints[i].z == z)
            {
                return true;
            }
        }
        return false;
    }

    protected Vector3 PositionToWaypoint(Vector3 position, bool isDownstair, bool isUpstair)
    {
        // One unit above the cell in centred space, shifted half a unit up or down for stairs.
        Vector3 pos = position + Vector3.up - _terrainOffset;
        if (isDownstair)
        {
            pos += Vector3.up * 0.5f;
        }
        else if (isUpstair)
        {
            pos += Vector3.down * 0.5f;
        }

        return pos;
    }
}
