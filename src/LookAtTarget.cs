using UnityEngine;

/// <summary>
/// Keeps this object facing the target (set by whoever spawns it) every frame.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        if (null != target)
        {
            transform.LookAt(target);
        }
    }
}
