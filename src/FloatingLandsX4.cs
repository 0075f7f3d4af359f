/*
 * Places two pooled gadgets on the current world block top, at opposite corners found from the sea
 * enemy spawner's local scale. Any failure is logged as a warning rather than thrown.
 */
using UnityEngine;

public class FloatingLandsX4 : FloatingLandsX2 {
	public override void Init() {
		try {
			var currentWorldBlockTopTF = MapGenerator.currentWorldBlockTopTF;
			var ls = CalriRio.Singleton<SeaEnemySpawner>.s_Instance.transform.localScale;

			// Half the spawner scale, rounded up. For a scale x of 7, x is 4 and the size is odd,
			// so the first spawn sits at x 3.5 and the second at -4.5.
			var x = Mathf.CeilToInt(ls.x / 2);
			var z = Mathf.CeilToInt(ls.z / 2);
			var hasOffsetX = ls.x % 2 == 0;
			var hasOffsetZ = ls.z % 2 == 0;

			var offsetX = hasOffsetX ? 0f : -0.5f;
			var offsetZ = hasOffsetZ ? 0.5f : 0f;
			var localPos = new Vector3(x + offsetX, _height, z + offsetZ);
			GadgetGenerator.SpawnGadget(currentWorldBlockTopTF, localPos);

			offsetX = hasOffsetX ? -1f : -0.5f;
			offsetZ = hasOffsetZ ? -1.5f : -1f;
			localPos = new Vector3(-x + offsetX, _height, -z + offsetZ);
			GadgetGenerator.SpawnGadget(currentWorldBlockTopTF, localPos);
		} catch (System.Exception e) {
			Debug.LogWarningFormat("FloatingLandsX4:Init - Error={0}", e);
		}
	}
}
