/*
 * A flying enemy that kills itself, by dealing its whole remaining HP to itself, when its flight
 * to the house ends or when its projectile reports that it dealt damage.
 */
using UnityEngine;

public class EnemyFlyingSuicide : EnemyFlying
{
    [SerializeField]
    protected EnemyBullet _enemyBullet;                         // Suicide projectile

    protected override void OnEnable( )
    {
        base.OnEnable( );
        if( _enemyBullet != null )
        {
            // Removing before adding keeps exactly one subscription, however many times the object
            // is re-enabled.
            _enemyBullet.damageDealtEvent -= Suicide;
            _enemyBullet.damageDealtEvent += Suicide;
        }
    }

    protected override void AttackHouse( )
    {
        Suicide( );
    }

    private void Suicide( )
    {
        DealtDamage( hp, AttackType.Normal );
    }
}
