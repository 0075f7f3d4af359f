/*
 * A placed prop that, one frame after enabling, raycasts in four directions for an adjacent
 * waypoint. If it finds one, it turns to face it and later spawns ground enemies; otherwise it
 * spawns air enemies. It listens to wave changes, shows how many waves remain on its text, and
 * every _waveGap waves releases _amount enemies, one every _rate seconds, while the house still
 * has HP. It subscribes in OnEnable and unsubscribes in OnDisable, so re-enabling does not double
 * the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using CalriRio;

public class EnemySpawnerProp : Prop
{
    // Four direction to find a proper gate
    private List< Vector3 > _allDirections;

    // Used for raycasting
    private int _layerMask;

    // Gate direction
    private Vector3 _exit;

    // If true, ground monster, maybe air monster
    private bool _groundMon = false;

    [FormerlySerializedAs( "_groundMonsterID" )]
    [SerializeField]
    private int _groundMonsterId = 1;

    [FormerlySerializedAs( "_airMonsterID" )]
    [SerializeField]
    private int _airMonsterId = 20;

    [SerializeField]
    private int _amount = 5;

    [SerializeField]
    private float _rate = 1.5f;

    [SerializeField]
    private int _waveGap = 3;

    [SerializeField]
    private GameObject _sideSpawnGo;

    [SerializeField]
    private GameObject _topSpawnGo;

    [SerializeField]
    private TextMesh _textGo;
    private float _rayLength = 1.4f;

    protected override void Awake()
    {
        base.Awake( );
        _allDirections = new List< Vector3 >();
        _allDirections.Add( Vector3.forward );
        _allDirections.Add( Vector3.back );
        _allDirections.Add( Vector3.left );
        _allDirections.Add( Vector3.right );
        _layerMask = LayerMask.NameToLayer( "Ground" );
    }

    protected override void OnDisable( )
    {
        base.OnDisable( );

        WaveManager.waveChangedEvent -= CheckWave;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        WaveManager.waveChangedEvent += CheckWave;
        StartCoroutine( CheckPlacementCoroutine( ) );
    }

    IEnumerator CheckPlacementCoroutine( )
    {
        // The probe waits one frame, so it runs after everything enabled this frame.
        yield return null;

        if( AvailablePlace( ) )
        {
            _groundMon = true;
            // A near-zero-length tween snaps the Y rotation to face the exit; RotLook turns the
            // found direction into an angle.
            LeanTween.rotateY( this.gameObject, RotLook( _exit ), 0.01f );
        }
        else
        {
            _groundMon = false;
        }

        Appear( );
    }

    // On Ready
    private void Appear( )
    {
        if( _groundMon )
        {
            if( _sideSpawnGo != null )
            {
                _sideSpawnGo.SetActive( true );
            }
            if( _topSpawnGo != null )
            {
                _topSpawnGo.SetActive( false );
            }
        }
        else
        {
            if( _topSpawnGo != null )
            {
                _topSpawnGo.SetActive( true );
            }
            if( _sideSpawnGo != null )
            {
                _sideSpawnGo.SetActive( false );
            }
        }
    }

    private bool AvailablePlace()
    {
        for( var i = 0; i < _allDirections.Count; ++i )
        {
            // Directions are tried in list order (forward, back, left, right), so the first match
            // wins; waypoints both ahead and to the right give forward.
            var current = GetNeighbour( this.gameObject, _allDirections[ i ] );
            // Only the nearest hit in each direction counts, so any other object in between hides
            // a waypoint behind it.
            if( current != null && current.layer == LayerMask.NameToLayer( "Waypoint" ) )
            {
                _exit = _allDirections[i];
                return true;
            }
        }
        return false;
    }

    private GameObject GetNeighbour( GameObject currentObject, Vector3 direction )
    {
        if( null == currentObject )
        {
            return null;
        }

        GameObject result = null;

        RaycastHit hit;
        // The ray starts half a unit above the pivot and reaches only _rayLength (1.4) units, so
        // only objects close beside the prop are found.
        Ray ray = new Ray( currentObject.transform.position + (new Vector3( 0f, 0.5f, 0f )), direction );

        if( Physics.Raycast( ray, out hit, _rayLength ) )
        {
            result = hit.transform.gameObject;
        }

        return result;
    }

    /// <summary>
    /// Maps an axis direction to a Y angle: right gives 90, left gives -90, forward gives 0, and
    /// anything else, including back, gives 180. Exact float comparison works because the inputs
    /// are the exact Vector3 constants.
    /// </summary>
    private float RotLook( Vector3 move )
    {
        if( move.x == 1f )
        {
            return 90f;
        }

        if( move.x == -1f )
        {
            return -90f;            // 원상태 x == -1f
        }

        if( move.z == 1f )
        {
            return 0f;
        }

        return 180f;
    }

    private void CheckWave(int waveNum, int dummy)
    {
        // With _waveGap 3: wave 2 shows 2 and wave 3 shows 1; wave 4 clears the text and spawns;
        // wave 5 shows 2 again. Wave 1 and below do nothing, and the second argument is ignored.
        if( waveNum > 1 && ( waveNum - 1 ) % _waveGap != 0 )
        {
            _textGo.text = ( _waveGap - ( waveNum - 1 ) % _waveGap ).ToString( );
        }

        if( waveNum > 1 && ( waveNum - 1 ) % _waveGap == 0 )
        {
            _textGo.text = string.Empty;
            if( _groundMon )
            {
                StartCoroutine( GroundSpawnOut() );
            }
            else
            {
                StartCoroutine( AirSpawnOut() );
            }
        }
    }

    private IEnumerator GroundSpawnOut()
    {
        var tmp = _amount;
        // Each pass spawns one enemy and then waits _rate seconds, so 5 enemies at 1.5 s arrive
        // over 6 s. The loop stops early once the house HP reaches zero.
        while( tmp > 0 && House.instanceHp > 0 )
        {
            // Ground enemies appear half a unit above the prop, at the same height as the
            // placement raycast.
            var enemy = EnemyGenerator.Spawn( EnemyDatabase.GetData( _groundMonsterId ), this.transform.position + new Vector3( 0f, 0.5f, 0f ), 0, 0 );

            // Decrease amount
            --tmp;

            // Each ground enemy is tweened to a point 10 units ahead along the exit direction over
            // 10 / moveSeconds seconds; for example, moveSeconds 5 gives 2 seconds.
            Vector3 des = this.transform.position + this.transform.forward * 10;
            enemy.transform.LookAt( des );
            LeanTween.move( enemy.gameObject, des, 10f / enemy.enemyData.moveSeconds );

            yield return new WaitForSeconds( _rate );
        }
    }

    private IEnumerator AirSpawnOut()
    {
        var tmp = _amount;
        while( tmp > 0 && House.instanceHp > 0 )
        {
            // Air enemies spawn at the prop's own position, and unlike ground spawns no tween is
            // started for them here.
            EnemyGenerator.Spawn( EnemyDatabase.GetData( _airMonsterId ), this.transform.position, 0, 0 );

            // Decrease amount
            --tmp;

            yield return new WaitForSeconds( _rate );
        }
    }
}
