/*
 * Shows its target object while AR is on and hides it while AR is off, or the reverse when
 * _reverse is set. The target defaults to this object.
 */
using UnityEngine;

public class ToggleOnAR : MonoBehaviour
{
    [SerializeField]
    protected bool _reverse;
    [SerializeField]
    GameObject _target;

    void Awake()
    {
        if (_target == null)
        {
            _target = gameObject;
        }
        ARKitManager.arToggledEvent += Toggle;
    }
    void OnDestroy()
    {
        ARKitManager.arToggledEvent -= Toggle;
    }

    void Toggle(bool isAROn)
    {
        if (_reverse)
        {
            isAROn = !isAROn;
        }
        _target.SetActive(isAROn);
    }
}
