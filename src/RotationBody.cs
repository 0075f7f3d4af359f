/*
 * Turns an object toward a tower and back. StopChanging saves the current rotation, disables both
 * tween components and eases toward the tower. StartChanging eases back toward the saved rotation
 * and re-enables the tweens.
 */
using UnityEngine;

public class RotationBody : MonoBehaviour {
    [SerializeField]
    private float tmpSpeed = 20f; //default 20f
    private Quaternion _tmpRotation;

    /// <summary>
    /// Each call turns only a fraction of the way: 20 × 0.016 is about 0.32 per frame at 60 fps, so
    /// it must be called repeatedly to finish the turn.
    /// </summary>
    public void SmoothLook(Vector3 deriction) {
        transform.rotation = Quaternion.Slerp(
            transform.rotation,
            Quaternion.LookRotation(deriction - transform.position),
            tmpSpeed * Time.deltaTime
        );
    }

    public void StopChanging(Tower tower) {
        _tmpRotation = transform.rotation;

        transform.GetComponent<TweenRotation>().enabled = false ;
        transform.GetComponent<TweenPosition>().enabled = false ;

        Vector3 target = tower.transform.position;
        SmoothLook(target);
    }

    public void StartChanging() {
        // A default Quaternion means no rotation has been saved yet.
        if (_tmpRotation != new Quaternion())
        {
            transform.rotation = Quaternion.Slerp(
                transform.rotation,
                _tmpRotation,
                tmpSpeed * Time.deltaTime
            );
        }

        transform.GetComponent<TweenRotation>().enabled = true ;
        transform.GetComponent<TweenPosition>().enabled = true;
    }
}
