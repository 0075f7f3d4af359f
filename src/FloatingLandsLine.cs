/*
 * Spawns a row of gadget pairs along x on the current world block top, one pair per unit of the
 * spawner's x scale. Each pair faces across z, and any error is logged and swallowed.
 */
using UnityEngine;
using CalriRio;

public class FloatingLandsLine : FloatingLandsX2 {
    public override void Init() {
        try {
            var tf = MapGenerator.currentWorldBlockTopTF;
            var scale = SeaEnemySpawner.s_Instance.transform.localScale;

            // The offsets depend on whether each scale axis is even or odd, so rows stay aligned
            // on the grid.
            float xOffset = scale.x % 2 == 0 ? 1f : 1.5f;
            float zOffset = scale.z % 2 == 0 ? 1.5f : 2f;
            for (int i = 0; i < scale.x; i++) {
                int x = (int)(scale.x * -0.5f) + i + 1;
                int z = -(int)(scale.z / 2);
                var position = new Vector3(x - xOffset, _height, z - zOffset);
                GadgetGenerator.SpawnGadget(tf, position);
                // Abs(z + 1) puts the second gadget on the far side; e.g. scale (4, 4) gives z =
                // -2 - 1.5 = -3.5, then |-2.5| = 2.5.
                position.z = Mathf.Abs(position.z + 1);
                GadgetGenerator.SpawnGadget(tf, position);
            }
        } catch (System.Exception ex) {
            Debug.LogWarningFormat("FloatingLandsLine:Init - Error={0}", ex);
        }
    }
}
