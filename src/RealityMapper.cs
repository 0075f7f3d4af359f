/*
 * Turns a selected AR plane into terrain made of cubes. When a plane is selected, GenerateBlocks
 * starts a coroutine that repeatedly asks the points mapper for a height grid. For each cell not
 * yet built, it spawns cubes from the previous height up to the new height and drops them into
 * place with a tween. ToggleMap either restarts that generation or stops it and confirms the map,
 * raising the completion and confirmation events. The cube list, coroutine handle and selected
 * plane are static and shared by every call, and Reset destroys all cubes collected so far.
 */
using System.Collections;
using System.Collections.Generic;
using CalriRio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR.iOS;

/// <summary>
/// RealityMapper class : Create cube from detected data
/// </summary>
public class RealityMapper : Singleton<RealityMapper>
{
    public static event UnityAction cubeGenerationCompletedEvent;
    public static event UnityAction<ARPlane> mapGenerationConfirmedEvent;
    public static event UnityAction blockGenerationStartedEvent;
    public static event UnityAction generationInterruptedEvent;

    public static bool isMapping { get; private set; }
    public static float gridSize
    {
        // Both properties fall back to 0 and an empty grid when no instance exists, so callers get
        // harmless values before the singleton is created.
        get { return s_InstanceExists ? s_Instance._pointMapper.GridSize : 0; }
    }
    public static int[,] terrain
    {
        get { return s_InstanceExists ? s_Instance._pointMapper.ConvertTerrain() : new int[0, 0]; }
    }
    [SerializeField]
    private GameObject _cubePrefab;
    [SerializeField]
    private PointsMapper _pointMapper;
    [SerializeField]
    private float _detectInterval = 0.1f;

    static List<Transform> _cubes;
    static IEnumerator _generateBlocksCoroutine;
    static ARPlane _selectedPlane;

    void OnEnable()
    {
        ARKitManager.arToggledEvent += ToggleARMode;
        ARKitManager.planeSelectedEvent += GenerateBlocks;
        ARKitManager.planeDestroyedEvent += OnDestroyedPlane;
    }
    void OnDisable()
    {
        ARKitManager.arToggledEvent -= ToggleARMode;
        ARKitManager.planeSelectedEvent -= GenerateBlocks;
        ARKitManager.planeDestroyedEvent -= OnDestroyedPlane;
    }

    /// <summary>
    /// The plane is stored before the null check, so a null selection also clears the plane used
    /// later by confirmation and destroy handling.
    /// </summary>
    void GenerateBlocks(ARPlane arPlane)
    {
        _selectedPlane = arPlane;
        if (arPlane == null)
        {
            return;
        }
        _pointMapper.InitPlane(arPlane.transform);
        // Stopping first destroys the existing cubes and the running coroutine, so only one
        // generation loop runs at a time.
        StopGenerating();
        _generateBlocksCoroutine = GenerateBlocksCoroutine(arPlane);
        StartCoroutine(_generateBlocksCoroutine);
        isMapping = true;
        if (blockGenerationStartedEvent != null)
        {
            blockGenerationStartedEvent();
        }
    }
    IEnumerator GenerateBlocksCoroutine(ARPlane arPlane)
    {
        if (arPlane == null)
        {
            yield break;
        }
        // The first pass maps points and waits one frame before reading heights, so the container
        // and sea spawner are sized once from that grid before the loop begins.
        _pointMapper.MapPoints();
        yield return null;
        HeightPair[,] heights = _pointMapper.Heights;
        MapContainer.CenterToPlane();
        MapContainer.ForceScale(gridSize);

        // The sea spawner area is the grid size plus 5 cells on each horizontal axis, so a 20 by
        // 12 grid gives a scale of 25, 2, 17.
        SeaEnemySpawner.SetScale(new Vector3(heights.GetLength(0) + 5, 2, heights.GetLength(1) + 5));
        while (true)
        {
            if (arPlane == null)
            {
                Debug.Log("RealityMapper.GenerateBlocksCoroutine - plane is missing!");
                StopGenerating();
                yield break;
            }
            _pointMapper.MapPoints();
            heights = _pointMapper.Heights;
            Vector3 area = _pointMapper.Area;
            for (int x = 0; x < heights.GetLength(0); x++)
            {
                for (int z = 0; z < heights.GetLength(1); z++)
                {
                    // Cells already marked as built are skipped, so each pass only adds cubes for
                    // newly mapped height.
                    if (heights[x, z].isBuild)
                    {
                        continue;
                    }
                    int height = heights[x, z].height;
                    int prevHeight = heights[x, z].prevHeight;
                    // A cell's centre is half a cell into the grid minus the mapper offset. With
                    // gridSize 0.1, x 3 and offset 0.2, the cube sits at 0.15.
                    float posX = (x + 0.5f) * gridSize - _pointMapper.Offset.x;
                    float posZ = (z + 0.5f) * gridSize - _pointMapper.Offset.z;
                    // Cubes fill from prevHeight up to height, so a cell whose height is not above
                    // prevHeight gets no cube.
                    for (int a = prevHeight; a < height; a++)
                    {
                        if (_cubePrefab == null)
                        {
                            Debug.Log("RealityMapper:GenerateBlocksCoroutine - _cubePrefab is null");
                        }
                        var cubeTF = Instantiate(_cubePrefab).transform;
                        cubeTF.parent = arPlane.transform;
                        var pos = new Vector3(posX, (a + 0.5f) * gridSize, posZ);
                        // Each cube starts 10 units above its target, and the tween lowers it to
                        // pos.y over half a second.
                        cubeTF.localPosition = pos + Vector3.up * 10;
                        cubeTF.localRotation = Quaternion.Euler(0, 0, 0);
                        cubeTF.localScale = Vector3.one * gridSize;
                        LeanTween.moveLocalY(cubeTF.gameObject, pos.y, 0.5f).setEase(LeanTweenType.easeOutCubic);
                        _cubes.Add(cubeTF);
                    }
                    heights[x, z].MarkBuild();
                }
            }
            // Heights are read again every _detectInterval seconds until the plane goes away or
            // generation is stopped.
            yield return new WaitForSeconds(_detectInterval);
        }
    }
    /// <summary>
    /// Clears the cubes before stopping the coroutine and leaves isMapping false.
    /// </summary>
    static void StopGenerating()
    {
        Reset();
        if (_generateBlocksCoroutine != null)
        {
            s_Instance.StopCoroutine(_generateBlocksCoroutine);
        }
        isMapping = false;
    }
    void ToggleARMode(bool isOn)
    {
        _selectedPlane = null;
        if (isOn)
        {
            // A fresh cube list is created each time AR turns on, and Reset returns early while
            // the list is still null.
            _cubes = new List<Transform>();
            _pointMapper.AttachMapper();
        }
        else
        {
            StopGenerating();
            isMapping = false;
            _pointMapper.DetachMapper();
        }
    }

