/*
 * Each time this object is enabled, it waits _duration seconds (1 by default) and then despawns
 * _tower with Despawn(true).
 */
using UnityEngine;
using System.Collections;

public class DespawnTowerOnEnable : MonoBehaviour
{
    public Tower _tower;
    public float _duration = 1;

    void OnEnable()
    {
        StartCoroutine(DeactivateCoroutine());
    }

    IEnumerator DeactivateCoroutine()
    {
        yield return new WaitForSeconds(_duration);
        _tower.Despawn(true);
    }
}
