/*
 * Destroys its own game object _time seconds after each enable (1 second by default).
 */
using UnityEngine;
using System.Collections;

public class MeteorStorm : MonoBehaviour {
	/////// VARIABLES //////
	[SerializeField] private GameObject _bulletGO;
	[SerializeField] private float _time = 1f;
	[SerializeField] private float _yDistance = -10f;
	private GameObject _myGO;
	
	/////// UNITY METHODS /////
	private void Awake() {
		// _bulletGO falls back to this object when no object is assigned in the inspector.
		if(_bulletGO == null) _bulletGO = gameObject;
	}

	private void OnEnable() {
		StartCoroutine(EndMeteorStormCoroutine());
	}
	
	/////// COROUTINES /////
	private IEnumerator EndMeteorStormCoroutine() {
		// Disabling the object before this wait ends stops the coroutine, so nothing is destroyed.
		yield return new WaitForSeconds(_time);
		Destroy(gameObject);
	}
}
