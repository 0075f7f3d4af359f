/*
 * Prepares the scene for a world map. SetEnvironment passes the map to MapGenerator, turns every
 * serialized water object off before turning on the map's own water, and sets the sky from the
 * map's weather. The static helpers do nothing when no singleton instance exists.
 */
using UnityEngine;

public class EnvironmentManager : CalriRio.Singleton<EnvironmentManager> {
    [SerializeField]
    GameObject[] _waterGOs;

    [SerializeField]
    System.Collections.Generic.List<Transform> _balloonPathTFList = new System.Collections.Generic.List<Transform>();

    public static void SetEnvironment(WorldMapController worldMapController) {
        if (worldMapController == null) {
            return;
        }

        MapGenerator.Init(worldMapController);

        ResetWater();
        if (worldMapController.waterGO != null) worldMapController.waterGO.SetActive(true);

        SkyController.ChangeSky(worldMapController.weatherType);
    }

    static void ResetWater() {
        if (s_InstanceExists) {
            for (int i = 0; i < s_Instance._waterGOs.Length; i++) {
                s_Instance._waterGOs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns a new list of the current world positions of the path transforms, or an empty list
    /// when there is no instance.
    /// </summary>
    public static System.Collections.Generic.List<Vector3> GetBalloonPathPositions() {
        var list = new System.Collections.Generic.List<Vector3>();
        if (s_InstanceExists) {
            for (var i = 0; i < s_Instance._balloonPathTFList.Count; i++) {
                var tf = s_Instance._balloonPathTFList[i];
                list.Add(tf.position);
            }
        }
        return list;
    }
}
