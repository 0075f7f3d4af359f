using System.Collections;
using UnityEngine;
using CalriRio;

/// <summary>
/// Stops to shoot towers it passes. On reaching the house it targets the house and keeps shooting
/// while the house has hp.
/// </summary>
public class EnemyFlyingAttack : EnemyFlying
{
    [SerializeField]
    protected AnimationClip _attackClip;                        // Clip for attack animation

    [SerializeField]
    protected float _attackCooldown = 2.5f;                     // How frequently should attack be executed

    [SerializeField]
    protected Transform _turretTF;                              // Rotates to where tower is

    [SerializeField]
    protected EnemyTowerDetector _towerDector;                  // To detect passing-by tower

    [SerializeField]
    protected float _attackAnticipateTime = 0.1f;               // Used for wait before shooting projectile
    protected Tower _targetTower;                               // Tower which is the target
    protected IEnumerator _attackTargetTowerEnumerator;

    protected override void MoveNext( )
    {
        if( !gameObject.activeInHierarchy )
        {
            return;
        }

        base.MoveNext( );

        if( null != _turretTF )
        {
            _turretTF.LookAt( House.position );
        }
    }

    public override void TowerEnter( Tower tower )
    {
        // A live target is kept; other towers entering are ignored until it is destroyed.
        if( null != _targetTower && _targetTower.hp > 0 )
        {
            return;
        }

        _targetTower = tower;
        if( _turretTF )
        {
            _turretTF.LookAt( tower.transform );
        }
        AttackTower( );
    }

    public override void TowerExit( Tower tower )
    {
        // return if target tower and tower out are different
        if( null != _targetTower && _targetTower != tower )
        {
            return;
        }

        // move next to attack house
        if( ( object )_attackTargetTowerEnumerator != null )
        {
            StopCoroutine( _attackTargetTowerEnumerator );
        }

        _attackTargetTowerEnumerator = null;
        _targetTower = null;
        // Flight resumes, and MoveNext scales the remaining time by the distance left.
        MoveNext( );
    }

    protected override void AttackHouse( )
    {
        // The house is treated as a tower target, so the same shooting loop applies.
        _targetTower = House.instance;
        AttackTower( );
    }

    protected void AttackTower( )
    {
        if( null != _targetTower )
        {
            // The previous routine is stopped so only one firing loop runs at a time.
            if( ( object )_attackTargetTowerEnumerator != null )
            {
                StopCoroutine( _attackTargetTowerEnumerator );
            }

            _attackTargetTowerEnumerator = AttackTowerRoutine( );
            StartCoroutine( _attackTargetTowerEnumerator );
        }
        else
        {
            // play moving clip
            MoveNext( );
        }
    }

    /// <summary>
    /// Each pass shoots once and then re-enters through AttackTower. It moves on once the target's
    /// hp is zero or below.
    /// </summary>
    protected virtual IEnumerator AttackTowerRoutine( )
    {
        // Play attack clip
        if( null != _anim && null != _attackClip )
        {
            _anim.Play( _attackClip.name );
        }

        // stop the moving first
        LeanTween.cancel( this.gameObject );

        // DON'T create bullet three time per a frame
        if( _targetTower.hp > 0 )
        {
            // should wait for animation or whatever to end
            // this is projectile speed is 0.1
            // if we launch projecitle before launching, projectile does not work properly
            yield return new WaitForSeconds( _attackAnticipateTime );

            // Create enemy bullet
            _rocketMaker.ShootBullet( );

            // Delay before shooting again
            yield return new WaitForSeconds( _attackCooldown );

            // attack again
            AttackTower( );
        }
        else
        {
            // reset collider
            if( _towerDector != null )
            {
                // Toggling the detector collider lets towers already overlapping raise enter
                // events again, so a new target can be picked.
                _towerDector.Restart( );
            }

            // Next path
            MoveNext( );
        }
    }
}
