/*
 * A prop that moves one tile per wave across free ground that is not on the Path layer. On enable
 * it subscribes to wave changes. One frame later it despawns unless some neighbouring tile is
 * free, and otherwise shows its mesh. On each wave it raycasts down to the tile it stands on,
 * probes that tile's four horizontal neighbours, and picks one free direction, avoiding a straight
 * reversal when it can. Moves are a LeanTween turn followed by a slide. A trigger hit cancels the
 * tween and heads back to the ground tile found last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VirusCube : Prop {
    [SerializeField]
    private Animation _anim = null;

    private List<Vector3> _allDirections = null;
    private List<Vector3> _spreadDirections = null;
    private Vector3 _lastMove = Vector3.zero;
    private int _layerMask = 0;

    public float horizontalrayLength = 0.8f;
    public float veritcalRayLength = 1.5f;
    private GameObject _existGround = null;

    private float _moveingSpeed = 1.5f;
    private float _tmpSpeed = 1f;

    protected override void Awake() {
        base.Awake();
        _allDirections = new List<Vector3>();
        _allDirections.Add(Vector3.forward);
        _allDirections.Add(Vector3.back);
        _allDirections.Add(Vector3.left);
        _allDirections.Add(Vector3.right);
        // NameToLayer returns a layer index, not a bit mask, and CanSpread compares it directly
        // with GameObject.layer.
        _layerMask = LayerMask.NameToLayer("Path");
    }

    protected override void OnEnable() {
        base.OnEnable();
        WaveManager.waveChangedEvent += CheckWave;
        _spreadDirections = new List<Vector3>();
        _existGround = null;

        StartCoroutine(CheckPlacementCoroutine());

        PlayIdle();
    }

    private IEnumerator CheckPlacementCoroutine() {
        yield return null;

        if (!CanSpread()) {
            DespawnNow(false);
            yield break;
        }
        gameObject.GetComponentInChildren<MeshRenderer>().enabled = true;
    }

    protected override void OnDisable() {
        base.OnDisable();
        base.gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
        WaveManager.waveChangedEvent -= CheckWave;
    }

    private void CheckWave(int waveNum, int dummy) {
        // CanSpread appends to this list, so stale directions must be cleared first.
        _spreadDirections.Clear();
        if (CanSpread()) {
            DoSpread();
        }
    }

    private bool CanSpread() {
        // Also stored as the target that OnTriggerEnter and MoveToBack return to.
        _existGround = GetNeighbour(gameObject, Vector3.down);
        for (int i = 0; i < _allDirections.Count; i++) {
            var neighbour = GetNeighbour(_existGround, _allDirections[i]);
            // A neighbour counts only if it exists, is not on the Path layer, and has no tower or
            // other object on top.
            if (neighbour != null && neighbour.layer != _layerMask && IsEmptyGround(neighbour)) {
                _spreadDirections.Add(_allDirections[i]);
            }
        }
        return _spreadDirections.Count > 0;
    }

    private GameObject GetNeighbour(GameObject currentObject, Vector3 direction) {
        if (currentObject == null) {
            return null;
        }
        GameObject neighbour = null;
        RaycastHit hit;
        var ray = new Ray(currentObject.transform.position, direction);
        Debug.DrawRay(ray.origin, ray.direction * horizontalrayLength, Color.red, 5f);
        if (Physics.Raycast(ray, out hit, horizontalrayLength)) {
            // The tile is the parent of the hit collider. A hit on the starting tile itself counts
            // as no neighbour.
            neighbour = hit.transform.parent.gameObject;
        }
        if (neighbour == null || neighbour == currentObject) {
            return null;
        }
        return neighbour;
    }

    /// <summary>
    /// Casts upward from the tile. A tower reported by ClickDetection blocks the tile, and no hit
    /// means empty. A hit on the tile's own collider starts a second cast from that collider, whose
    /// result decides. Anything else on top marks the tile occupied.
    /// </summary>
    private bool IsEmptyGround(GameObject currentObject) {
        if (currentObject == null) {
            return false;
        }

        GameObject objectOnTop = null;
        RaycastHit hit;
        Ray ray = new Ray(currentObject.transform.position, Vector3.up);

        Debug.DrawRay(ray.origin, ray.direction * veritcalRayLength, Color.blue, 5f);

        if (Physics.Raycast(ray, out hit, veritcalRayLength)) {
            objectOnTop = hit.transform.parent.gameObject;
            ClickDetection clickDetection = hit.transform.GetComponent<ClickDetection>();
            if (clickDetection != null && clickDetection.currentTowerGO != null) {
                return false;
            }
        }

        if (objectOnTop == null) {
            return true;
        }

        if (objectOnTop == currentObject) {
            RaycastHit hit2;
            Ray ray2 = new Ray(hit.transform.position, Vector3.up);

            if (Physics.Raycast(ray2, out hit2, veritcalRayLength)) {
                return hit2.transform.parent == null || hit2.transform.parent.gameObject == null;
            }
            else {
                return true;
            }
        }
        return false;
    }

    private void DoSpread() {
        int newRandom = 0;
        if (_spreadDirections.Count > 1) {
            // Dropping the reverse of the last move stops the cube stepping straight back unless
            // that is the only way. With a single direction, index 0 is used.
            _spreadDirections.Remove(-_lastMove);
            newRandom = Random.Range(0, _spreadDirections.Count);
        }
        _lastMove = _spreadDirections[newRandom];
        TurtleMove(_lastMove);
    }

    private void TurtleMove(Vector3 direction) {
        // Unit directions step forward through MoveToTarget. Any other length, as from
        // OnTriggerEnter, returns to the ground tile through MoveToBack.
        if (direction.magnitude == 1f) {
            LeanTween.rotateY(gameObject, RotLook(direction), _tmpSpeed).setOnComplete(MoveToTarget);
        }
        else {
            LeanTween.rotateY(gameObject, RotLook(direction), _tmpSpeed).setOnComplete(MoveToBack);
        }
    }

    void OnTriggerEnter() {
        LeanTween.cancel(gameObject);
        if (_existGround != null) {
            Vector3 direction = _existGround.transform.position - myPosition;
            direction.Set(direction.x, 0f, direction.y);
            _lastMove = direction.normalized;

            TurtleMove(direction);
        }
    }

    private float RotLook(Vector3 move) {
        // +x maps to 0°, -x to 180°, and +z to -90°. Anything else, including -z, gives 90°.
        if (move.x == 1f) {
            return 0f;
        }
        if (move.x == -1f) {
            return 180f;
        }
        if (move.z == 1f) {
            return -90f;
        }
        return 90f;
    }

    private void MoveToBack() {
        if (_anim != null) {
            _anim.Play("Turtle_Move");
        }
        // Lands half a unit above the remembered ground tile, then idles.
        LeanTween.move(gameObject, _existGround.transform.position + new Vector3(0f, 0.5f, 0f), _moveingSpeed).setOnComplete(PlayIdle);
    }

    private void MoveToTarget() {
        if (_anim != null) {
            _anim.Play("Turtle_Move");
        }
        // Moves one world unit along the chosen direction over _moveingSpeed seconds, then idles.
        LeanTween.move(gameObject, transform.position + _lastMove, _moveingSpeed).setOnComplete(PlayIdle);
    }

    private void PlayIdle() {
        if (_anim != null) {
            _anim.Play("Turtle_Idle");
        }
    }
}
