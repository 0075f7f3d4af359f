/*
 * Singleton holding the generated map's container, land and prop holders. It exposes them
 * statically, with null when no instance exists. Toggle switches the generator's GameObject and
 * broadcasts toggledEvent, which spawn points and the intersection point use to hide themselves.
 * DestroyAllContainerItems empties the land and prop holders.
 */
using UnityEngine;
using UnityEngine.Events;

public class MapGeneratorController : CalriRio.Singleton<MapGeneratorController> {

	[SerializeField] private Transform _containerTF;
	[SerializeField] private Transform _landHolderTF;
	[SerializeField] private Transform _propsHolderTF;

	[SerializeField] private bool _debugPrintWaypoints;

	public static event UnityAction<bool> toggledEvent;

	public static bool isActive 			{ get { return s_InstanceExists ? s_Instance.gameObject.activeInHierarchy : false; } }
	public static Transform containerTF 	{ get { return s_InstanceExists ? s_Instance._containerTF : null; } }
	public static Transform landHolderTF 	{ get { return s_InstanceExists ? s_Instance._landHolderTF : null; } }
	public static Transform propsHolderTF 	{ get { return s_InstanceExists ? s_Instance._propsHolderTF : null; } }

	public static void Toggle(bool show) {
		if (s_InstanceExists) {
			s_Instance.gameObject.SetActive(show);
			// The event is raised only when an instance exists.
			if (toggledEvent != null) toggledEvent(show);
		}
	}

	public static void DestroyAllContainerItems() {
		if (s_InstanceExists) { 
			// Unity defers Destroy to the end of the frame, so removing children while iterating
			// them is allowed. The children remain until then.
			foreach (Transform landChildrenTF in s_Instance._landHolderTF) {
				Destroy(landChildrenTF.gameObject);
			}
			foreach (Transform propsChildrenTF in s_Instance._propsHolderTF) {
				Destroy(propsChildrenTF.gameObject);
			}
		}
	}
}
