/*
 * Moves the soccer ball along hometown lane waypoints each time it is hit from the low-x side by
 * an object on layer 9. Once it passes the last waypoint, it rolls into the goal and deals the
 * house its full hp as damage. A revive restores its start position and index and despawns all
 * enemies.
 */
using CalriRio;
using UnityEngine;

public class SoccerBall : Singleton<SoccerBall>
{
    [SerializeField]
    private GameObject _meshGO;

    [SerializeField]
    private int _startingWaypointIndex = 3;

    private Transform _transform;
    private Collider _collider;

    private Vector3 _initPosition;
    private int _currentWaypointIndex;
    private int _maxWaypointIndex;

    protected override void Awake()
    {
        // Destroys any existing ball before registering, so the singleton refers to the newest
        // ball.
        if (s_InstanceExists)
        {
            Destroy(s_Instance.gameObject);
            s_Instance = null;
        }

        base.Awake();

        _transform = transform;
        _collider = GetComponentInChildren<Collider>();
        _currentWaypointIndex = _startingWaypointIndex;
    }

    private void OnEnable()
    {
        ReviveManager.revivedEvent += Reset;
    }

    private void Start()
    {
        // Caches the placed position and the last waypoint index; each move keeps y at this
        // height.
        _initPosition = transform.position;
        _maxWaypointIndex = WaypointManager.GetWaypointCount(MapType.HOMETOWN) - 1;
    }

    private void OnDisable()
    {
        ReviveManager.revivedEvent -= Reset;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Ignores hits from objects at higher x.
        if (other.transform.position.x > _transform.position.x)
        {
            return;
        }

        int layer = other.gameObject.layer;
        if (layer == 9)
        {
            _currentWaypointIndex++;
            // The collider stays off during the one-second tween, so one hit moves the ball one
            // waypoint. EnableCollider turns it back on when a waypoint move completes; after the
            // goal move it stays off.
            _collider.enabled = false;

            if (_currentWaypointIndex > _maxWaypointIndex)
            {
                if (SoccerGoal.s_InstanceExists)
                {
                    Vector3 target = SoccerGoal.s_Instance.transform.position;
                    target.y = _initPosition.y;

                    LeanTween.move(gameObject, target, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(DamageHouse);
                }
            }
            else
            {
                int index = EnemySpawnPointManager.GetRandomSpawnPointIndex();
                // The target comes from a random spawn point's lane at the new index, so the ball
                // can switch lanes.
                Vector3 pos = WaypointManager.GetPathWaypointPosition(index, _currentWaypointIndex);
                pos.y = _initPosition.y;

                LeanTween.move(gameObject, pos, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(EnableCollider);
            }

            LeanTween.rotateZ(_meshGO, _meshGO.transform.eulerAngles.z - 120f, 1f).setEase(LeanTweenType.easeInOutCubic);
        }
    }

    private void EnableCollider()
    {
        _collider.enabled = true;
    }    

    private void DamageHouse()
    {
        // Deals damage equal to the house's current hp.
        House.DealInstanceDamage(House.instanceHp);
    }

    private void Reset()
    {
        // Also re-enables the collider, which the goal roll leaves off.
        transform.position = _initPosition;
        _currentWaypointIndex = _startingWaypointIndex;
        EnableCollider();
        EnemyGenerator.DespawnAll();
    }
}
