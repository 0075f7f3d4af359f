/*
 * Spawns its explosion prefab whenever it is disabled, passing its own damage to the spawned
 * Bullet if one exists.
 */
using UnityEngine;

public class Firecracker : Bullet {
    [SerializeField]
    Transform _explosionPrefabTF;

    void OnDisable() {
        Explode();
    }

    protected override void Explode() {
        Transform explosionTF = ObjectsGenerator.SpawnLots(_explosionPrefabTF, transform.position);
        if (explosionTF != null) {
            var bullet = explosionTF.GetComponent<Bullet>();
            if (bullet != null) {
                bullet.damage = this.damage;
            }
        }
    }
}
