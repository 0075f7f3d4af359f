/*
 * Spawns and despawns towers through the "Towers" pool and names each spawned tower after its
 * prefab plus a per-prefab counter. The counter rises on each spawn and falls on each despawn,
 * never below zero, and Reset clears all counts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CalriRio;

public class TowerGenerator : MonoBehaviour
{
    private const string TOWER_POOL_NAME = "Towers";

	static Dictionary<string, int> _towerCountDict = new Dictionary<string, int>();

	public static Transform SpawnTower(Transform prefab, Vector3 pos)
	{
		if (prefab == null) return null;

		if(_towerCountDict.ContainsKey(prefab.name))
		{
			_towerCountDict[prefab.name] ++;
		}
		else
		{
			_towerCountDict[prefab.name] = 1;
		}

		var tf = ObjectsGenerator.Spawn(prefab, pos, TOWER_POOL_NAME);
		// For example, a spawn of prefab "Gun" that brings its count to 3 is named "Gun|003";
		// Despawn splits the name on '|' to recover the counter key.
		tf.name = prefab.name + "|" + _towerCountDict[prefab.name].ToString("D3");
		
		return tf;
	}

	public static void Despawn(Transform tf)
	{
        if (ObjectsGenerator.ContainsPool(TOWER_POOL_NAME) && ObjectsGenerator.IsSpawned(tf, TOWER_POOL_NAME))
        {
            ObjectsGenerator.Despawn(tf, TOWER_POOL_NAME);
            tf.SetParent(ObjectsGenerator.GetPoolTransform(TOWER_POOL_NAME));
        }
        else if (tf != null)
        {
			Destroy(tf.gameObject);
		}

		var templateTower = tf.name.Split('|')[0];
		if(_towerCountDict.ContainsKey(templateTower))
		{
			_towerCountDict[templateTower] = Mathf.Max(0, _towerCountDict[templateTower] - 1);
		}
	}

	public static void Reset()
	{
		_towerCountDict.Clear();
	}
}
