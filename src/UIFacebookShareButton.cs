/*
 * Posts the screenshot with its context and tag to Facebook behind a loading overlay. It can also
 * hide itself when the player is logged out.
 */
using CalriRio;
using UnityEngine;

public class UIFacebookShareButton : UIShareButton {
    [SerializeField] bool _hideIfNotLoggedIn;
    protected bool _isCancelled;

    protected override void OnEnable() {
        // With the flag off, the button shows whatever the login state.
        if (_hideIfNotLoggedIn && !GameFacebookManager.isLoggedIn) {
            Hide();
        } else {
            base.OnEnable();
        }
    }

    protected override void PostImage() {
        // Cleared on each post so a cancel from an earlier share can't suppress this result.
        _isCancelled = false;
        // The overlay's cancel callback only sets the flag. The post carries on, but its result is
        // then ignored.
        Loading.Toggle(true, LocalizeUtils.Localize(TermCategory.Social, "Sharing"), OnPostImageCancel);
        GameFacebookManager.PostImage(ScreenshotManager.filePath, 
            string.Format("{0}\n\n{1}", _context, _tag), OnPostImageComplete);
    }

    protected override void SimulatePostImageComplete() {
        base.SimulatePostImageComplete();
        Loading.Hide();
    }

    void OnPostImageComplete(string error, object result) {
        // After a cancel, neither the failure message nor the success handling runs. The overlay
        // is hidden either way.
        if (!_isCancelled) {
            if (error != null) {
                Debug.LogWarningFormat("UIFacebookShareButton:OnPostImageComplete - Error={0}", error);
                new Message {
                    title = LocalizeUtils.Localize(TermCategory.Social, "Share Failed"),
                    content = LocalizeUtils.Localize(TermCategory.Message, "Please check your Internet connection and try again.")
                }.Show();
            } else {
                Debug.LogFormat("UIFacebookShareButton:OnPostImageComplete - Succeed: result=");
                DebugUtils.Log(result);
                base.OnPostImageComplete();
                // The share is sent to analytics only after the base success handling.
                GameAnalyticsManager.ShareFacebook();
            }
        }
        Loading.Hide();
    }

    void OnPostImageCancel() {
        _isCancelled = true;
    }
}
