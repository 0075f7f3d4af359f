/*
 * Opens the friend picker for asking friends for requests when clicked.
 */
using CalriRio;
using UnityEngine;

public class UIFacebookAskForRequestsButton : MonoBehaviour {
    public void OnClick() {
        GameFacebookManager.ShowSelectFriendsAskForRequestUI();
    }
}
