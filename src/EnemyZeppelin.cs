/*
 * A flying attacker that spawns beyond the air spawn point and then cycles between stations near
 * the map edge: diagonal, horizontal, diagonal, vertical, and back to diagonal. Each move first
 * costs it a share of its max HP, then tweens it to the next station; 12 seconds after the move
 * starts it fires its rocket makers and moves again. MoveNext here only eases the rotation toward
 * the house. The cycle ends when self-damage brings HP to zero.
 */
using System.Collections;
using UnityEngine;
using CalriRio;

public class EnemyZeppelin : EnemyFlyingAttack
{
    [SerializeField]
    private Animation _zepplinBeamAnim;                         // Animation for beam attack

    [SerializeField]
    private RocketMaker[] _rocketMakers;                        // Rocket makers after beam used

    [SerializeField]
    private LineRenderer _beamLineRenderer;                     // For visual effect only for customers

    /// <summary>
    /// Fallback width; Awake replaces it with the renderer's authored start width, and OnEnable
    /// scales it with the map.
    /// </summary>
    private float _defaultBeamWidth = 7.8f;

    [SerializeField]
    private float _speed = 0.5f;                                // Actually, better to make it a constat value

    [SerializeField]
    private float _stayDistance = 10f;                          // Where will it stay

    [SerializeField]
    private float _rotateSpeed = 0.05f;

    /// <summary>
    /// setSpeed overrides the 1-second duration given to moveLocal, so travel time grows with
    /// distance.
    /// </summary>
    private float _worldSpeed
    {
        get{ return MapContainer.Scale( _speed ); }
    }

    // around x
    private Vector3 _horizontalPosition
    {
        get
        {
            if( !House.instanceExists )
            {
                // Without a house, fixed offsets of _stayDistance are used; each station uses a
                // different fixed offset.
                return new Vector3( -_stayDistance, 0f, _stayDistance );
            }
            var housePos = House.localPosition;
            // Places the station beyond the map edge on the x side opposite the house, one unit
            // above the tallest point, at the house's z. For example, house x 3, width 20 and
            // _stayDistance 10 give x -(10 + 10) = -20. Mathf.Sign(0) is 1, so a house at x 0 also
            // sends it to negative x.
            var result = new Vector3( -Mathf.Sign( housePos.x ) * ( MapGenerator.currentWidth / 2f + _stayDistance ), MapGenerator.currentMaxHeight + 1f, housePos.z );
            return result;
        }
    }

    // diagonal
    private Vector3 _diagonalPosition
    {
        get
        {
            if( !House.instanceExists )
            {
                return new Vector3( _stayDistance, 0f, _stayDistance );
            }
            var housePos = House.position;
            // Places the station at the opposite corner on both axes. For example, house (3, y,
            // -4), width 20, length 30 and _stayDistance 10 give (-20, maxHeight + 1, 25).
            var result = new Vector3( -Mathf.Sign( housePos.x ) * ( MapGenerator.currentWidth / 2f + _stayDistance ), MapGenerator.currentMaxHeight + 1f, -Mathf.Sign( housePos.z ) * ( MapGenerator.currentLength / 2f + _stayDistance ) );
            return result;
        }
    }

