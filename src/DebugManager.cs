/*
 * Removes this component on Awake, so it never runs further.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CalriRio;

public class DebugManager : MonoBehaviour {
	void Awake() {
		Destroy(this);
	}
}
