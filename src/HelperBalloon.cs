/*
 * Flies a balloon-carried chest along path points from EnvironmentManager and, on interaction,
 * brings it in front of the camera, opens it and generates an in-game helper. Move chains one
 * tween per point and destroys the object once no points remain. Interact cancels the flight,
 * disables the collider so it cannot fire again, and starts OpenChestCoroutine, whose realtime
 * waits keep running even when the time scale is zero.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(Collider))]
public class HelperBalloon : MonoBehaviour, IInteractible
{
    [SerializeField] Animation _chestAnimation;
    [SerializeField] GameObject _ballonGO;

    Collider _myCollider;
    GameObject _myGO;

    IEnumerator _openChestIEnumerator = null;

    List<Vector3> _pathPositionList = new List<Vector3>();

    void Awake()
    {
        _myGO = gameObject;
        _myCollider = GetComponent<Collider>();
    }

    void OnEnable()
    {
        // Move removes points from this list as it goes, so the flight ends after every point has
        // been visited.
        _pathPositionList = EnvironmentManager.GetBalloonPathPositions();

        Move();
    }

    private void Move()
    {
        if(_pathPositionList == null || _pathPositionList.Count <= 0)
        {
            Destroy(_myGO);
            return;
        }

        LeanTween.move(_myGO, _pathPositionList[0], 10f).setOnComplete(Move);
        // Removing the first point after starting its tween means the next Move call, fired when
        // the tween completes, heads for the following point.
        _pathPositionList.Remove(_pathPositionList[0]);
    }

    public void Interact()
    {
        if(_openChestIEnumerator != null)
        {
            StopCoroutine(_openChestIEnumerator);
        }

        LeanTween.cancel(_myGO);
        Vector3 lookAt = Camera.main.transform.position + Camera.main.transform.forward * 35f;
        LeanTween.move(gameObject, lookAt, 1f).setEase(LeanTweenType.easeOutBack);
        transform.LookAt(Camera.main.transform);
        // LookAt aims the forward axis at the camera; negating it turns the object to face
        // directly away from the camera.
        transform.forward = -transform.forward;
        _myCollider.enabled = false;

        _openChestIEnumerator = OpenChestCoroutine();
        StartCoroutine(_openChestIEnumerator);
    }

    IEnumerator OpenChestCoroutine()
    {
        yield return new WaitForSecondsRealtime(1f);
        if(_chestAnimation != null)
        {
            _chestAnimation.Play("helperChestOpen");
        }
        

        yield return new WaitForSecondsRealtime(1.4f);
        InGameHelperManager.GenerateInGameHelper();

        yield return new WaitForSecondsRealtime(2f);
        _openChestIEnumerator = null;
        // The enumerator is cleared first so that Toggle does not stop this coroutine while it is
        // still running; Toggle(false) then hides the balloon and collider before destruction.
        Toggle(false);
        Destroy(gameObject);
    }

    public void Toggle(bool isShown = true)
    {
        if(_openChestIEnumerator != null)
        {
            StopCoroutine(_openChestIEnumerator);
        }
        _ballonGO.SetActive(isShown);
        _myCollider.enabled = isShown;
        if(_chestAnimation != null && isShown)
        {
            _chestAnimation.Play("chestIdle");
        }
    }
}
