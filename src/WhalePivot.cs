/*
 * Publishes this object's transform in a static field during Awake.
 */
using UnityEngine;
using CalriRio;

public class WhalePivot : MonoBehaviour {
	public static Transform myTF;

	void Awake() {
		myTF = transform;
	}
}
