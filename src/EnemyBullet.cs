/*
 * Enemy projectile that damages any Tower it touches on layers 14 or 11.
 */
using UnityEngine;

public class EnemyBullet : Bullet
{
    protected void OnTriggerEnter(Collider other)
    {
        var goLayer = other.gameObject.layer;

        if (goLayer == 14 || goLayer == 11)
        {
            var tower = other.GetComponent<Tower>();
            if (tower != null)
            {
                tower.DealDamage(damage);

                // An invulnerable bullet deals its damage but neither explodes nor reports the
                // hit.
                if (!_invulunerable)
                {
                    if (explosionOnDamage)
                    {
                        Explode();
                    }
                    OnDamageDealt();
                }
            }
        }
    }
}
