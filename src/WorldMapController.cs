/*
 * Prefabs and settings for one habitat, filled in the inspector and passed to
 * EnvironmentManager.SetEnvironment by world controllers.
 */
using UnityEngine;

public class WorldMapController : MonoBehaviour
{
	public Transform[] decorationPrefabTFs;

	public GameObject blockSidePrefab;

	public GameObject blockTopPrefab;

	public GameObject blockPathPrefab;

	public GameObject blockPathCornerPrefab;

	public GameObject waterGO;

	public WeatherType weatherType;

	public GameObject stairsPrefab;

	public GameObject housePrefab;

	public Habitat habitat;

	public MapGenerator generator;
}
