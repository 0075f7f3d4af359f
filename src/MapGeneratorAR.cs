/*
 * Builds the map on a selected AR plane from the height grid that RealityMapper produces.
 * Generation is refused until a plane is chosen and mapping has finished. The mapped grid is used
 * as the terrain without randomizing, and mapGeneratedEvent fires after the base post-generation
 * work.
 */
using UnityEngine;
using UnityEngine.Events;

public class MapGeneratorAR : MapGenerator
{
    public static event UnityAction mapGeneratedEvent;
    /// <summary>
    /// The unlocked map count drives the map-number rule in GetNextElevated.
    /// </summary>
    protected override int _currentMapIndex { get { return HometownManager.unlockedMapCount; } }

    protected override bool CheckCanGenerate()
    {
        if(ARKitManager.selectedPlane == null)
        {
            Debug.Log ("GeneratorAR:GenerateCoroutine - No plane selected, can't generate terrian.");
            return false;
        }

        if (RealityMapper.terrain == null || RealityMapper.isMapping)
        {
            Debug.Log ("GeneratorAR:GenerateCoroutine - Terrain is not completely generated. Can't turn into map.");
            return false;
        }
        return true;
    }

    protected override void SetupSize()
    {
        _width = RealityMapper.terrain.GetLength(0);
        _length = RealityMapper.terrain.GetLength(1);
    }

    protected override void SetupTerrain()
    {
        // Shares the array rather than copying it, so platform and route edits also change
        // RealityMapper.terrain.
        _terrain = RealityMapper.terrain;
        _terrainOffset = new Vector3(_terrain.GetLength(0) / 2f, 0f, _terrain.GetLength(1) / 2f);
    }

    protected override void SetupWaterLayer()
    {
        SeaEnemySpawner.SetPosition(0, -1.2f, 0);
    }

    protected override void RandomizeTerrain()
    {

    }

    protected override void PostGenerate()
    {
        base.PostGenerate();
        GadgetManager.ResetGadgets ();
        SeaEnemySpawner.SetWaypoints();
        if(mapGeneratedEvent != null)
        {
            mapGeneratedEvent();
        }
    }
}