    // around z
    private Vector3 _verticalPosition
    {
        get
        {
            if( !House.instanceExists )
            {
                return new Vector3( _stayDistance, 0f, -_stayDistance );
            }
            var housePos = House.position;
            // Places the station beyond the map edge on the z side opposite the house, at the
            // house's x.
            var result = new Vector3( housePos.x, MapGenerator.currentMaxHeight + 1f, -Mathf.Sign( housePos.z ) * ( MapGenerator.currentLength / 2f + _stayDistance ) );
            return result;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if( null != _beamLineRenderer )
        {
            _defaultBeamWidth = _beamLineRenderer.startWidth;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if( null != _beamLineRenderer )
        {
            var scaledwidth = MapContainer.Scale( _defaultBeamWidth );
            _beamLineRenderer.startWidth = scaledwidth;
            _beamLineRenderer.endWidth = scaledwidth;

            // While a beam renderer is assigned, MoveNext runs every FLASH_INTERVAL seconds, so
            // the rotation keeps easing between stations. CancelInvoke in OnDisable stops it.
            InvokeRepeating( "MoveNext", FLASH_INTERVAL, FLASH_INTERVAL );
        }
    }

    protected override void OnDisable( )
    {
        base.OnDisable();

        // update rotation for air zeppelin
        CancelInvoke();
    }

    protected override void SetStartingWaypoint()
    {
        // position at air enemy spawn point
        var spawnPosition = AirEnemySpawnPoint.position;
        // Pushes the start point 10 units farther out along the line from the house through the
        // spawn point.
        spawnPosition = spawnPosition + ( spawnPosition - House.position ).normalized * 10f;

        _myTF.localPosition = spawnPosition;
        // face house
        _myTF.LookAt( House.position );
    }

    protected override void StartMoving()
    {
        this.MoveDiagonalFromVertical();
    }

    protected override void MoveNext( )
    {
        // update rotation
        Vector3 lookAtPosition = House.position - _myTF.position;

        Quaternion r = Quaternion.LookRotation( lookAtPosition );
        // Each call covers _rotateSpeed (5%) of the remaining turn, so repeated calls ease toward
        // the house instead of snapping.
        _myTF.rotation = Quaternion.Lerp( _myTF.rotation, r, _rotateSpeed );
    }

    #region Horizontal
    private void MoveHorizontal()
    {
        // Self-damage comes first; if it kills the zeppelin, the method returns before scheduling
        // anything, which ends the cycle.
        this.SelfDamage();

        if( hp <= 0 )
        {
            return;
        }

        // Cancelling first keeps the new station tween from stacking on a tween still running.
        LeanTween.cancel( _myGO );

        LeanTween.moveLocal( _myGO, this._horizontalPosition, 1f ).setSpeed( _worldSpeed ).setEase( LeanTweenType.easeInOutCubic );
        this.MoveNext();
        FireAndMoveDiagonalFromHorizontal( );
    }

    private void FireAndMoveDiagonalFromHorizontal()
    {
        if( hp > 0 )
        {
            StartCoroutine( FireAndMoveDiagonalFromHorizontalCoroutine() );
        }
    }

    private IEnumerator FireAndMoveDiagonalFromHorizontalCoroutine()
    {
        // The 12 seconds count from the start of the move, not from arrival.
        yield return new WaitForSeconds( 12f );

        // AttackHouse starts the attack coroutine, which cancels tweens before its first yield.
        // That cancel runs before the next move creates its tween, so it does not stop that move.
        this.AttackHouse();
        this.MoveDiagonalFromHorizontal();
    }

    private void MoveDiagonalFromHorizontal()
    {
        this.SelfDamage();

        if( hp <= 0 )
        {
            return;
        }

        LeanTween.cancel( _myGO );

        LeanTween.moveLocal( _myGO, this._diagonalPosition, 1f ).setSpeed( _worldSpeed ).setEase( LeanTweenType.easeInOutCubic );
        this.MoveNext();
        FireAndMoveVertical();
    }

    private void FireAndMoveVertical()
    {
        if( hp > 0 )
        {
            StartCoroutine( FireAndMoveVerticalCoroutine() );
        }
    }

    private IEnumerator FireAndMoveVerticalCoroutine()
    {
        yield return new WaitForSeconds( 12f );

        this.AttackHouse();
        this.MoveVertical();
    }

    private void MoveVertical()
    {
        this.SelfDamage();

        if( hp <= 0 )
        {
            return;
        }

        LeanTween.cancel( _myGO );

        LeanTween.moveLocal( _myGO, this._verticalPosition, 1f ).setSpeed( _worldSpeed ).setEase( LeanTweenType.easeInOutCubic );
        this.MoveNext();
        FireAndMoveDiagonalFromVertical();
    }

    private void FireAndMoveDiagonalFromVertical()
    {
        if( hp > 0 )
        {
            StartCoroutine( FireAndMoveDiagonalFromVerticalCoroutine() );
        }
    }

    private IEnumerator FireAndMoveDiagonalFromVerticalCoroutine()
    {
        yield return new WaitForSeconds( 12f );

        this.AttackHouse();
        this.MoveDiagonalFromVertical();
    }

    private void MoveDiagonalFromVertical()
    {
        this.SelfDamage();

        if( hp <= 0 )
        {
            return;
        }

        LeanTween.cancel( _myGO );

        LeanTween.moveLocal( _myGO, this._diagonalPosition, 1f ).setSpeed( _worldSpeed ).setEase( LeanTweenType.easeInOutCubic );
        this.MoveNext();
        FireAndMoveHorizontal();
        }

    private void SelfDamage()
    {
        // Each move costs FLASH_INTERVAL times the buffed max HP, rounded; for example, a value of
        // 0.1 allows about ten station changes before death.
        this.DealtDamage( Mathf.RoundToInt( enemyData.maxHP * CalriRio.BuffManager.hpBuff * FLASH_INTERVAL), AttackType.Normal );
    }

    private void FireAndMoveHorizontal()
    {
        if( hp > 0 )
        {
            StartCoroutine( FireAndMoveHorizontalCoroutine() );
        }
    }

    private IEnumerator FireAndMoveHorizontalCoroutine()
    {
        yield return new WaitForSeconds( 12f );

        this.AttackHouse();
        this.MoveHorizontal();
    }
    #endregion

    /// <summary>
    /// Unlike the base routine, this ignores the target's HP, plays the beam animation, and does
    /// not repeat. It fires each rocket maker once.
    /// </summary>
    protected override IEnumerator AttackTowerRoutine( )
    {
        // start anim;
        this._zepplinBeamAnim.Play( );

        // Play attack clip
        if( null != _anim && null != _attackClip )
        {
            _anim.Play( _attackClip.name );
        }

        // stop current movement
        LeanTween.cancel( this.gameObject );

        yield return new WaitForSeconds( _attackAnticipateTime );
        // Shots are 0.5 seconds apart after the anticipation wait; with three makers, the last
        // fires 1.5 s after _attackAnticipateTime.
        foreach( var rm in _rocketMakers )
        {
            yield return new WaitForSeconds( 0.5f );
            rm.ShootBullet();
        }
    }
}
