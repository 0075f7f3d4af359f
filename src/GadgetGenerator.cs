/*
 * Thin wrapper that sends spawn, despawn and despawn-all calls to ObjectsGenerator. It always uses
 * the one pool name, so every gadget spawned here shares a pool.
 */
using UnityEngine;

public class GadgetGenerator {
	private const string POOL_NAME = "Gadgets";

	public static Transform SpawnGadget(Transform tf, Vector3 localPos) {
		return ObjectsGenerator.SpawnLocal(tf, localPos, POOL_NAME);
	}

	public static void DespawnGadget(Transform tf) {
		ObjectsGenerator.Despawn(tf, POOL_NAME);
	}

	public static void DespawnAll() {
		ObjectsGenerator.DespawnAll(POOL_NAME);
	}
}
