/*
 * Lets a piece of an enemy's equipment break off and fall once the enemy's HP ratio drops below a
 * threshold. Three real-time seconds later it is hidden, and whenever the enemy is toggled it is
 * restored to its attached pose. It hooks into the enemy by assigning the enemy's toggledAction
 * and damagedAction delegates in Awake, which replaces any earlier handler, and clears them in
 * OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(Collider))]
public class DroppableEquipment : MonoBehaviour
{
    [SerializeField] private Enemy enemy;
    /// <summary>
    /// Fraction of max HP below which the piece drops; with maxHP 100 and 0.5, hp 50 gives 0.5 and
    /// stays, hp 49 drops.
    /// </summary>
    [SerializeField] private float dropAt = 0.5f;

    private GameObject _myGO;
    private Transform _myTF;
    private Transform _myParentTF;
    private Rigidbody _myRB;
    private Collider _myCollider;
    private Vector3 _initPosition;
    private Vector3 _initEulerAngles;
    private Vector3 _initScale = Vector3.one;
    private bool dropped;
    private System.Collections.IEnumerator _reattachedEnumerator;

    private void Awake()
    {
        _myGO = gameObject;
        _myTF = transform;
        _myParentTF = _myTF.parent;
        _myRB = _myTF.GetComponent<Rigidbody>();
        _myCollider = _myTF.GetComponent<Collider>();

        if (enemy == null)
        {
            Debug.LogErrorFormat("DroppableEquipment:Awake - No enemy assigned at {0}", TransformUtils.GetPath(_myTF, '/'));
            // Only this component is removed; the GameObject stays.
            Destroy(this);
            return;
        }

        // The pose is stored relative to the original parent so Reset can put the piece back
        // exactly.
        _initPosition = _myTF.localPosition;
        _initEulerAngles = _myTF.localEulerAngles;
        _initScale = _myTF.localScale;

        enemy.toggledAction = Toggle;
        enemy.damagedAction = BodyPartDropCheck;
    }

    private void OnDestroy()
    {
        if (enemy != null)
        {
            enemy.toggledAction = null;
            enemy.damagedAction = null;
        }
    }

    private void BodyPartDropCheck(int hp)
    {
        // The 1f factor forces float division, and dropped stops repeated drops on later hits.
        if (!dropped && (1f * hp / enemy.enemyData.maxHP) < dropAt)
        {
            BodyPartDrop();
        }
    }

    private void BodyPartDrop()
    {
        _myTF.parent = null;
        _myRB.isKinematic = false;
        _myRB.AddForce(MapContainer.Scale(new Vector3(-1, 3, 3)), ForceMode.Impulse);
        _myRB.AddTorque(new Vector3(0f, 30f));
        _myCollider.enabled = true;
        dropped = true;
        StopReattachedCoroutine();

        // Coroutines cannot start on an inactive object, so the timed hide is skipped there.
        if (!_myGO.activeInHierarchy)
        {
            return;
        }

        _reattachedEnumerator = ReattachedCoroutine();
        StartCoroutine(_reattachedEnumerator);
    }

    private System.Collections.IEnumerator ReattachedCoroutine()
    {
        // Realtime wait, so the three seconds pass even when the game's time scale is changed.
        yield return new WaitForSecondsRealtime(3);
        Toggle(false);
    }

    /// <summary>
    /// Enemy.Init calls this with true and Enemy.OnDisable with false; either way the piece is put
    /// back in place.
    /// </summary>
    private void Toggle(bool doShow)
    {
        if (_myGO == null)
        {
            return;
        }
        StopReattachedCoroutine();
        _myGO.SetActive(doShow);
        Reset();
    }

    private void StopReattachedCoroutine()
    {
        if (_reattachedEnumerator != null)
        {
            StopCoroutine(_reattachedEnumerator);
        }
    }

    /// <summary>
    /// Reattaches to the stored parent and makes the body kinematic with its collider off, so the
    /// attached piece is carried along and does not collide.
    /// </summary>
    private void Reset()
    {
        dropped = false;
        _myTF.parent = _myParentTF;
        _myTF.localPosition = _initPosition;
        _myTF.localEulerAngles = _initEulerAngles;
        _myTF.localScale = _initScale;
        _myRB.isKinematic = true;
        _myRB.velocity = Vector3.zero;
        _myCollider.enabled = false;
    }
}
