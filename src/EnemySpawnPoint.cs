/*
 * Enemy spawn marker whose whole GameObject is switched on and off. It hides when the map
 * generator is hidden, except while ARKit is on.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour {
	private Transform _tf;

	#region MonoBehaviour
	void Awake() {
		_tf = transform;
	}

	void OnEnable() {
		MapGeneratorController.toggledEvent += OnGeneratorControllerToggled;
	}

	void OnDisable() {
		MapGeneratorController.toggledEvent -= OnGeneratorControllerToggled;
	}
	#endregion MonoBehaviour
	
	protected void OnGeneratorControllerToggled(bool isShown) {
		// Both conditions must hold, so points stay visible in AR mode.
		if (isShown == false && ARKitManager.isOn == false) Toggle(false);
	}
	
	protected void Hide() {
		Toggle(false);
	}

	public void Toggle(bool show=true) {
		if (gameObject != null) gameObject.SetActive(show);
	}

	public Vector3 GetPosition() {
		return _tf.position;
	}
	
	public void SetLocalPosition(Vector3 localPos) {
		_tf.localPosition = localPos;
	}
}
