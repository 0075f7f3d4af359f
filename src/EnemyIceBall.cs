/*
 * An enemy projectile that, on touching a Tower on layer 14 or 11, damages it and freezes it for
 * frozeTime. Unless it is invulnerable, it then explodes if set to and raises its damage-dealt
 * notification.
 */
using UnityEngine;

public class EnemyIceBall : EnemyBullet
{
    public float frozeTime;

    private void OnTriggerEnter( Collider other )
    {
        var otherLayerNum = other.gameObject.layer;
        if( otherLayerNum == 14 || otherLayerNum == 11 )
        {
            var tower = other.GetComponent< Tower >( );
            if( null != tower )
            {
                tower.DealDamage( damage );
                tower.Freeze( frozeTime );
                if( !_invulunerable )
                {
                    if( explosionOnDamage )
                    {
                        Explode( );
                    }
                    OnDamageDealt( );
                }
            }
        }
    }
}
