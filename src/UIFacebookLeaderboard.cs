/*
 * Scrollable leaderboard of the player and their Facebook friends, ranked by score. It rebuilds
 * when enabled, when login status changes and when the friend list changes. When logged out, it
 * hides the slots and shows a connect hint instead.
 */
using UnityEngine;
using System.Linq;
using CalriRio;

public class UIFacebookLeaderboard : UIScrollSlots {
    [SerializeField] GameObject _facebookConnectHintGO;

    void Awake() {
        GameFacebookManager.loginStatusUpdatedEvent += RefreshSlots;
        GameFacebookState.friendPlayersUpdatedEvent += RefreshSlots;
    }

    void OnEnable() {
        Show();
    }

    void OnDestroy() {
        GameFacebookManager.loginStatusUpdatedEvent -= RefreshSlots;
        GameFacebookState.friendPlayersUpdatedEvent -= RefreshSlots;
    }

    void RefreshSlots() {
        // Events that arrive while the board is hidden are skipped, and OnEnable rebuilds the
        // board later.
        if (gameObject.activeInHierarchy) {
            Show();
        }
    }

    /// <summary>
    /// A show request becomes a hide of the slots when logged out, with the hint shown in their
    /// place, while hide requests pass straight through.
    /// </summary>
    protected override void Toggle(bool doShow) {
        if (doShow) {
            var shouldShow = GameFacebookManager.isLoggedIn;
            base.Toggle(shouldShow);
            _facebookConnectHintGO.SetActive(!shouldShow);
            if (shouldShow) {
                Reset();
            }
        } else {
            base.Toggle(doShow);
        }
    }

    void Reset() {
        // Slots are reused by index in descending score order, so scores 50 and 80 give 80 rank 1
        // and 50 rank 2.
        var infos = GameFacebookState.meAndFriendPlayers;
        for (int i = 0, count = infos.Count; i < count; i++) {
            var info = infos[i];
            var slot = (UIFacebookLeaderboardSlot)GetSlot(i);
            slot.Set(i + 1, info);
            if (info.id == GameFacebookState.myId) {
                // The player's own slot is brought to the centre of the view.
                WaitAndCenterSlot(slot);
            }
        }
        // Trims the slots left over from a longer earlier list.
        RemoveUnusedSlots(infos.Count);
        ResetPosition(true);
    }
}
