using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps a button off for a few seconds after StartCountdown, then turns it on, so it is not
/// pressed by accident while the screen appears.
/// </summary>
public class UIButtonTimeoutActivate : MonoBehaviour
{
    [SerializeField] private GameObject _buttonGO;
    [SerializeField] private float _timeoutSeconds = 1f;

    public void StartCountdown()
    {
        StopAllCoroutines();
        _buttonGO.SetActive(false);
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ActivateCoroutine());
        }
        else
        {
            _buttonGO.SetActive(true);
        }
    }

    private IEnumerator ActivateCoroutine()
    {
        yield return new WaitForSecondsRealtime(_timeoutSeconds);
        _buttonGO.SetActive(true);
    }
}
