/*
 * Shows a Facebook player's name and profile picture, with a larger, highlighted look for the
 * local player. If the picture isn't loaded yet, it checks once a second until the player's image
 * appears. A handle keeps at most one such poll running.
 */
using System.Collections;
using UnityEngine;
using CalriRio;
using Prime31;

public class UIFacebookPlayerSlot : UISelectableSlot {
    [SerializeField] UILabel _nameLabel;
    [SerializeField] UITexture _profileImageTexture;
    [SerializeField] float _mySlotScale = 1f;
    [SerializeField] GameObject[] _mySlotBackgroundGOs;
    [HideInInspector] public GameFacebookPlayer player;
    /// <summary>
    /// Non-null while a poll runs, which blocks a second one from starting.
    /// </summary>
    IEnumerator _waitAndSetProfileImageCoroutine;

    void OnEnable() {
        // Coroutines stop when the object is disabled, so the old handle is cleared before polling
        // can restart.
        _waitAndSetProfileImageCoroutine = null;
        if (_profileImageTexture.mainTexture == null) {
            StartWaitAndSetProfileImageCoroutine();
        }
    }

    public void Set(UIScrollSelectableSlots slots, GameFacebookPlayer player) {
        _scrollSelectableSlots = slots;
        Set(player);
    }

    public void Set(GameFacebookPlayer player) {
        this.player = player;
        // A null player leaves the labels and image as they were.
        if (player == null) {
            return;
        }

        if (_nameLabel != null) {
            _nameLabel.text = player.name;
        }
        
        if (_profileImageTexture != null) {
            if (player.profileImage == null) {
                StartWaitAndSetProfileImageCoroutine();
            } else {
                _profileImageTexture.mainTexture = player.profileImage;
            }
        }

        ToggleMySlot(player.id == GameFacebookState.myId);
    }

    void StartWaitAndSetProfileImageCoroutine() {
        // StartCoroutine can't run on an inactive object, so OnEnable restarts the poll later if
        // the texture is still empty.
        if (gameObject.activeInHierarchy && _waitAndSetProfileImageCoroutine == null) {
            _waitAndSetProfileImageCoroutine = WaitAndSetProfileImageCoroutine();
            StartCoroutine(_waitAndSetProfileImageCoroutine);
        }

    }

    IEnumerator WaitAndSetProfileImageCoroutine() {
        var wait = new WaitForSeconds(1f);
        while (true) {
            // Reads the current player on each tick, so a slot reassigned mid-poll shows the new
            // player's image. Clearing the handle lets a later poll start.
            if (player != null && player.profileImage != null) {
                _profileImageTexture.mainTexture = player.profileImage;
                _waitAndSetProfileImageCoroutine = null;
                yield break;
            }
            yield return wait;
        }
    }

    public void ToggleMySlot(bool isMySlot) {
        if (_mySlotBackgroundGOs.Length > 0) {
            foreach (var go in _mySlotBackgroundGOs) {
                go.SetActive(isMySlot);
            }
        }
        // Slots are reused, so other players get scale 1 back.
        transform.localScale = Vector3.one * (isMySlot ? _mySlotScale : 1f);
    }
}
