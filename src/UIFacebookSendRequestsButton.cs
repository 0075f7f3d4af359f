/*
 * Opens the friend picker in send mode, listing only friends last sent energy at least 24 hours
 * ago.
 */
using System.Collections.Generic;
using CalriRio;
using UnityEngine;

public class UIFacebookSendRequestsButton : MonoBehaviour {
    void OnClick() {
        var friendsCanSendRequest = new List<GameFacebookPlayer>();
        foreach (var friend in GameFacebookState.friendPlayers) {
            // A friend sent energy 23 hours ago is left out.
            if (DateTimeUtils.GetHoursToNow(friend.lastSendRequestDateTime) >= 24) {
                friendsCanSendRequest.Add(friend);
            }
        }
        GameFacebookManager.ShowSelectFriendsUI(friendsCanSendRequest, FacebookSelectFriendMode.SendRequest);
    }
}
