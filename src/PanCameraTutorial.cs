/*
 * Keeps this tutorial object active only while the main camera is at or below _targetHeight, and
 * turns it off once the camera rises above that height.
 */
using UnityEngine;

public class PanCameraTutorial : MonoBehaviour {
	/////// VARIABLES ///////
	private Transform _mainCamTF;
	[SerializeField] private float _targetHeight = 26f;
	
	/////// UNITY METHODS ///////
	private void Awake() {
		_mainCamTF = Camera.main.transform;
		// Once the object is inactive, Start and FixedUpdate no longer run, so this script cannot
		// turn it back on.
		if(_mainCamTF.position.y > _targetHeight) gameObject.SetActive(false);
	}
	
	private void Start() {
		_mainCamTF = Camera.main.transform;
		
		if(_mainCamTF.position.y <= _targetHeight) gameObject.SetActive(true);
	}

	private void FixedUpdate() {
		if(_mainCamTF.position.y > _targetHeight) gameObject.SetActive(false);
	}
}
