/*
 * A trigger that repeatedly damages every Enemy in its list. Layer-9 colliders are added on entry
 * and removed on exit or death. Each Fire adds _damageIntervalIncrement to a fire-time counter.
 * Once the counter reaches _maxFireTime, firing stops until _cooldownTime seconds pass, and then
 * the counter resets.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlameBeam : MonoBehaviour
{
    [SerializeField]
    private AttackType _attackType;
    [SerializeField]
    private int _dmg = 800;
    private List<Enemy> _enemy;
    [SerializeField]
    private float _damageIntervalIncrement = 0.5f;
    private float _fireTime = 0;
    [SerializeField]
    private float _maxFireTime = 20f;
    [SerializeField]
    private float _cooldownTime = 8f;
    private float _abaddonTime = -1f;

    void Awake()
    {
        _enemy = new List<Enemy>();
    }

    public void SetDamage( int damage )
    {
        _dmg = damage;
    }

    void OnTriggerEnter(Collider other)
    {
        if( other.gameObject.layer == 9 )
        {
            _enemy.Add( other.GetComponent<Enemy>() );
        }

    }

    void OnTriggerStay(Collider other)
    {
        // OnTriggerStay runs for each staying collider on each physics step, so several colliders
        // inside mean several hits per step. With the defaults (20 / 0.5), that is 40 Fire calls
        // before a cooldown.
        Fire();

        if (_fireTime >= _maxFireTime)
        {
            Cooldown();
            // This Fire does nothing unless Cooldown has just reset the counter.
            Fire();
        }
    }

    void Fire()
    {
        if (_enemy != null && _fireTime < _maxFireTime)
        {
            for (int i = 0; i < _enemy.Count; i++)
            {
                _enemy[i].DealtDamage(_dmg, _attackType);
                if (_enemy[i].hp <= 0)
                {
                    _enemy.Remove(_enemy[i]);
                }
            }
            _fireTime += _damageIntervalIncrement;
        }


    }

    void Cooldown()
    {
        // An _abaddonTime of -1 means no cooldown is running. The first call after the limit
        // starts one, and the first call after it ends resets both values. Cooldown advances only
        // while some collider stays inside.
        if( _abaddonTime < 0f )
        {
            _abaddonTime = Time.time + _cooldownTime;
        }

        if( Time.time > _abaddonTime )
        {
            _fireTime = 0f;
            _abaddonTime = -1f;
        }

    }
    void OnTriggerExit(Collider other)
    {
        var enemy = other.GetComponent<Enemy>();
        if( null != enemy && _enemy.Contains( enemy ) )
        {
            _enemy.Remove( enemy );
        }
    }
}
