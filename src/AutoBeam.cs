/*
 * Draws a beam from this object to one enemy inside its trigger and hits that enemy at most once
 * every 0.5 seconds. Trigger callbacks pick the target from colliders on layer 9. OnTriggerStay
 * moves beamEnd onto the target and applies dmg with _attackType. Leaving the trigger, dying, or
 * losing the target clears _targetEnemy and pulls beamEnd back to local zero. The line width
 * follows MapContainer's scale through an event that is subscribed in OnEnable and removed in
 * OnDestroy.
 */
using UnityEngine;

public class AutoBeam : MonoBehaviour, IWeaponDamage<int> 
{
	[SerializeField] private AttackType _attackType;
    [SerializeField] private LineRenderer lr;
    [SerializeField] private Enemy _targetEnemy;

    public Transform beamEnd;
    private Transform _myTF;

    /// <summary>
    /// Time.time after which the next hit may land; each hit sets it to the current time plus 0.5.
    /// </summary>
    private float _nextDamageTime;

    public int dmg = 12;

    void Awake()
    {
        if (lr == null)
        {
            lr = GetComponentInChildren<LineRenderer>();
        }
        _myTF = transform;
    }

    void OnEnable()
    {
        ResetAutoBeamEndPosition();
        SetLineRendererMultiplier(MapContainer.Scale(1f));
        MapContainer.scaleFactorChangeEvent += SetLineRendererMultiplier;
    }

    void OnDestroy()
    {
        MapContainer.scaleFactorChangeEvent -= SetLineRendererMultiplier;
    }

    void SetLineRendererMultiplier(float amount)
    {
        if (lr == null) return;
        lr.widthMultiplier = amount;
    }

    public void SetDamage(int damage)
    {
        dmg = damage;
    }

    void OnTriggerEnter(Collider other)
    {
        if (_targetEnemy == null && other.gameObject.layer == 9)
        {
            _targetEnemy = other.GetComponent<Enemy>();
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == 9)
        {
            if (_targetEnemy == null)
            {
                // Searching the parents as well means a collider on a child of the enemy still
                // yields the Enemy.
                _targetEnemy = other.GetComponentInParent<Enemy>();
            }
            if (_targetEnemy != null && _targetEnemy.hp > 0)
            {
                beamEnd.position = _targetEnemy.transform.position;
                if (Time.time > _nextDamageTime)
                {
                    _nextDamageTime = Time.time + 0.5f;
                    _targetEnemy.DealtDamage(dmg, _attackType);
                }
            }
            else if (_targetEnemy == null || _targetEnemy.hp <= 0)
            {
                beamEnd.position = _myTF.position;
                _targetEnemy = null;
                ResetAutoBeamEndPosition();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (_targetEnemy == other.GetComponentInParent<Enemy>())
        {
            _targetEnemy = null;
            ResetAutoBeamEndPosition();
        }
    }

    void LateUpdate()
    {
        // Runs every frame, so a target that was destroyed or flagged isDead is dropped even when
        // no trigger callback fires.
        if(_targetEnemy == null || _targetEnemy.isDead)
        {
            _targetEnemy = null;
            ResetAutoBeamEndPosition();
        }
    }

    void ResetAutoBeamEndPosition()
    {
        beamEnd.localPosition = Vector3.zero;
    }
}
