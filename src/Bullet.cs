/*
 * Projectile component that takes hits through DealtDamage. It either spawns an explosion effect
 * on every hit, or counts hit points down until it explodes and despawns. Hit points reset from
 * maxHp on each enable, so a re-enabled instance starts at full health. Subscribers to
 * damageDealtEvent hear only about hits that lower hit points.
 */
using UnityEngine;
using UnityEngine.Serialization;
using CalriRio;

public class Bullet : MonoBehaviour, IWeaponDamage<int> 
{
    public AttackType attackType;
    [FormerlySerializedAs("invulunerable")]
    [SerializeField]
    protected bool _invulunerable = false;
    public int maxHp = 1;
    public bool slow = false;
    public int damage = 5;

    [SerializeField]
    protected Transform explosion;

    public bool explosionOnDamage = true;

    protected int _hp;
    

    protected virtual void OnEnable()
    {
        _hp = maxHp;

    }
    public void DealtDamage(int i)
    {
        if (_invulunerable)
            return;

        // With explosionOnDamage set, a hit only spawns the effect and returns, so hit points
        // never drop and damageDealtEvent never fires.
        if (explosionOnDamage)
        {
            if (explosion != null)
                ExplosionManager.GenerateExplosion(explosion, transform.position, false);

            return;
        }

        _hp -= i;
        // Hit points are clamped at zero. For example, with maxHp 1, a hit of 5 takes _hp from 1
        // to -4, it is stored as 0, and Explode runs.
        if(_hp <= 0)
        {
            _hp = 0;
            if (!explosionOnDamage)
                Explode();
        }

        OnDamageDealt();
    }

    protected virtual void Explode()
    {
        ObjectsGenerator.DespawnLots(transform);
        if (explosion != null)
            ExplosionManager.GenerateExplosion(explosion, transform.position, true);
    }

    public event UnityEngine.Events.UnityAction damageDealtEvent;

    protected void OnDamageDealt()
    {
        if (damageDealtEvent != null)
        {
            damageDealtEvent();
        }
    }
   
    public void SetDamage(int dmg)
    {
        damage = dmg;
    }
}
