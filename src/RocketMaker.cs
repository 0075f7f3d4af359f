/*
 * A turret component that fires on a timer from FixedUpdate, once every 1 / firing rate seconds.
 * It skips a shot when an enemy aimer exists but has no target. Each shot spawns the bullet prefab
 * at the turret, renames it, gives its Bullet the turret's damage, and launches it toward the aim
 * transform. Subclasses replace either the whole shot or just the launch step.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class RocketMaker : MonoBehaviour, IWeaponDamage<int> {
    [SerializeField]
    protected int _damage = 0;
    [SerializeField]
    protected Transform _bulletPrefab;
    [SerializeField]
    protected Transform _turretTF;

    [FormerlySerializedAs("_bulletAim")]
    [SerializeField]
    protected Transform _bulletAimTF;
    [FormerlySerializedAs("_autoAim")]
    [SerializeField]
    protected EnemyAimer _enemyAimer;
    [SerializeField]
    protected Animation _anim;
    [SerializeField]
    protected ParticleSystem _firingParticleSystem;

    protected float _nextShootTime;
    [SerializeField]
    protected float _firingRate = 1;
    [SerializeField]
    protected float _bulletSpeed = 1;

    public float bulletSpeed {
        get { return _bulletSpeed; }
    }

    public float bulletFiringRate {
        get { return _firingRate; }
    }

    void OnEnable() {
        // The first shot comes one interval after enabling. For example, a rate of 2 gives 0.5 s.
        // A rate of 0 gives an infinite delay.
        _nextShootTime = Time.time + 1 / _firingRate;
    }

    void FixedUpdate() {
        // The timer advances even when ShootBullet returns null for lack of a target.
        if (_firingRate > 0 && Time.time > _nextShootTime) {
            ShootBullet(_bulletSpeed);
            _nextShootTime = Time.time + 1 / _firingRate;
        }
    }

    public void SetDamage(int damage) {
        _damage = damage;
    }

    [ContextMenu("Shoot Bullet")]
    public virtual Transform ShootBullet() {
        return ShootBullet(this.bulletSpeed);
    }

    /**
     * 射击子弹
     */
    public virtual Transform ShootBullet(float speed) {
        if (_enemyAimer != null && !_enemyAimer.hasTarget)
            return null;

        var bulletTF = ObjectsGenerator.SpawnLots(_bulletPrefab, _turretTF.position);
        if (bulletTF != null) {
            ShootBullet(bulletTF, _turretTF, _bulletAimTF, speed);

            if(_firingParticleSystem != null ) {
                _firingParticleSystem.Emit(100);
            }
        }
        else {
            Debug.LogWarningFormat("RocketMaker:ShootBullet - bulletTF=null, _bulletPrefab={0}, path={1}", _bulletPrefab==null?"null":_bulletPrefab.name, TransformUtils.GetPath(transform, '/'));
        }
        return bulletTF;
    }

    protected virtual void ShootBullet(Transform bulletTF, Transform turretTF, Transform bulletAimTF, float speed) {
        if (_anim != null) {
            _anim.Play();
        }
        // Random.Range with ints excludes the maximum, so the suffix is 1 to 999 and names can
        // repeat.
        bulletTF.name = _bulletPrefab.name + Random.Range(1, 1000);
        Bullet part = bulletTF.GetComponentInChildren<Bullet>();
        if (part != null) {
            part.damage = _damage;
        }
        if (bulletAimTF != null) {
            var rigidbody = bulletTF.GetComponent<Rigidbody>();
            if (rigidbody != null) {
                rigidbody.isKinematic = true;
                // The velocity is the unit direction from turret to aim, times speed, passed
                // through MapContainer.Scale. With no aim transform, the bullet keeps its prefab
                // motion and facing.
                rigidbody.velocity = MapContainer.Scale((bulletAimTF.position - turretTF.position).normalized * speed);
                rigidbody.isKinematic = false;
            }
            bulletTF.LookAt(bulletAimTF);
        }
    }

    public void SetBulletSpeed(float speed) {
        this._bulletSpeed = speed;
    }
}
