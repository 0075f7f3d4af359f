/*
 * Places two gadgets at opposite corners of the spawner's area, half a unit above the House. The
 * two line classes override Init to spawn whole rows instead, and any error is logged and
 * swallowed.
 */
using UnityEngine;
using CalriRio;

public class FloatingLandsX2 : MonoBehaviour, IGadgets {
    protected float _height { get { return House.localPosition.y + 0.5f; } }

    public virtual void Init() {
        try {
            var tf = MapGenerator.currentWorldBlockTopTF;
            var scale = SeaEnemySpawner.s_Instance.transform.localScale;
            // The corners come from the half-extents; with scale (4, 4), x = 2 and z = -2.
            int x = Mathf.CeilToInt(scale.x / 2);
            int z = -Mathf.CeilToInt(scale.z / 2);
            bool isSizeXEven = scale.x % 2 == 0;
            bool isSizeZEven = scale.z % 2 == 0;
    
            float xOffset = isSizeXEven ? 0 : 0.5f;
            float zOffset = isSizeZEven ? 1.5f : 1;
            // With scale (4, 4) the first corner is (2, h, -3.5).
            Vector3 position = new Vector3(x - xOffset, _height, z - zOffset);
            GadgetGenerator.SpawnGadget(tf, position);
    
            xOffset = isSizeXEven ? -1f : -0.5f;
            zOffset = isSizeZEven ? 0.5f : 0f;
            // The second corner is built from the negated half-extents; with scale (4, 4) it is
            // (-3, h, 2.5).
            position = new Vector3(-x + xOffset, _height, -z + zOffset);
            GadgetGenerator.SpawnGadget(tf, position);
        } catch (System.Exception ex) {
            Debug.LogWarningFormat("FloatingLandsX2:Init - Error={0}", ex);
        }
    }
}
