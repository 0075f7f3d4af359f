/*
 * Snaps the preview onto a raycast hit by parenting it to the hit transform and zeroing its local
 * position and rotation.
 */
using UnityEngine;
using CalriRio;

public class PreviewTower : MonoBehaviour {
	public void SetBuildPosition(RaycastHit hit) {
		// update position
		transform.parent = hit.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
}
