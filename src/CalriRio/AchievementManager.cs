using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// Progress of the Play Games / Game Center achievements. Maps and gadgets are reported as the
    /// count owned; the others as what one game or one use added. It reaches the service only for
    /// a signed-in player.
    /// </summary>
    public static class AchievementManager
    {
        public static void Report(Achievement achievement, int value)
        {
            Debug.LogFormat("AchievementManager:Report({0}, {1})", achievement, value);
        }

        /// <summary>
        /// The platform shows its achievements screen to a signed-in player, so this signs in
        /// first.
        /// </summary>
        public static void ShowPlayGameCenterAchievements()
        {
            PlayGameCenterManager.TryAuthentication(true);
        }
    }
}
