/*
 * Turns the MapAutoFocus object to face the main camera on request, finding it by scene search on
 * first use.
 */
using UnityEngine;
using CalriRio;

/// <summary>
/// Always look at the camera
/// </summary>
public class MapAutoFocus : MonoBehaviour {
	private static MapAutoFocus _instance;
	public static MapAutoFocus instance {
		get {
			if(_instance == null) {
				_instance = GameObject.FindObjectOfType<MapAutoFocus>();
			}
			return _instance;
		}
	}

	public static void LookAtCamera() {
		instance.DoLookAtCamera();
	}

	private void DoLookAtCamera() {
		transform.LookAt(Camera.main.transform.position);
	}
}
