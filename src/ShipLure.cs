/*
 * Lure gadget kept as a single static instance. Enabling or initialising it turns the spawner's
 * lure on, and one frame later moves it to a random spawner position under the spawner's parent.
 * Disabling it turns the lure off.
 */
using CalriRio;
using System.Collections;
using UnityEngine;

public class ShipLure : MonoBehaviour, IGadgets {
	private static ShipLure _instance;
	private Transform _myTF;

	void Awake() {
		// The most recently awakened lure becomes the instance that Toggle acts on.
		_instance = this;
		_myTF = transform;
	}

	void OnEnable() {
		Init ();
	}

	void OnDisable() {
		SeaEnemySpawner.ToggleLure(false);
	}

	public void Init() {
		// Init can be called from outside, so the cached transform is filled on demand.
		if (_myTF == null) {
			_myTF = transform;
		}

		SeaEnemySpawner.ToggleLure(true);
		// If the object was inactive, activating it runs OnEnable, which runs Init a second time.
		Toggle(true);
		if (Singleton<SeaEnemySpawner>.s_Instance == null) {
			Debug.LogWarning ("ShipLure:Init - SeaWaveManager.instance=null");
			return;
		}
		// Stops any pending move so that only one position coroutine is outstanding.
		StopAllCoroutines ();
		if (gameObject.activeInHierarchy) {
			StartCoroutine (SetPositionCoroutine ());
		}
    }

    IEnumerator SetPositionCoroutine() {
        // Waits one frame before reading the spawner's position and parent.
        yield return null;
        _myTF.position = Singleton<SeaEnemySpawner>.s_Instance.GetRandomPosition();
        _myTF.SetParent(Singleton<SeaEnemySpawner>.s_Instance.transform.parent);
    }

    public static void Toggle(bool doShow) {
		if (_instance != null) {
			_instance.gameObject.SetActive (doShow);
		}
	}
}
