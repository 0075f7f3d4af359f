/*
 * Spawns explosion effects through ObjectsGenerator.SpawnLots, throttled by one static timestamp
 * that all callers share. A call within 0.1 s of the last spawn returns null unless
 * skipExplsionWaitingTime is true.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour 
{
	static float _nextExplosionTime;

	public static Transform GenerateExplosion(Transform tf, Vector3 pos, bool skipExplsionWaitingTime=false)
	{
		if (tf == null) return null;

		// Avoid too many VFX generated within 0.1 sec
		if (Time.time > _nextExplosionTime || skipExplsionWaitingTime)
		{
			_nextExplosionTime = Time.time + 0.1f;
			return ObjectsGenerator.SpawnLots(tf, pos);
		}

		return null;
	}
}
