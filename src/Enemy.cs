/*
 * Enemy base behaviour: walks a waypoint path with LeanTween tweens, takes bullet damage through
 * triggers, attacks walls and the house, flashes on hits, and dies with a physics knockback before
 * going back to the pool. Init, called by EnemyGenerator.Spawn, sets hp from EnemyData and buffs,
 * places the enemy at its path start and calls MoveNext. Each finished tween calls
 * OnWaypointReached, which advances the index and calls MoveNext again, until the last waypoint
 * starts AttackHomeCoroutine. _state gates transitions: a wall only interrupts walking, and a slow
 * restarts movement only when not attacking. Other components plug in through the delegate fields
 * and the static enemyDiedEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using CalriRio; 

public class Enemy : MonoBehaviour
{  
    public enum EnemyState { Walking, Attacking, Flying }

    /// <summary>
    /// Used as a divisor on move duration: a slowed leg takes 1 / 0.35, about 2.86 times as long.
    /// </summary>
    public const float SLOW_AMOUNT = 0.35f;
    /// <summary>
    /// Number of on-then-off cycles per flash.
    /// </summary>
    public const int FLASH_TIMES = 1;
    public const float FLASH_INTERVAL = 0.1f;

    /// <summary>
    /// Plain delegate fields, not events: a subscriber that assigns with = replaces the previous
    /// one.
    /// </summary>
    public UnityAction<int> damagedAction;
    public UnityAction diedAction;
    public UnityAction<bool> toggledAction;

    public static event UnityAction<Enemy> enemyDiedEvent;

    /// <summary>
    /// Full length of the current leg, used to shorten the tween when movement restarts mid-leg; 0
    /// means not yet measured.
    /// </summary>
    protected float _distanceToNextWP;

    [SerializeField] protected Transform _explosion;
    [SerializeField] protected RocketMaker _rocketMaker;
    [SerializeField] protected EnemyState _state;
    [SerializeField] protected int _currentWaypointIndex;
    [SerializeField] protected int _pathIndex;

    protected GameObject _myGO;
    protected Transform _myTF;
    protected Rigidbody _myRB;
    protected MeshRenderer[] _meshRendererArray;
    protected SkinnedMeshRenderer[] _skinnedMeshRendererArray;
    protected MaterialPropertyBlock _materialPropertyBlock;
    protected System.Collections.IEnumerator _flashEnumerator;

    protected bool isSlowed;

    private System.Collections.IEnumerator _beSlowedEnumerator;

    [Tooltip("Keep distanct to another enemy on spawn")]
    [SerializeField] protected bool _keepDistance = true;
    [SerializeField] protected float _deathTime = 2.3f;
    [Tooltip("Damage capped for enemy to avoid getting one shot by consumables")]
    [SerializeField] protected float _maxDamagePercentage = 1f;

    [SerializeField] protected bool _canBeSlowed = true;
    [SerializeField] protected bool _canBeBurned = true;

    public EnemyData enemyData { get; protected set; }
    public int hp { get; protected set; }

    /// <summary>
    /// An inactive, pooled enemy also counts as dead.
    /// </summary>
    public bool isDead { get { return hp <= 0 || !_myGO.activeInHierarchy; } }

    protected Vector3 _currentWaypointPosition
    {
        get { return WaypointManager.GetPathWaypointPosition(_pathIndex, _currentWaypointIndex); }
    }

    protected virtual void Awake()
    {
        _myGO = gameObject;
        _myTF = transform;
        _myRB = GetComponent<Rigidbody>();
        _meshRendererArray = GetComponentsInChildren<MeshRenderer>();
        _skinnedMeshRendererArray = GetComponentsInChildren<SkinnedMeshRenderer>();
        _materialPropertyBlock = new MaterialPropertyBlock();
    }

    protected virtual void OnEnable()
    {
        StopFlash();
    }

    protected virtual void OnDisable()
    {
        if (_myRB != null)
        {
            _myRB.velocity = Vector3.zero;
        }
        LeanTween.cancel(_myGO);
        // The index is reset while pooled; Init sets it again on the next spawn.
        _currentWaypointIndex = 1;

        // Lets attached equipment hide and reset when the enemy is disabled.
        if (toggledAction != null)
        {
            toggledAction(false);
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        ProcessTriggerEnter(other);
    }

    /// <summary>
    /// Bullet collider and Tower collider trigger Enemy with this method.
    /// </summary>
    /// <param name="other"></param>
    public virtual void ProcessTriggerEnter(Collider other)
    {
        // Hits after death are ignored so a dying enemy takes no more damage and adds no more
        // kills.
        if (hp <= 0)
        {
            return;
        }
        var goLayer = other.gameObject.layer;

        // Only colliders on layer 10 are checked for a Bullet component.
        if (goLayer == 10)
        {
            var bullet = other.GetComponent<Bullet>();
            if (bullet != null)
            {
                var damagedAmount = DealtDamage(bullet.damage, bullet.attackType);

                // damagedAmount is the damage after the cap and overkill trimming; the bullet is
                // told about the hit, and the slow is applied, only when it is positive.
                if (damagedAmount > 0)
                {
                    bullet.DealtDamage(damagedAmount);
                    if (bullet.slow && _canBeSlowed)
                    {
                        BeSlowed();
                    }
                }
            }
        }
        else if (_state == EnemyState.Walking && goLayer == 14)
        {
            var t = other.GetComponent<Tower>();
            // Only wall towers stop the walk; the tween is cancelled so the enemy stands still
            // while AttackWallCoroutine runs and later resumes walking.
            if (t != null && t.isWall)
            {
                LeanTween.cancel(_myGO);
                _state = EnemyState.Attacking;
                StartCoroutine(AttackWallCoroutine(t));
            }
        }
    }

    // Init Enemy with EnemyData
    public void Init(EnemyData ed, int pathIndex = 0, int waypointIndex = 0)
    {
        // The toggle callback runs even when ed is null and nothing else is set up.
        if (toggledAction != null)
        {
            toggledAction(true);
        }

        if (ed == null)
        {
            return;
        }

        isSlowed = false;
        enemyData = ed;
        EnemyAlmanacManager.AddSeenEnemy(enemyData.id);

        // enemyData must be ready before this
        var wds = GetComponentsInChildren<IWeaponDamage<int>>();
        // Every child weapon gets attackPower times damageBuff, rounded.
        for (int i = 0, max = wds.Length; i < max; i++)
        {
            var wd = wds[i];
            wd.SetDamage(Mathf.RoundToInt(enemyData.attackPower * BuffManager.damageBuff));
        }

        // For example, maxHP 100 with hpBuff 1.5 gives hp 150.
        hp = Mathf.RoundToInt(enemyData.maxHP * BuffManager.hpBuff);

        if (_rocketMaker != null && _rocketMaker.bulletFiringRate > 0)
        {
            StartCoroutine(WaitAndShootCoroutine());
        }

        // Flying enemies keep their state; all others start walking.
        if (_state != EnemyState.Flying)
        {
            _state = EnemyState.Walking;
        }
        // The base SetStartingWaypoint replaces this index with 0 and places the enemy at waypoint
        // 0; the increment below makes the following waypoint the first move target.
        _pathIndex = pathIndex;
        _distanceToNextWP = 0f;
        _currentWaypointIndex = waypointIndex;
        SetStartingWaypoint();
        _currentWaypointIndex++;
        _myTF.LookAt(_myTF.TransformPoint(_currentWaypointPosition));

        _myRB.velocity = Vector3.zero;
        // Kinematic so the tweens drive the body and gravity does not.
        _myRB.isKinematic = true;
        InGameNoActionChecker.OnDamageEnemy();
        // Layer 9 is the default detect layer of EnemyAimer and ToggleOnEnemyEnter and the layer
        // Stunner checks; DyingCoroutine moves the enemy to layer 1, so this restores detection
        // after pooling.
        _myGO.layer = 9;
        StartMoving();
    }

    protected virtual void SetStartingWaypoint()
    {
        // Init can run before Awake has cached components; calling Awake here fills _myTF first.
        if (_myTF == null)
        {
            Awake();
        }
        _currentWaypointIndex = 0;
        _myTF.localPosition = _currentWaypointPosition;
    }

    protected virtual void StartMoving()
    {
        MoveNext();
    }

    /// <summary>
    /// Keeps the rocket maker silent for the first three seconds after spawn.
    /// </summary>
    private System.Collections.IEnumerator WaitAndShootCoroutine()
    {
        _rocketMaker.enabled = false;
        yield return new WaitForSeconds(3f);
        _rocketMaker.enabled = true;
    }

    protected System.Collections.IEnumerator AttackHomeCoroutine()
    {
        if (enemyData != null)
        {
            // With attackRate 2, the house is hit every 0.5 seconds.
            WaitForSeconds wait = new WaitForSeconds(1f / enemyData.attackRate);

            // Runs until the enemy or the house reaches zero hp, damaging the house and then
            // facing it each pass.
            while (hp > 0 && House.instanceHp > 0)
            {
                House.DealInstanceDamage((int)(enemyData.attackPower * CalriRio.BuffManager.damageBuff));
                DoAttack();

                // if something goes wrong, destroy itself
                if (_myTF.localPosition.y < -15)
                {
                    Debug.LogFormat("{0}:Enemy:AttackHomeCoroutine - _myTF.localPosition.y={1}",
                        name, _myTF.localPosition.y);
                    LeanTween.cancel(_myGO);
                    DealtDamage(hp, AttackType.None);
                    yield break;
                }
                yield return wait;
            }
        }
    }

    /// <summary>
    /// Hits the wall until it reaches zero hp or becomes inactive, then resumes walking unless this
    /// enemy died meanwhile.
    /// </summary>
    private System.Collections.IEnumerator AttackWallCoroutine(Tower wall)
    {
        if (enemyData != null)
        {
            WaitForSeconds wait = new WaitForSeconds(1f / enemyData.attackRate);

            while (hp > 0 && wall.hp > 0 && wall.gameObject.activeInHierarchy)
            {
                // The cast truncates, unlike the rounding in Init: attackPower 10 with damageBuff
                // 1.25 gives 12.
                wall.DealDamage((int)(enemyData.attackPower * BuffManager.damageBuff));
                DoAttack();

                yield return wait;
            }
        }
        if (hp <= 0)
        {
            yield break;
        }
        _state = EnemyState.Walking;
        MoveNext();
    }

    protected virtual void MoveNext()
    {
        // Tweens and coroutines are not started on an inactive enemy.
        if (!_myGO.activeInHierarchy)
        {
            return;
        }

        _state = EnemyState.Walking;
        // Cancels the running tween so a restart, such as after a slow, leaves only one tween.
        LeanTween.cancel(_myGO);

        // if something goes wrong, destroy itself
        if (_myTF.localPosition.y < -15)
        {
            Debug.LogFormat("Enemy:MoveNext - _myTF.localPosition.y={0}", _myTF.localPosition.y);
            DealtDamage(hp, AttackType.None);
            return;
        }

        // On path -1 the last waypoint wraps back to index 0, so that path loops instead of
        // attacking the house.
        if (WaypointManager.IsLastWaypoint(_pathIndex, _currentWaypointIndex))
        {
            // re-route to start in emergency
            if (_pathIndex == -1)
            {
                _currentWaypointIndex = 0;
            }
        }
        
        if (WaypointManager.IsLastWaypoint(_pathIndex, _currentWaypointIndex))
        {
            _state = EnemyState.Attacking;
            StartCoroutine(AttackHomeCoroutine());
        }
        else
        {
            // In the Hometown world with a static path the enemy faces the scene waypoint object;
            // otherwise it rotates toward the local waypoint position.
            if ((WorldManager.currentWorldType == WorldType.Hometown && WaypointManager.isStaticPath))
            {
                var waypoint = WaypointManager.GetStaticWaypoint(_currentWaypointIndex);
                if (waypoint != null)
                {
                    _myTF.LookAt(waypoint.transform.position, waypoint.transform.up);
                }
            }
            else
            {
                Vector3 aim = _currentWaypointPosition - _myTF.localPosition;

                // Already at the waypoint, so no tween is made and the index advances at once.
                if (aim.magnitude < 0.001f)
                {
                    // reach already, next next
                    OnWaypointReached();
                    return;
                }
                _myTF.localRotation = Quaternion.LookRotation(aim);
            }
            
            // For example, moveSeconds 4, speedBuff 1 and slowed gives 4 / 0.35, about 11.43
            // seconds.
            var duration = enemyData.moveSeconds / BuffManager.speedBuff / (isSlowed ? SLOW_AMOUNT : 1f);
            if (_distanceToNextWP == 0f)
            {
                _distanceToNextWP = Vector3.Distance(_myTF.position, _currentWaypointPosition);
            }

            var scale = 1f;
            // Scale is remaining distance over full leg length: restarting halfway along a leg
            // gives 0.5, halving the duration so the speed stays the same.
            if (_distanceToNextWP > 0f)
            {
                scale = Vector3.Distance(_myTF.position, _currentWaypointPosition) / _distanceToNextWP;
            }
            duration *= scale;

            DoMove(_currentWaypointPosition, duration);
        }
    }

    protected virtual void DoMove(Vector3 waypoint, float duration)
    {
        // The finished tween chains into OnWaypointReached, which keeps the walk going.
        LeanTween.moveLocal(_myGO, waypoint, duration).setOnComplete(OnWaypointReached);
    }

    protected virtual void OnWaypointReached()
    {
        _currentWaypointIndex++;
        // Stores the new leg length before MoveNext uses it as the full distance.
        _distanceToNextWP = Vector3.Distance(_myTF.position, _currentWaypointPosition);
        MoveNext();
    }

    protected virtual void DoAttack()
    {
        if (House.instanceExists)
        {
            var houseTF = House.instanceTF;
            _myTF.LookAt(houseTF.position, houseTF.up);
        }
    }

    /// <summary>
    /// Returns the damage actually taken, after the cap and after removing overkill.
    /// </summary>
    public virtual int DealtDamage(int dmg, AttackType attackType)
    {
        if (_maxDamagePercentage < 1 && enemyData != null)
        {
            dmg = Mathf.Clamp(dmg, 0, Mathf.CeilToInt(enemyData.maxHP * _maxDamagePercentage));
        }

        hp -= dmg;
        if (damagedAction != null)
        {
            damagedAction(hp);
        }

        if (hp <= 0)
        {
            // Overkill is removed: hp 30 hit for 50 leaves hp -20, so dmg becomes 30.
            dmg += hp;
            EnemyCounter.killCount++;
            DoDying();
        }
        else
        {
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("Hurt"));
        }
        InGameNoActionChecker.OnDamageEnemy();
        DoFlash();
        return dmg;
    }

    /// <summary>
    /// Arrays and the property block are filled lazily in case Awake has not run.
    /// </summary>
    protected void DoFlash()
    {
        if (_meshRendererArray == null || _meshRendererArray.Length <= 0)
        {
            _meshRendererArray = GetComponentsInChildren<MeshRenderer>();
        }

        if (_materialPropertyBlock == null)
        {
            _materialPropertyBlock = new MaterialPropertyBlock();
        }

        // Stops the previous flash so two coroutines do not fight over the flash value.
        if (_flashEnumerator != null)
        {
            StopCoroutine(_flashEnumerator);
        }

        // Enemy will get disabled by universal kill in time-rush,
        // but other components of Enemy might try to call DoFlash,
        // skip flash if Enemy is about to be destroyed
        if (_myGO.activeInHierarchy)
        {
            _flashEnumerator = FlashCoroutine();
            StartCoroutine(_flashEnumerator);
        }
    }

    private System.Collections.IEnumerator FlashCoroutine()
    {
        bool flash = true;
        // i advances only after an off phase: with FLASH_TIMES 1 the enemy is lit for 0.1 s, then
        // unlit for 0.1 s, and the loop ends unlit.
        for (int i = 0; i < FLASH_TIMES; )
        {
            SetFlash(flash ? 1 : 0);
            yield return new WaitForSeconds(FLASH_INTERVAL);

            flash = !flash;
            if (flash)
            {
                i++;
            }
        }
    }

    /// <summary>
    /// One shared property block sets _FlashAmount on every mesh and skinned renderer; 1 lights
    /// them and 0 clears them.
    /// </summary>
    protected void SetFlash(float flashAmount)
    {
        for (int i = 0; i < _meshRendererArray.Length; i++)
        {
            _materialPropertyBlock.SetFloat("_FlashAmount", flashAmount);
            _meshRendererArray[i].SetPropertyBlock(_materialPropertyBlock);
        }

        for (int i = 0; i < _skinnedMeshRendererArray.Length; i++)
        {
            _materialPropertyBlock.SetFloat("_FlashAmount", flashAmount);
            _skinnedMeshRendererArray[i].SetPropertyBlock(_materialPropertyBlock);
        }
    }

    protected void StopFlash()
    {
        if (_flashEnumerator != null)
        {
            StopCoroutine(_flashEnumerator);
        }
        SetFlash(0f);
    }

    protected virtual void DoDying()
    {
        // Enemy will get disabled by universal kill in time-rush,
        // but other components of Enemy might try to call DoDying,
        // skip explosion if Enemy is about to be destroyed
        if (_myGO.activeInHierarchy)
        {
            StartCoroutine(DyingCoroutine());
        }
    }

    /// <summary>
    /// Plays a sound, stops movement, grants gold, spawns the explosion and fires the death
    /// callbacks, then tosses the body for _deathTime before despawning.
    /// </summary>
    protected virtual System.Collections.IEnumerator DyingCoroutine()
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Hurt"));
        LeanTween.cancel(_myGO);
        if (enemyData != null)
        {
            BuildingGoldManager.AddGold(enemyData.goldDrop);
        }

        ExplosionManager.GenerateExplosion(_explosion, _myTF.position);
        FireDiedEvent();

        if (_myRB != null)
        {
            _myRB.isKinematic = false;
            // Integer Random.Range excludes its upper bound, so these values run from -4 to 3.
            _myRB.velocity = MapContainer.Scale(new Vector3(Random.Range(-4, 4), 8, MapContainer.Scale(Random.Range(-4, 4))));
            _myRB.AddTorque(MapContainer.Scale(new Vector3(Random.Range(-3, 3), 1, Random.Range(-3, 3) * 50)));
            // Layer 1 takes the body out of the reach of layer-9 detectors while it falls.
            gameObject.layer = 1;

            yield return new WaitForSeconds(_deathTime);
            
            // After despawn the body is made kinematic and its rotation cleared, so the pooled
            // instance starts upright next time.
            EnemyGenerator.Despawn(_myTF);
            _myRB.isKinematic = true;
            _myTF.eulerAngles = Vector3.zero;
        }
        else
        {
            EnemyGenerator.Despawn(_myTF);
        }
    }

    /// <summary>
    /// The static event fires before the per-instance callback.
    /// </summary>
    protected void FireDiedEvent()
    {
        if (enemyDiedEvent != null)
        {
            enemyDiedEvent(this);
        }
        if (diedAction != null)
        {
            diedAction();
        }
    }

    #region Slow related

    /// <summary>
    /// A new slow restarts the two-second timer: the running coroutine is stopped and the flag
    /// cleared so a fresh one starts.
    /// </summary>
    private void BeSlowed()
    {
        if (_beSlowedEnumerator != null)
        {
            StopCoroutine(_beSlowedEnumerator);
            isSlowed = false;
        }

        if (!isSlowed && !isDead)
        {
            _beSlowedEnumerator = BeSlowedCoroutine();
            StartCoroutine(_beSlowedEnumerator);
        }
    }

    private System.Collections.IEnumerator BeSlowedCoroutine()
    {
        isSlowed = true;
        // MoveNext restarts the current leg with the slowed duration, scaled by the distance still
        // left.
        if (_state != EnemyState.Attacking)
        {
            MoveNext(); 
        }

        yield return new WaitForSeconds(2f);

        // If the enemy died while slowed, the flag stays set and movement is not restarted.
        if (isDead)
        {
            yield break;
        }
        isSlowed = false;

        if (_state != EnemyState.Attacking)
        {
            MoveNext(); 
        }
    }

    #endregion

    /// <summary>
    /// Empty hooks for subclasses to react to towers.
    /// </summary>
    public virtual void TowerEnter(Tower tower)
    {
    }

    public virtual void TowerExit(Tower tower)
    {
    }
}