    public static void ToggleMap()
    {
        ToggleMap(!isMapping);
    }
    /// <summary>
    /// With true, the old map objects and towers are despawned and blocks are rebuilt on the
    /// selected plane. With false, generation stops, the container returns to its default settings,
    /// a random map is chosen, and the completion and confirmation events fire.
    /// </summary>
    public static void ToggleMap(bool b)
    {
        Reset();
        if (b)
        {
            ObjectsGenerator.DespawnAllLots();
            Tower.DespawnAll(true);
            if (ARKitManager.selectedPlane != null)
            {
                s_Instance.GenerateBlocks(ARKitManager.selectedPlane);
            }
        }
        else
        {
            StopGenerating();
            MapContainer.SetToDefaultSetting();
            SeaEnemySpawner.SetScale(new Vector3(s_Instance._pointMapper.Heights.GetLength(0) + 5, 2, s_Instance._pointMapper.Heights.GetLength(1) + 5));
            WorldManager.currentWorldController.ChangeMap(Random.Range(0, 3 * 10000));
            CompletedCubeGenerationEvent();
            ConfirmedMapGenerationEvent();
        }
    }
    public static void ResetGeneratedMap()
    {
        MapContainer.SetToDefaultSetting();
        WorldManager.currentWorldController.GoToCurrentMap();
        ConfirmedMapGenerationEvent();
    }

    void OnDestroyedPlane(ARPlane plane)
    {
        // Only the currently selected plane interrupts generation, and other destroyed planes are
        // ignored.
        if (_selectedPlane == null || _selectedPlane != plane)
        {
            return;
        }
        _selectedPlane = null;
        StopGenerating();
        if (generationInterruptedEvent != null)
        {
            generationInterruptedEvent();
        }
    }

    /// <summary>
    /// Walks the list backwards so removals do not skip entries, and entries whose object is
    /// already gone are only removed from the list.
    /// </summary>
    public static void Reset()
    {
        if (_cubes == null || _cubes.Count <= 0)
        {
            return;
        }
        for (int i = _cubes.Count - 1; i >= 0; i--)
        {
            var cube = _cubes[i];
            if (cube != null)
            {
                Destroy(cube.gameObject);
            }
            _cubes.Remove(cube);
        }
    }
    static void CompletedCubeGenerationEvent()
    {
        if (cubeGenerationCompletedEvent != null)
        {
            cubeGenerationCompletedEvent();
        }
    }
    static void ConfirmedMapGenerationEvent()
    {
        // Confirmation is raised only while a plane is selected.
        if (mapGenerationConfirmedEvent != null && _selectedPlane != null)
        {
            mapGenerationConfirmedEvent(_selectedPlane);
        }
    }
}
