/*
 * Spawns gadget pairs along z on the current world block top, one pair per unit of the spawner's z
 * scale plus one. Each pair faces across x, and any error is logged and swallowed.
 */
using UnityEngine;
using CalriRio;

public class FloatingLandsLinex2 : FloatingLandsX2 {
    public override void Init() {
        try {
            var tf = MapGenerator.currentWorldBlockTopTF;
            var scale = SeaEnemySpawner.s_Instance.transform.localScale;

            float xOffset = scale.x % 2 == 0 ? 1f : 0.5f;
            float zOffset = scale.z % 2 == 0 ? 2.5f : 3f;
            for (int i = 0; i < scale.z + 1; i++) {
                // Example with scale (3, 3): z = Ceil(-1.5) + 0 + 2 = 1, and x = -Ceil(1.5) = -2,
                // so the first gadget sits at (-2.5, h, -2).
                float z = Mathf.CeilToInt(scale.z * -0.5f) + i + 2;
                float x = -Mathf.CeilToInt(scale.x / 2);
                var position = new Vector3(x - xOffset, _height, z - zOffset);
                GadgetGenerator.SpawnGadget(tf, position);
                // Abs(x + 1) mirrors the gadget to the other side; from the example, |-2.5 + 1| =
                // 1.5.
                position.x = Mathf.Abs(position.x + 1);
                GadgetGenerator.SpawnGadget(tf, position);
            }
        } catch (System.Exception ex) {
            Debug.LogWarningFormat("FloatingLandsLinex2:Init - Error={0}", ex);
        }
    }
}
