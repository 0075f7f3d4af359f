/*
 * Keeps a static, lazily grown pool of spawn points created from a prefab under the manager's
 * transform. The active count is recomputed by scanning which points are active, and the random
 * pickers draw indices below that count.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnPointManager : CalriRio.Singleton<EnemySpawnPointManager> {
	[SerializeField] private GameObject _spawnPointPrefab;
	public static List<EnemySpawnPoint> spawnPointList = new List<EnemySpawnPoint>();
	public static int currentActiveSpawnPointCount { get; private set; }
	protected static int _currentIndex = 0;

	#region MonoBehaviour
	/// <summary>
	/// Statics outlive the scene, so Awake empties the list and counters for the new scene.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		spawnPointList.Clear();
		currentActiveSpawnPointCount = 0;
		_currentIndex = 0;
	}
	#endregion MonoBehaviour

	public static void Init() {
		foreach (EnemySpawnPoint spawnPoint in spawnPointList) spawnPoint.Toggle(false);
	}

	private static void CheckAdded(int index) {
		if (s_InstanceExists == false){ 
			Debug.LogError("EnemySPawnPointManager:CheckAdded - s_instance=null");
			return ;
		}

		// Grows the pool until the index exists; index 2 on an empty list creates three points.
		while (spawnPointList.Count <= index){ 
			GameObject spawnPointGO = Instantiate(s_Instance._spawnPointPrefab, s_Instance.transform) as GameObject;
			spawnPointGO.name = "SpawnPoint" + currentActiveSpawnPointCount;
			EnemySpawnPoint spawnPoint = spawnPointGO.GetComponent<EnemySpawnPoint>();
			spawnPointList.Add(spawnPoint);
			UpdateCurrentActiveSpawnPointCount();
		}
	}

	public static void SetSpawnPointPosition(Vector3 localPos) {
		CheckAdded(0);
		spawnPointList[0].SetLocalPosition(localPos);
		spawnPointList[0].Toggle(true);
		UpdateCurrentActiveSpawnPointCount();
	}

	public static void SetSpawnPointPosition(int index, Vector3 localPos) {
		CheckAdded(index);
		spawnPointList[index].SetLocalPosition(localPos);
		spawnPointList[index].Toggle(true);
		UpdateCurrentActiveSpawnPointCount();
	}
	
	public static void Toggle(int index, bool show) {
		CheckAdded(index);
		spawnPointList[index].Toggle(show);
		UpdateCurrentActiveSpawnPointCount();
	}

	public static void Show(int index) {
		Toggle(index, true);
	}

	public static void ShowExtra() {
		// Shows the point at the index equal to the active count. With points 0 and 1 active,
		// point 2 is shown or created.
		Show(currentActiveSpawnPointCount);
	}

	public static void HideAll() {
		for (int i=0, count=spawnPointList.Count; i<count; i++) {
			spawnPointList[i].Toggle(false);
		}
		// Every point was just hidden, so the count is set to zero without a rescan.
		currentActiveSpawnPointCount = 0;
	}

	public static void HideNotFirst() {
		for (int i=1, count=spawnPointList.Count; i<count; i++) {
			spawnPointList[i].Toggle(false);
		}
		UpdateCurrentActiveSpawnPointCount();
	}

	public static Vector3 GetSpawnPointPosition(int index){
		// An index past the end yields Vector3.zero instead of an exception.
		if (spawnPointList.Count <= index) return Vector3.zero;
		return spawnPointList[index].transform.position;
	}

	private static void UpdateCurrentActiveSpawnPointCount() {
		currentActiveSpawnPointCount = 0;
		foreach (EnemySpawnPoint spawnPoint in spawnPointList) {
			if (spawnPoint.gameObject.activeSelf) currentActiveSpawnPointCount++;
		}
	}

	public static Vector3 GetAlternatingSpawnPointPosition(out int index) {
		Vector3 position = spawnPointList[_currentIndex].GetPosition();
		_currentIndex++;
		if (_currentIndex >= currentActiveSpawnPointCount) _currentIndex = 0;
		
		// The index handed back is the randomly chosen one, not the index whose position is
		// returned.
		_currentIndex = Random.Range(0, currentActiveSpawnPointCount);
		index = _currentIndex;
		return position;
	}

	public static Vector3 GetRandomSpawnPointPosition(out int index) {
		index = GetRandomSpawnPointIndex();
		return spawnPointList[index].GetPosition();
	}

	public static int GetRandomSpawnPointIndex() {
		// Random.Range with ints excludes the upper bound, so 3 active points give 0 to 2. With
		// none active it returns 0. These indices match the active points only when those points
		// are first in the list.
		return Random.Range(0, currentActiveSpawnPointCount);
	}
}
