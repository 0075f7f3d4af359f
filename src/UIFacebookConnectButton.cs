/*
 * Turns Facebook login on or off from one button and keeps its localized label matched to the
 * login status.
 */
using UnityEngine;
using CalriRio;

public class UIFacebookConnectButton : MonoBehaviour {
    const string TERM_BUTTON_CONNECT = "Connect";
    const string TERM_BUTTON_LOG_OUT = "Log Out";

    [SerializeField] UILabel _textLabel;

    void Awake() {
        // The handler is subscribed in Awake and removed in OnDestroy, so the label follows status
        // changes even while the button is disabled.
        GameFacebookManager.loginStatusUpdatedEvent += SetText;
    }

    void Start() {
        SetText();
    }

    void OnDestroy() {
        GameFacebookManager.loginStatusUpdatedEvent -= SetText;
    }

    void SetText() {
        if (GameFacebookManager.isLoggedIn) {
            LocalizeUtils.SetLocalizeText(_textLabel, TermCategory.Button, TERM_BUTTON_LOG_OUT);
        } else {
            LocalizeUtils.SetLocalizeText(_textLabel, TermCategory.Button, TERM_BUTTON_CONNECT);
        }
    }

    public void OnClick() {
        if (GameFacebookManager.isLoggedIn) {
            GameFacebookManager.Logout();
        } else {
            GameFacebookManager.Login();
        }
        // The label is refreshed right away, and it is refreshed again whenever the manager raises
        // its status event.
        SetText();        
    }
}
