/*
 * A boulder that explodes on touching an Enemy on physics layer 9. It spawns its explosion and
 * hands its damage to that explosion's Bullet. Damage is zeroed and the collider re-enabled each
 * time it is enabled.
 */
using UnityEngine;

public class ExplodingBoulder : Boulder {

    Collider _myCollider;
    ParticleSystem _particleSystem;

    private void Awake() {
        _myCollider = GetComponent<Collider>();
        if (_myCollider == null) {
            Debug.LogErrorFormat("ExplodingBoulder.Awake - Transform named:{0} requires a collider!", name);
            // Without a collider, it explodes immediately in Awake.
            Explode();
        }
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    protected override void OnEnable() {
        damage = 0;
        _myCollider.enabled = true;
    }

    void OnTriggerEnter(Collider other) {
        int layer = other.gameObject.layer;
        if (layer == 9) {
            Enemy enemy = other.transform.GetComponent<Enemy>();
            if (enemy == null) return;
            // Chicka enemies immune to this attack type are ignored, and the boulder stays armed.
            if (enemy is EnemyChicka && ((EnemyChicka)enemy).IsImmuneTo(attackType))
                return;
            if (explosion != null) {
                Transform explosionTF = ExplosionManager.GenerateExplosion(explosion, transform.position, true);
                if (explosionTF != null) {
                    var bullet = explosionTF.GetComponent<Bullet>();
                    if (bullet != null) {
                        // The collider is disabled and the boulder explodes only once the spawned
                        // explosion carries a Bullet. Otherwise it remains armed for later
                        // contacts.
                        _myCollider.enabled = false;
                        base.Explode();
                        bullet.damage = this.damage;
                    }
                }
            }
        }
    }
}
