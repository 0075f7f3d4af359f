/*
 * Each time the object is enabled, it flies along a five-point spline that ends at the house. The
 * Rigidbody is zeroed and made kinematic so physics does not move it while LeanTween does. Two
 * frames later the path is built from the object's current position.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MissileMovement : MonoBehaviour {
    private Rigidbody _myRB = null;
    private LTSpline _path = null;

    void Awake() {
        _myRB = GetComponent<Rigidbody>();
    }

    void OnEnable() {
        StartCoroutine(StartHomingRoutine());
    }

    private IEnumerator StartHomingRoutine() {
        _myRB.velocity = Vector3.zero;
        _myRB.isKinematic = true;

        yield return null;
        yield return null;

        Vector3 myPos = transform.position;
        Vector3 waypoint1 = myPos + MapContainer.Scale(new Vector3(Random.Range(-1f, -1.39f), 0f, 0f));
        Vector3 waypoint2 = myPos;
        Vector3 waypoint3 = myPos + MapContainer.Scale(new Vector3(Random.Range(-2, 2), 5f, Random.Range(-2, 2)));
        Vector3 waypoint4 = House.position;
        Vector3 waypoint5 = House.position + MapContainer.Scale(new Vector3(-14f, -14f, -32f));

        // LTSpline treats the first and last points as control handles, so the flight runs from
        // myPos, up about five units, to the house.
        _path = new LTSpline(new Vector3[] { waypoint1, waypoint2, waypoint3, waypoint4, waypoint5 });

        // Thirty seconds along the path, facing the direction of travel, with an overshooting ease
        // at the end.
        LeanTween.move(gameObject, _path, 30f).setOrientToPath(true).setEase(LeanTweenType.easeOutBack);
    }
}
