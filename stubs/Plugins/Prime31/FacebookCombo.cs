// Stand-in for Prime31's cross-platform Facebook wrapper (Facebook sign-in not available here): no session is ever valid and every login fails.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Login calls fail through FacebookManager.loginFailedEvent on a later frame via
    /// P31Dispatcher, never within the call itself, unlike Prime31, which opens Facebook sign-in.
    /// </summary>
    public static class FacebookCombo
    {
        public static void init()
        {
        }

        public static bool isSessionValid()
        {
            return false;
        }

        public static string getAccessToken()
        {
            return string.Empty;
        }

        public static string getAppLaunchUrl()
        {
            return string.Empty;
        }

        public static List<object> getSessionPermissions()
        {
            return new List<object>();
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            FailLogin();
        }

        public static void loginWithPublishPermissions(string[] permissions)
        {
            FailLogin();
        }

        public static void logout()
        {
        }

        /// <summary>No Facebook app or session here: the dialog does not open.</summary>
        public static void showFacebookShareDialog(FacebookShareContent content)
        {
            Debug.LogWarning("FacebookCombo:showFacebookShareDialog - not logged in, nothing shared");
        }

        public static void showGameRequestDialog(FacebookGameRequestContent content)
        {
            Debug.LogWarning("FacebookCombo:showGameRequestDialog - not logged in, no request sent");
        }

        static void FailLogin()
        {
            P31Dispatcher.Later(() => FacebookManager.OnLoginFailed(new P31Error("Facebook sign-in is not available") { domain = "com.facebook.sdk" }));
        }
    }
}
