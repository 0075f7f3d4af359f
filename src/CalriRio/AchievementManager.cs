using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// Progress of the Play Games / Game Center achievements, kept in PlayerPrefs. Maps and gadgets
    /// are reported as the count owned; the others as what one game or one use added.
    /// </summary>
    public static class AchievementManager
    {
        private const string PREF_ACHIEVEMENT = "Achievement";

        public static void Report(Achievement achievement, int value)
        {
            string key = PREF_ACHIEVEMENT + achievement;
            int progress = PlayerPrefs.GetInt(key, 0);
            switch (achievement)
            {
                case Achievement.Maps:
                case Achievement.Gadgets:
                    progress = Mathf.Max(progress, value);
                    break;
                default:
                    progress += value;
                    break;
            }
            PlayerPrefs.SetInt(key, progress);
            Debug.LogFormat("AchievementManager:Report({0}) - progress={1}", achievement, progress);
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
