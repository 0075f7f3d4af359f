/*
 * A single announcement popup reached through static methods. Show fills the title, message and
 * confirm labels on the instance that woke last, stores the confirm callback and opens the popup.
 * Clicking confirm runs the callback and closes it. Calls made while no instance exists do
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIAnnouncement : UIBase {
    private static UIAnnouncement _instance;
	
    //// VARIABLES ////
    [SerializeField] private UILabel _titleLabel;
    [SerializeField] private UILabel _messageLabel;
    [SerializeField] private UILabel _confirmLabel;
    private static UnityAction confirmAction = null;

    /////// UNITY METHODS //////
    private void Awake() {
        _instance = this;
    }
    
	/////// PUBLIC METHODS //////
    public static void ShowRateUs(UnityAction confirmCallBack = null) {
        // The rate-us variant fills all three labels from localized menu and settings terms.
        Show(LocalizeUtils.Localize(TermCategory.Menu, "King's Letter"), LocalizeUtils.Localize(TermCategory.Menu, "Rate Us Description"), LocalizeUtils.Localize(TermCategory.Setting, "Rate Us"), confirmCallBack);
    }

    public static void Show(string title, string message, string confirmText, UnityAction confirmCallBack = null) {
        if(_instance != null) _instance.SetAnnouncement(title, message, confirmText, confirmCallBack);
    }

    private void SetAnnouncement(string title, string message, string confirmText, UnityAction confirmCallBack = null) {
        _titleLabel.text = title;
        _messageLabel.text = message;
        _confirmLabel.text = confirmText;
        // The callback is static and replaced on every show, so only the latest one runs; passing
        // null clears any earlier callback.
        confirmAction = confirmCallBack;
		
		Toggle(true);
    }

    public void OnConfirmClick() {
        // The callback runs before the popup closes.
        confirmAction?.Invoke();
        Toggle(false);
    }
}
