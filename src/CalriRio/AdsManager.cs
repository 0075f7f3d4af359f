using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
    /// <summary>
    /// Rewarded videos and interstitials. No ad network is linked into this build, so no video is
    /// ever ready: a video asked for answers "not watched" through its callback. Removing the ads
    /// (a purchase) and the videos owed with "watch later" are kept in PlayerPrefs.
    /// </summary>
    public static class AdsManager
    {
        private const string PREF_REMOVED_AD = "RemovedAd";
        private const string PREF_WATCH_LATER_COUNT = "WatchRewardedVideoLaterCount";

        // No ad network loads videos in this build.
        private static bool _hasLoadedVideo = false;

        /// <summary>
        /// Raised with the new availability when an ad network reports a change.
        /// </summary>
        public static event UnityAction<bool> rewardedVideoAvailabilityUpdatedEvent;

        public static bool removedAd
        {
            get { return PlayerPrefs.GetInt(PREF_REMOVED_AD, 0) == 1; }
        }

        public static int watchRewardedVideoLaterCount
        {
            get { return PlayerPrefs.GetInt(PREF_WATCH_LATER_COUNT, 0); }
            private set { PlayerPrefs.SetInt(PREF_WATCH_LATER_COUNT, Mathf.Max(0, value)); }
        }

        /// <summary>
        /// The player allows rewarded videos in the settings.
        /// </summary>
        public static bool isRewardedVideoEnabled
        {
            get { return SettingManager.isVideoAdsEnabled; }
        }

        /// <summary>
        /// A video is loaded and may be shown. Without an ad network there is none.
        /// </summary>
        public static bool isRewardedVideoAvailable
        {
            get { return isRewardedVideoEnabled && _hasLoadedVideo; }
        }

        public static bool IsRewardedVideoAvailable(params AdTag[] adTags)
        {
            return isRewardedVideoAvailable;
        }

        /// <summary>
        /// Shows a rewarded video: onWatched runs when it was watched to the end, onNotWatched when
        /// it was skipped or none could be shown.
        /// </summary>
        public static void ShowRewardedVideo(AdTag adTag, UnityAction onWatched, UnityAction onNotWatched = null)
        {
            if (!isRewardedVideoAvailable)
            {
                Debug.LogFormat("AdsManager:ShowRewardedVideo({0}) - No rewarded video available.", adTag);
                if (onNotWatched != null) onNotWatched();
                return;
            }
            if (onWatched != null) onWatched();
        }

        public static void ShowInterstitial()
        {
            if (removedAd)
            {
                return;
            }
            Debug.Log("AdsManager:ShowInterstitial - No interstitial available.");
        }

        public static void RemoveAds()
        {
            PlayerPrefs.SetInt(PREF_REMOVED_AD, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The player took a reward now and owes a video, shown at the next chance.
        /// </summary>
        public static void SetWatchRewardedVideoLater()
        {
            watchRewardedVideoLaterCount++;
        }

        /// <summary>
        /// Shows one owed video when one is ready; the debt stays until a video is watched.
        /// </summary>
        public static void CheckWatchRewardedVideoLater()
        {
            if (watchRewardedVideoLaterCount <= 0 || !isRewardedVideoAvailable)
            {
                return;
            }
            ShowRewardedVideo(AdTag.Default, () => watchRewardedVideoLaterCount--);
        }
    }
}
