/*
 * When a collider on the detect layer enters, shows one optional object and hides another.
 * Disabling the component sets them back, with the first hidden and the second shown, whatever
 * state they were in.
 */
using UnityEngine;

public class ToggleOnEnemyEnter : MonoBehaviour
{
    [SerializeField] private GameObject _activateGO;
    [SerializeField] private GameObject _deactivateGO;
    [SerializeField] private int _detectLayer = 9;

    protected void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == _detectLayer)
        {
            if (_activateGO != null)
            {
                _activateGO.SetActive(true);
            }
            if (_deactivateGO != null)
            {
                _deactivateGO.SetActive(false);
            }
        }
    }

    protected void OnDisable()
    {
        if (_activateGO != null)
        {
            _activateGO.SetActive(false);
        }
        if (_deactivateGO != null)
        {
            _deactivateGO.SetActive(true);
        }  
    }
}
