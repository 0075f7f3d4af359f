/*
 * Turns its object toward the first collider on the detect layer that enters its trigger, and
 * keeps that target until it leaves the trigger, goes inactive or its Enemy reaches zero hp.
 * OnTargetSetEvent fires when a target is picked, and OnTargetLockingEvent fires with the target
 * on each trigger-stay step while a target is held.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyAimer : MonoBehaviour
{
    [SerializeField] private bool _freezeZRotation;

    protected Transform _myTF;
    protected Transform _targetTF;
    protected Enemy _targetEnemy;

    [SerializeField] private TargetSetEvent _onTargetSetEvent = new TargetSetEvent();
    [SerializeField] private TargetLockingEvent _onTargetLockingEvent = new TargetLockingEvent();
    /// <summary>
    /// The default of 9 matches the layer Enemy.Init gives enemies.
    /// </summary>
    [SerializeField] protected int _detectLayer = 9;

    [System.Serializable]
    public class TargetSetEvent : UnityEvent { }

    [System.Serializable]
    public class TargetLockingEvent : UnityEvent<Transform> { }

    public TargetSetEvent OnTargetSetEvent
    {
        get { return _onTargetSetEvent; }
        set { _onTargetSetEvent = value; }
    }

    public TargetLockingEvent OnTargetLockingEvent
    {
        get { return _onTargetLockingEvent; }
        set { _onTargetLockingEvent = value; }
    }

    public bool hasTarget
    {
        get { return _targetTF != null; }
    }

    protected void Awake()
    {
        _myTF = transform;
    }

    protected void OnDisable()
    {
        UnsetTarget();
    }

    protected void FixedUpdate()
    {
        // Releases a target whose GameObject has gone inactive, such as an enemy returned to the
        // pool.
        if (hasTarget && !_targetTF.gameObject.activeInHierarchy)
        {
            UnsetTarget();
        }
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (!hasTarget && other.gameObject.layer == _detectLayer)
        {
            SetTarget(other);
        }
    }

    protected void OnTriggerStay(Collider other)
    {
        if (!hasTarget && other.gameObject.layer == _detectLayer)
        {
            SetTarget(other);
        }

        // A dead target is dropped here; a new one can be picked on the next stay call.
        if (_targetEnemy != null && _targetEnemy.hp <= 0)
        {
            UnsetTarget();
        }

        if (hasTarget && OnTargetLockingEvent != null)
        {
            OnTargetLockingEvent.Invoke(_targetTF);
        }

        if (!hasTarget)
        {
            return;
        }
        _myTF.LookAt(_targetTF, _myTF.up);

        // Cancels the local Z roll left by LookAt.
        if (_freezeZRotation)
        {
            var localZ = _myTF.localEulerAngles.z;
            _myTF.Rotate(0, 0, -localZ);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        // Only the current target leaving clears it; other colliders leaving change nothing.
        if (other.transform == _targetTF)
        {
            UnsetTarget();
        }
    }

    private void SetTarget(Collider other) 
    {
        // The set event fires before the new target is stored.
        if (OnTargetSetEvent != null)
        {
            OnTargetSetEvent.Invoke();
        }

        _targetTF = other.transform;
        _targetEnemy = other.GetComponent<Enemy>();
        // The Enemy may sit on a parent of the collider that was hit.
        if (!_targetEnemy)
        {
            _targetEnemy = other.GetComponentInParent<Enemy>();
        }
    }

    private void UnsetTarget()
    {
        _targetTF = null;
        _targetEnemy = null;
    }
}
