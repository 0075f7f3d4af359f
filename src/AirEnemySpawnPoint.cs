/*
 * Positions the airborne enemy spawn point when a game starts and hands out spawn positions
 * jittered by a random unit-sphere offset. OnEnable copies the serialized radius and height into
 * statics and subscribes SetPosition to the game-start event.
 */
using UnityEngine;

public class AirEnemySpawnPoint : CalriRio.Singleton<AirEnemySpawnPoint> {
	public static float spawnRadius = 0;
	public static float spawnHeight = 0;
	private static Transform _instanceTF;

	[SerializeField] private float _spawnRadius = 7;
	[SerializeField] private float _spawnHeight = 2;

	public static Vector3 position {
		get {
			// With the point registered, each read returns a different point within one unit of
			// it. Without it, a position up and back from the house is derived from the static
			// radius.
			if (_instanceTF != null) return _instanceTF.position + Random.onUnitSphere;
			return House.position + new Vector3(-spawnRadius, spawnRadius, -spawnRadius) + Random.onUnitSphere;
		}
	}
	
	#region MonoBehaviour function
	void OnEnable() {
		_instanceTF = transform;
		spawnRadius = _spawnRadius;
		spawnHeight = _spawnHeight;

		GameManager.gameStartedEvent += SetPosition;
	}

	void OnDisable() {
		GameManager.gameStartedEvent -= SetPosition;
	}
	#endregion MonoBehaviour function

	private void SetPosition() {
		if (!House.instanceExists) return;
		
		Vector3 housePos = House.position;
		// The point sits on the side opposite the house on both axes; house (3, y, -2) with radius
		// 7 gives x = -4 and z = 5. Mathf.Sign returns 1 for zero, so a house at x = 0 still
		// shifts left.
		Vector3 pos = housePos +(	Vector3.left * _spawnRadius * Mathf.Sign(housePos.x) +
		                         	Vector3.back * _spawnRadius * Mathf.Sign(housePos.z)	);
		pos.y = MapGenerator.currentMaxHeight + _spawnHeight;
		_instanceTF.localPosition = pos;
	}
}
