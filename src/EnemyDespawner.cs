/*
 * Trigger volume that removes enemies entering it, optionally only land enemies. It can also
 * damage the house by the enemy's attack power times the damage buff.
 */
using UnityEngine;

public class EnemyDespawner : MonoBehaviour 
{
    [SerializeField] private bool _landOnly = true;
    [SerializeField] private bool _damageHouse = true;

    void OnTriggerEnter(Collider other)
    {
        int layer = other.gameObject.layer;
        // Only colliders on layer 9 that carry an Enemy component are handled.
        if (layer == 9)
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy != null)
            {
                // An enemy without data passes this filter and is still despawned, but it causes
                // no house damage.
                if (_landOnly && 
                    (enemy.enemyData != null) &&
                    (enemy.enemyData.type != EnemyType.Land))
                {
                    return;
                }
                
                enemy.DealtDamage(enemy.hp, AttackType.None); // despawn
                if (_damageHouse && enemy.enemyData != null)
                {
                    // Attack 10 with a buff of 1.5 deals 15; the cast truncates fractions.
                    House.DealInstanceDamage((int)(enemy.enemyData.attackPower * CalriRio.BuffManager.damageBuff));
                }
            }
        }
    }
}
