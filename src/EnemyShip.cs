/*
 * A ship enemy that starts exactly at its current waypoint and tweens between waypoints, with
 * OnWaypointReached as the completion callback. It aims its LookAtTarget at the world centre and
 * shows a splash shortly after enabling.
 */
using UnityEngine;
using System.Collections;

public class EnemyShip : Enemy
{
    [SerializeField]
    private GameObject splash;

    void Start( )
    {
        var look = GetComponent< LookAtTarget >( );
        if( null != look )
        {
            look.target = WorldCenter.tf;
        }
    }

    protected override void SetStartingWaypoint( )
    {
        _myTF.position = _currentWaypointPosition;
    }

    protected override void DoMove( Vector3 waypoint, float duration )
    {
        LeanTween.move( this.gameObject, waypoint, duration ).setOnComplete( OnWaypointReached );
    }

    protected override void OnEnable( )
    {
        // The splash turns on 0.2 seconds after enabling; Unity stops the coroutine if the object
        // is disabled first.
        StartCoroutine( SplashRoutine( ) );
        base.OnEnable( );
    }

    IEnumerator SplashRoutine( )
    {
        yield return new WaitForSeconds( 0.2f );
        splash.SetActive( true );
    }
}
