/*
 * Friend-picker slot that fills in the player, then records its owning list.
 */
using CalriRio;
using UnityEngine;

public class UIFacebookSelectFriendSlot : UIFacebookPlayerSlot {
    public void Set(UIFacebookSelectFriends selectRequests, GameFacebookPlayer player) {
        Set(player);
        _scrollSelectableSlots = selectRequests;
    }
}
