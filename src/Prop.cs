/*
 * Physics prop that rests at its start pose until pushed. Each enable registers it in a static
 * active list and resets it to the pose recorded in Awake, kinematic and still. AddForce makes it
 * dynamic and applies an impulse. DelayDespawn removes it once, through the pool or by
 * deactivating it on static maps, and then raises propDisabledEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Prop : MonoBehaviour 
{
    public static event UnityAction<Prop> propDisabledEvent;

    private GameObject _myGO;
    protected Transform _myTF;
    private Rigidbody _myRB;
    /// <summary>
    /// Non-null while a delayed despawn is pending, which blocks a second one.
    /// </summary>
    private IEnumerator _despawnCoroutine = null;
    /// <summary>
    /// Captured in Awake, so every reset returns to the pose the object had when it first woke.
    /// </summary>
    private Vector3 _staticLocalPosition;
    private Quaternion _staticRotation;
    public Vector3 myPosition
    {
        get 
        {
            // The lazy lookup lets this property work even before Awake has run.
            if (_myTF == null)
            {
                _myTF = transform;
            }
            return _myTF.position;
        }
    }

    public static List<Prop> activePropList = new List<Prop>();

    protected virtual void Awake()
    {
        _myGO = gameObject;
        _myTF = transform;
        _myRB = GetComponent<Rigidbody>();
        _staticLocalPosition = _myTF.localPosition;
        _staticRotation = _myTF.rotation;
    }

    protected virtual void OnEnable()
    {
        // The Contains check keeps the list free of duplicates.
        if (!activePropList.Contains(this))
        {
            activePropList.Add(this);
        }

        Reset();
    }

    protected virtual void OnDisable()
    {
        // Coroutines stop when the object is disabled, so the handle is cleared here to let
        // DelayDespawn start again after the prop is re-enabled.
        _despawnCoroutine = null;
        if (activePropList.Contains(this))
        {
            activePropList.Remove(this);
        }
    }

    public void Reset()
    {
        if (_myTF == null)
        {
            _myTF = transform;
        }
        // Position is restored in local space and rotation in world space, matching how each was
        // captured.
        _myTF.localPosition = _staticLocalPosition;
        _myTF.rotation = _staticRotation;

        if (_myGO == null)
        {
            _myGO = gameObject;
        }
        _myGO.SetActive(true);

        if (_myRB == null)
        {
            _myRB = GetComponent<Rigidbody>();
        }
        // Kinematic with zero velocity holds the prop in place until AddForce is called.
        _myRB.isKinematic = true;
        _myRB.velocity = Vector3.zero;
    }

    public void AddForce(Vector3 force)
    {
        if (_myRB == null) return;

        // Made non-kinematic first, because an impulse has no effect on a kinematic body.
        _myRB.isKinematic = false;
        _myRB.AddForce(force, ForceMode.Impulse);
    }

    public void DelayDespawn(float delay, bool isStatic = false)
    {
        if (_despawnCoroutine != null) return;
        _despawnCoroutine = DespawnCoroutine(delay, isStatic);
        StartCoroutine(_despawnCoroutine);
    }

    private IEnumerator DespawnCoroutine(float delay, bool isStaticMap = false)
    {
        yield return new WaitForSeconds(delay);
        DespawnNow(isStaticMap);
        _despawnCoroutine = null;
    }

    public void DespawnNow(bool isStaticMap = false)
    {
        if (!isStaticMap)
        {
            ObjectsGenerator.DespawnLots(_myTF);
        }
        else
        {
            _myGO.SetActive(false);
        }

        // Raised in both branches, after the prop has been removed.
        if (propDisabledEvent != null)
        {
            propDisabledEvent(this);
        }
    }
}
