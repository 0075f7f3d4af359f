/*
 * Removes its object duration seconds after each enable, despawning it through ObjectsGenerator or
 * destroying it. It then spawns an optional explosion at its position. Disabling first cancels the
 * pending removal.
 */
using UnityEngine;

public class SelfDeactivator : MonoBehaviour {

    [SerializeField]
    private Transform _explosionTF = null;
    public bool useObjectPool = true;
    public float duration = 1f;

    void OnEnable() {
        Invoke("Deactivate", duration);
    }

	void OnDisable() {
        CancelInvoke();
    }

    private void Deactivate() {
        if (useObjectPool) {
            ObjectsGenerator.DespawnLots(this.transform);
        }
        else {
            Destroy(gameObject);
        }
        if (_explosionTF != null) {
            ExplosionManager.GenerateExplosion(_explosionTF, transform.position, true);
        }
    }
}
