using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;
using CalriRio;

/// <summary>
/// Rises from its spawn point, then tweens straight toward the house and stops short of it. What
/// happens on arrival is left to AttackHouse in subclasses.
/// </summary>
public class EnemyFlying : EnemyChicka
{
    [SerializeField]
    protected GameObject _smokeGO;                      // GameObject of smoke which appears when HP is under 30%

    [SerializeField]
    protected AnimationClip _flyingClip;                // Clip for the playing animation

    [SerializeField]
    protected bool _useAirSpawnPoint = true;            // Whether move from the spawn point or house side

    [SerializeField]
    protected float _stopDistance = 1.5f;               // From house, how far should enemy stop

    protected override void OnEnable( )
    {
        base.OnEnable();
        _state = EnemyState.Flying;
        if( _smokeGO != null )
        {
            _smokeGO.SetActive( false );
        }

        if( null == enemyData )
        {
            // Without assigned data, entry 16 is used, so moveSeconds and maxHP further down
            // always have a source.
            enemyData = EnemyDatabase.GetData( 16 );
        }

        // stop the current rotation
        if( null != _myRB )
        {
            _myRB.angularVelocity = Vector3.zero;
        }

        // play flying clip
        if( null != _anim && null != _flyingClip )
        {
            _anim.Play( _flyingClip.name );
        }
    }

    protected override void SetStartingWaypoint( )
    {
        // Whale worlds keep their current position even when _useAirSpawnPoint is set.
        if( _useAirSpawnPoint && WorldManager.currentWorldType != WorldType.Whale )
        {
            _myTF.position = AirEnemySpawnPoint.position;
        }
    }

    protected override void StartMoving( )
    {
        // face house
        if( House.instanceExists )
        {
            _myTF.LookAt( House.position );

            // Any earlier tween is cancelled first, so only this rise will call MoveNext on
            // completion.
            LeanTween.cancel( this.gameObject );
            var moveY = _myTF.position.y + MapContainer.Scale( 2 );
            if( !_useAirSpawnPoint )
            {
                // Without the air spawn point, the rise targets a fixed height above the house
                // instead of a height relative to the current position.
                moveY = House.yPosition + 2f;
            }
            LeanTween.moveY( this.gameObject, moveY, 4f ).setEase( LeanTweenType.easeOutElastic ).setOnComplete( MoveNext );
        }
    }

    public override int DealtDamage( int dmg, AttackType attackType )
    {
        if( null != enemyData && _smokeGO != null )
        {
            // This is checked against hp before this hit is applied. Smoke shows below 30% of
            // buffed max HP, e.g. maxHP 1000 and hpBuff 1.2 give a threshold of 360.
            _smokeGO.SetActive( hp < enemyData.maxHP * CalriRio.BuffManager.hpBuff * 0.3f );
        }
        return base.DealtDamage( dmg, attackType );
    }

    protected override void MoveNext( )
    {
        // A tween callback can still arrive after the object was deactivated, so nothing should
        // move then.
        if( !gameObject.activeInHierarchy )
        {
            return;
        }

        // stop current moving
        LeanTween.cancel( this.gameObject );

        // get house position
        var nextWP = House.position;
        // addjust direction in which it will move
        nextWP = nextWP + MapContainer.Scale( ( _myTF.position - nextWP ).normalized * _stopDistance );

        // constatnt rotation
        _myTF.LookAt( nextWP );

        // With moveSeconds 8 and speedBuff 2, an unslowed leg takes 4 s.
        var moveSeconds = enemyData.moveSeconds / CalriRio.BuffManager.speedBuff / ( isSlowed ? SLOW_AMOUNT : 1 );

        // adjust moving time by distance from house
        // when just spawned, _distanceToNextWP = 0
        if( _distanceToNextWP <= 0f )
        {
            // The first call records the full distance, which later calls use as their reference.
            _distanceToNextWP = Vector3.Distance( _myTF.position, nextWP );
        }

        // calculate distance proportion
        float proportion = 1f;
        if( _distanceToNextWP > 0f )
        {
            // With a reference of 20 and 5 still to go, the proportion is 0.25. A resumed move
            // therefore takes a quarter of the time and keeps the same speed.
            proportion = Vector3.Distance( _myTF.position, nextWP ) / _distanceToNextWP;
        }

        // decrease moving time
        moveSeconds *= proportion;

        // move enemy to next waypoint
        DoMove( nextWP, moveSeconds );
    }

    protected override void DoMove( Vector3 waypoint, float duration )
    {
        // Reaching the stop point hands over to AttackHouse.
        LeanTween.move( this.gameObject, waypoint, duration ).setOnComplete( AttackHouse );
    }

    protected virtual void AttackHouse( )
    { }
}
