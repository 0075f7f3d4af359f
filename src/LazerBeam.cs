/*
 * A beam that locks onto one Enemy on layer 9, moves its end point onto it, and damages it every
 * _damageIntervalIncrement seconds. The damage grows by _incrementingDmg per hit. Losing the
 * target through exit, death or null sends the end point back to the origin. Exit and death in the
 * trigger also restore the damage given to SetDamage. Width is rescaled with the map on each
 * enable.
 */
using UnityEngine;
using CalriRio;

public class LazerBeam : MonoBehaviour, IWeaponDamage<int>
{
    [SerializeField]
    private AttackType _attackType;

    [SerializeField]
    private LineRenderer lr;

    [SerializeField]
    private Transform _beamEnd;

    [SerializeField]
    private int _dmg;

    private int _initialdmg;

    [SerializeField]
    private int _incrementingDmg = 10;

    [SerializeField]
    private int _maximumDmg = 1000;

    [SerializeField]
    private float _damageIntervalIncrement = 0.5f;

    private Transform _myTF;

    private Enemy _enemy;

    private float _nextDamageTime;

    void Awake()
    {
        _myTF = transform;
    }

    void OnEnable()
    {
        _beamEnd.localPosition = Vector3.zero;
        lr.widthMultiplier = MapContainer.Scale( 1f );
    }

    public void SetDamage( int damage )
    {
        _initialdmg = damage;
        _dmg = _initialdmg;
    }
    
    void OnTriggerEnter( Collider other )
    {
        if( null == _enemy && other.gameObject.layer == 9 )
        {
            _enemy = other.GetComponent< Enemy >();
        }
    }

    void OnTriggerStay( Collider other )
    {
        if( other.gameObject.layer == 9 )
        {
            //if has hp, keep dealing damage till disappear
            if( null == _enemy )
            {
                _enemy = other.GetComponentInParent<Enemy>();
            }

            if( null != _enemy && _enemy.hp > 0 )
            {
                _beamEnd.position = _enemy.transform.position;

                if( Time.time > _nextDamageTime )
                {
                    // The next hit time is set before dealing damage, so hits stay one interval
                    // apart.
                    _nextDamageTime = Time.time + _damageIntervalIncrement;

                    _enemy.DealtDamage( _dmg, _attackType );

                    // Starting at 100 with increment 10 and max 1000, hits deal 100, 110, 120 and
                    // so on up to 1000, then 1000 on every hit. Because the check comes before
                    // adding, a start of 995 would climb to 1005 and stay there.
                    if( _dmg < _maximumDmg )
                    {
                        _dmg = _dmg + _incrementingDmg;
                    }
                }
            }
            // Clear _enemy when it has no health or enemy is null
            else if( null == _enemy || _enemy.hp <= 0 )
            {
                _beamEnd.position = _myTF.position;
                _enemy = null;
                ResetDamage();
            }
        }
    }

    void OnTriggerExit( Collider other )
    {
        // Any other enemy leaving is ignored. When no target is held and a collider without an
        // Enemy leaves, null equals null, so damage is reset as well.
        if( _enemy == other.GetComponentInParent< Enemy >() ) // specific enemy exit laser
        {
            _enemy = null;
            ResetDamage();
        }
    }

    void LateUpdate()
    {
        // This catches targets that died or vanished without a trigger event. Only the end point
        // resets here; _dmg keeps its grown value until ResetDamage runs.
        if( _enemy == null || _enemy.isDead )
        {
            _enemy = null;
            ResetAutoBeamEndPosition();
        }
    }

    void ResetDamage()
    {
        _dmg = _initialdmg;
        // The interval restarts, so the first hit on a new target comes one interval later.
        _nextDamageTime = Time.time + _damageIntervalIncrement;
        _beamEnd.localPosition = Vector3.zero;
    }

    void ResetAutoBeamEndPosition()
    {
        _beamEnd.localPosition = Vector3.zero;
    }
}
