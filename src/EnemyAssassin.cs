/*
 * Chicka enemy that moves between waypoints in a repeating three-step rhythm. It takes one slow
 * step at three times the normal move time, then two dashes at a fifth of it with the trail shown.
 * Each step runs through MoveNext, which also kills the enemy once it has fallen below the map,
 * loops path -1 back to its start, and begins the home attack at the final waypoint.
 */
using UnityEngine;

public class EnemyAssassin : EnemyChicka
{
    [SerializeField] private GameObject _trailGO;
    [SerializeField] private TrailRenderer _trailRenderer;

    private int _dashCounter = 0;
    private float _trailRendereDefaultWidth = 1;

    protected override void Awake()
    {
        base.Awake();
        // Read once from the prefab, so each OnEnable scales from the unscaled width instead of
        // compounding the scale on every reuse.
        _trailRendereDefaultWidth = _trailRenderer.startWidth;
    }

    protected override void OnEnable()
    {
        if (_trailRenderer != null)
        {
            float width = MapContainer.Scale(_trailRendereDefaultWidth);
            _trailRenderer.startWidth = width;
            _trailRenderer.endWidth = width;
        }
        base.OnEnable();
    }

    protected override void MoveNext()
    {
        if (!_myGO.activeInHierarchy) return;

        _state = EnemyState.Walking;
        // Stops any running tween before a new move is queued.
        LeanTween.cancel(_myGO);

        // Falling below a local y of -15 counts as death, so full hp is dealt with no attack type.
        if (_myTF.localPosition.y < -15)
        {
            DealtDamage(hp, AttackType.None);
            return;
        }

        // On path -1, reaching the last waypoint restarts at index 0 instead of attacking.
        if (WaypointManager.IsLastWaypoint(_pathIndex, _currentWaypointIndex) && (_pathIndex == -1))
        {
            _currentWaypointIndex = 0;
        }

        if (WaypointManager.IsLastWaypoint(_pathIndex, _currentWaypointIndex))
        {
            _state = EnemyState.Attacking;
            StartCoroutine(AttackHomeCoroutine());
        }
        else
        {
            // In Hometown on a static path, it faces the waypoint object using that waypoint's up
            // vector. Otherwise it looks along the direction of travel.
            if (WorldManager.currentWorldType == WorldType.Hometown && WaypointManager.isStaticPath)
            {
                Waypoint waypoint = WaypointManager.GetStaticWaypoint(_currentWaypointIndex);
                if (waypoint != null)
                {
                    _myTF.LookAt(waypoint.transform.position, waypoint.transform.up);
                }
            }
            else
            {
                Vector3 forward = _currentWaypointPosition - _myTF.localPosition;
                _myTF.localRotation = Quaternion.LookRotation(forward);
            }
            
            float moveTime = enemyData.moveSeconds * 3f;
            // The counter cycles 0 to 3: at 0 the step is slow and the counter becomes 1; at 1 and
            // 2 the step is a dash; reaching 3 resets it to 0.
            bool enableX3 = _dashCounter > 0;
            if (!enableX3)
            {
                _trailGO.SetActive(false);
                _dashCounter++;
            }
            else
            {
                _trailGO.SetActive(true);
                _dashCounter++;
                if (_dashCounter == 3) _dashCounter = 0;
                moveTime = enemyData.moveSeconds / 5;
            }
            DoMove(_currentWaypointPosition, moveTime);
        }
    }

    protected override void DoDying()
    {
        _trailGO.SetActive(false);
        base.DoDying();
    }
}
