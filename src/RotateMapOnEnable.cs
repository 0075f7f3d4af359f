/*
 * Whenever this component is enabled, points the orbit camera at its serialized orbit target.
 */
using UnityEngine;

public class RotateMapOnEnable : MonoBehaviour
{
    [SerializeField]
    Vector2 _rotateTo = Vector2.zero;

    void OnEnable()
    {
        GE_OrbitCamera.SetOrbit(_rotateTo, 70);
    }
}
