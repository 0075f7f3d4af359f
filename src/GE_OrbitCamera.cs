using UnityEngine;

/// <summary>
/// Orbits the camera it sits on around the map centre: a one-finger drag turns it while enabled.
/// The view is (yaw, pitch) in degrees.
/// </summary>
public class GE_OrbitCamera : MonoBehaviour
{
    // 16:9 landscape; narrower screens move the camera back so the map still fits across.
    const float REFERENCE_ASPECT = 16f / 9f;

    static GE_OrbitCamera _instance;

    [SerializeField]
    Vector3 _center = Vector3.zero;

    [SerializeField]
    Vector2 _view = new Vector2(400f, 34f);

    [SerializeField]
    float _distance = 70f;

    [SerializeField]
    float _degreesPerPixel = 0.2f;

    [SerializeField]
    Vector2 _pitchRange = new Vector2(10f, 80f);

    bool _isEnabled = true;
    float _zoom = 1f;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public static void SetEnabled(bool isEnabled)
    {
        if (_instance != null)
            _instance._isEnabled = isEnabled;
    }

    public static void SetOrbit(Vector2 view, float distance)
    {
        if (_instance == null)
            return;

        _instance._view = view;
        _instance._distance = distance;
        _instance.UpdateTransform();
    }

    /// <summary>
    /// Fits the map to the screen's width.
    /// </summary>
    public static void AutoZoom()
    {
        if (_instance == null)
            return;

        float aspect = (float)Screen.width / Mathf.Max(1, Screen.height);
        _instance._zoom = Mathf.Max(1f, REFERENCE_ASPECT / aspect);
        _instance.UpdateTransform();
    }

    void LateUpdate()
    {
        if (_isEnabled && Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                _view.x += touch.deltaPosition.x * _degreesPerPixel;
                _view.y = Mathf.Clamp(_view.y - touch.deltaPosition.y * _degreesPerPixel, _pitchRange.x, _pitchRange.y);
            }
        }
        UpdateTransform();
    }

    void UpdateTransform()
    {
        Quaternion rotation = Quaternion.Euler(_view.y, _view.x, 0f);
        transform.position = _center + rotation * new Vector3(0f, 0f, -_distance * _zoom);
        transform.rotation = rotation;
    }
}
