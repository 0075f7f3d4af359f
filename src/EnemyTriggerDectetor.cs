/*
 * Passes trigger contacts on this collider to its Enemy's hit handling.
 */
using UnityEngine;

public class EnemyTriggerDectetor : MonoBehaviour
{
    [SerializeField] protected Enemy _enemy;

    protected virtual void OnTriggerEnter(Collider other)
    {
        _enemy.ProcessTriggerEnter(other);
    }
}
