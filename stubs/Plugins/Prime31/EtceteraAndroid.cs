// Stand-in for Prime31's Etcetera Android plug-in (device features not available here): a device with nothing granted, no share sheet and no store.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        static readonly HashSet<string> s_Denied = new HashSet<string>();

        public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string pathToImage)
        {
            Debug.LogFormat("EtceteraAndroid:shareWithNativeShareIntent - no share sheet on this device: subject={0}, image={1}", subject, pathToImage);
        }

        public static bool checkSelfPermission(string permission)
        {
            return false;
        }

        /// <summary>As Android: true once a request for the permission was denied.</summary>
        public static bool shouldShowRequestPermissionRationale(string permission)
        {
            return s_Denied.Contains(permission);
        }

        /// <summary>Every permission asked for is denied.</summary>
        public static void requestPermissions(string[] permissions)
        {
            foreach (string permission in permissions)
            {
                s_Denied.Add(permission);
            }
            Debug.LogFormat("EtceteraAndroid:requestPermissions - denied: {0}", string.Join(", ", permissions));
        }

        public static void openReviewPageInPlayStore()
        {
            Debug.Log("EtceteraAndroid:openReviewPageInPlayStore - no store on this device");
        }

        /// <summary>The native rate-this-app prompt; this device shows none.</summary>
        public static void askForReviewNow(string title, string message)
        {
            Debug.LogFormat("EtceteraAndroid:askForReviewNow - no review prompt on this device: {0}", title);
        }
    }
}
