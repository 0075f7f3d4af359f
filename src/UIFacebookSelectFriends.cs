/*
 * Friend picker opened through the manager's select-friends event, which passes a friend list and
 * a mode. It shows one selectable slot per friend, a hint when the list is empty, and a title and
 * button that match the mode. Confirming sends one game request to every selected friend, either
 * giving energy or asking for it, then closes the picker.
 */
using System.Collections.Generic;
using UnityEngine;
using CalriRio;
using Prime31;

public class UIFacebookSelectFriends : UIScrollSelectableSlots {
    [SerializeField] GameObject _noFriendHintGO;
    [SerializeField] GameObject _noFriendToSendHintGO;
    [SerializeField] GameObject _bottomBarGO;
    [SerializeField] UILabel _titleLabel;
    [SerializeField] UILabel _buttonLabel;
    [SerializeField] UISprite _buttonSprite;
    FacebookSelectFriendMode _mode;
    void Awake() {
        GameFacebookManager.selectFriendsUIShownEvent += Show;
    }

    void OnDestroy() {
        GameFacebookManager.selectFriendsUIShownEvent -= Show;
    }

    void Show(List<GameFacebookPlayer> friendInfos, FacebookSelectFriendMode mode) {
        base.Show();
        // The bottom bar with the confirm button shows only when there are friends to pick.
        _bottomBarGO.SetActive(friendInfos.Count > 0);

        _noFriendHintGO.SetActive(false);
        _noFriendToSendHintGO.SetActive(false);
        // An empty list shows one of two hints. One is for no stored friends at all; the other is
        // for friends who exist but were left out of the given list.
        if (friendInfos.Count <= 0) {
            if (GameFacebookState.friendPlayers.Count == 0) {
                _noFriendHintGO.SetActive(true);
            } else {
                _noFriendToSendHintGO.SetActive(true);
            }
        }

        // The mode is kept for OnConfirmClick.
        _mode = mode;
        switch(mode) {
            case FacebookSelectFriendMode.SendRequest:
                _titleLabel.text = LocalizeUtils.Localize(TermCategory.Social, "Send Energies");
                _buttonLabel.text = LocalizeUtils.Localize(TermCategory.Button, "Send");
                _buttonSprite.spriteName = "energy";
                _buttonSprite.MakePixelPerfectFixHeight(60);
                break;
            case FacebookSelectFriendMode.AskForRequest:
                _titleLabel.text = LocalizeUtils.Localize(TermCategory.Social, "Ask Energies");
                _buttonLabel.text = LocalizeUtils.Localize(TermCategory.Button, "Ask");
                _buttonSprite.spriteName = "energy";
                _buttonSprite.MakePixelPerfectFixHeight(60);
                break;
        }
        // Slots are reused by index, and extras are removed after the loop.
        for (int i = 0, count = friendInfos.Count; i < count; i++) {
            var info = friendInfos[i];
            var slot = (UIFacebookPlayerSlot) GetSlot(i);
            slot.Set(this, info);
        }
        RemoveUnusedSlots(friendInfos.Count);
        ResetPosition(false);
    }

    public override void OnConfirmClick() {
        // Collects the selected friend ids. In send mode it also stamps each friend's last-send
        // time with now, which the send button checks against 24 hours.
        var toWriteToPrefs = new List<string>();
        foreach (var slot in _slots) {
            var friendSlot = (UIFacebookPlayerSlot) slot;
            if (!friendSlot.isSelected) continue;
            toWriteToPrefs.Add(friendSlot.player.id);
            
            if (_mode == FacebookSelectFriendMode.SendRequest)
                friendSlot.player.lastSendRequestDateTime = DateTimeUtils.Now();
        }
        if (toWriteToPrefs.Count > 0) {
            // Only send mode saves the friends, writing the new timestamps before the request goes
            // out.
            if (_mode == FacebookSelectFriendMode.SendRequest) {
                GameFacebookState.WriteFriendPlayers();
                GameFacebookManager.SendGameRequest(
                    LocalizeUtils.Localize(TermCategory.Social, "Send Energies"),
                    LocalizeUtils.Localize(TermCategory.Social, "Hey! Here's a energy!"),
                    toWriteToPrefs,
                    FacebookGameRequestActionType.SendEnergy);
            } else {
                GameFacebookManager.SendGameRequest(
                    LocalizeUtils.Localize(TermCategory.Social, "Request Energies"),
                    LocalizeUtils.Localize(TermCategory.Social, "Hey! Can you send me some energies?"),
                    toWriteToPrefs,
                    FacebookGameRequestActionType.AskEnergy);
            }
        }
        // Closes the picker even when nothing was selected.
        Hide();
    }
}
