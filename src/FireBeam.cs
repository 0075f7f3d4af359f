/*
 * A bullet that fires in bursts by switching its collider on and off. After enabling, a looping
 * coroutine alternates between two phases. A burst shows the fire particle, shortens the recoil
 * tween and toggles the collider every _interval for _FireRate seconds. A rest hides the particle,
 * disables the collider and waits _FireRate. The loop is stopped on disable and restarted on
 * enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireBeam : Bullet
{
    private Collider _myCollider;

    // stop toggling
    private IEnumerator _toggleEnumerator;

    [SerializeField]
    private float _interval = 0.5f;

    [SerializeField]
    private float _FireRate = 2f;
    [SerializeField]
    private float _NextFire;
    [SerializeField]
    private GameObject _fireParticle;
    [SerializeField]
    private TweenPosition _recoilAnim;

    private void Awake( )
    {
        _myCollider = GetComponent< Collider >( );
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if( null == _myCollider )
        {
            return;
        }

        // Stopping the previous loop first keeps two coroutines from toggling the collider at
        // once.
        if( ( object )_toggleEnumerator != null )
        {
            StopCoroutine( _toggleEnumerator );
        }

        _toggleEnumerator = ToggleColliderCoroutine( _interval );
        StartCoroutine( _toggleEnumerator );
    }

    private IEnumerator ToggleColliderCoroutine( float interval )
    {      
        while( true )
        {
            // A burst ends by setting _NextFire _FireRate ahead, and the rest waits the same time,
            // so bursts and rests usually alternate.
            if (Time.time > _NextFire)
            {
                _fireParticle.SetActive(true);
                _recoilAnim.duration = 0.03f;
                // With _FireRate 2 and interval 0.5, the cast gives 4 on/off cycles of 1 s each,
                // so a burst lasts 4 s; the integer cast drops any fraction.
                for( int i = 0; i < ( int )( _FireRate / interval ); i++)
                {
                    _myCollider.enabled = true;
                    yield return new WaitForSeconds( interval );
                    _myCollider.enabled = false;
                    yield return new WaitForSeconds( interval );
                }
             _NextFire = Time.time + _FireRate;
            }
            else
            {
                _recoilAnim.duration = 0.3f;
                _myCollider.enabled = false;
                _fireParticle.SetActive(false);
                yield return new WaitForSeconds(_FireRate);
            }
        }
    }

    protected void OnDisable()
    {
        if( ( object )_toggleEnumerator != null )
        {
            StopCoroutine( _toggleEnumerator );
        }
    }
}
