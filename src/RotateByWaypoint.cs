using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalriRio;

/// <summary>
/// Change the angle face to where the waypoint to go
/// </summary>
public class RotateByWaypoint : MonoBehaviour {
	private Transform _myTF;

	private void Awake() {
		_myTF = transform;
	}

	private void OnEnable() {
		StartCoroutine(AutoRotateCoroutine());
	}

	/// <summary>
	/// Faces the object away from its previous waypoint on the ground plane, then keeps only the
	/// local y rotation.
	/// </summary>
	private IEnumerator AutoRotateCoroutine() {
		// Waits one frame so the position read is the one set after enabling.
		yield return null;

		var myPos = _myTF.position;
		var previousWaypoint = WaypointManager.GetPreviousWaypointByNearestPosition(myPos);
		var euler = Vector3.zero;
		// A zero vector is treated as no waypoint found, leaving the rotation at zero.
		if(previousWaypoint != Vector3.zero) {
			myPos.y = 0;

			var otherPos = previousWaypoint;
			otherPos.y = 0;

			var direction = (myPos - otherPos).normalized;
			var angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;

			// Atan2(x, z) measures heading from +z; direction (1, 0, 0) gives 90, so y becomes
			// 180.
			euler.y = angle + 90;
		}
		_myTF.eulerAngles = euler;

		// Keep room to rotate
		_myTF.localEulerAngles = new Vector3(0, _myTF.localEulerAngles.y, 0);
	}

	private Waypoint GetWaypointAtDirection(Vector3 direction) {
		var ray = new Ray(_myTF.position, direction);

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 1)) {
			return hit.transform.GetComponent<Waypoint>();
		}

		return null;
	}
}
