/*
 * Reflects the music and sound settings with cross icons that show while a setting is off. The
 * buttons pass clicks to SettingManager and to the leaderboard and achievement screens. Start
 * applies the current values so the crosses are right before any toggle event arrives.
 */
using UnityEngine;
using CalriRio;

public class UIMenuSettings : MonoBehaviour
{
    [SerializeField] private GameObject _musicCrossGO;
    [SerializeField] private GameObject _sfxCrossGO;
    [SerializeField] private GameObject _achievementGO;

    void Awake()
    {
        SettingManager.musicToggledEvent += ToggleMusic;
        SettingManager.soundToggledEvent += ToggleSfx;
    }

    void OnDestroy()
    {
        SettingManager.musicToggledEvent -= ToggleMusic;
        SettingManager.soundToggledEvent -= ToggleSfx;
    }

    void Start()
    {
        // The icons take the stored settings here; after that, SettingManager's toggle events keep
        // them in step.
        ToggleMusic(SettingManager.isMusicEnabled);
        ToggleSfx(SettingManager.isSoundEnabled);
    }

    void ToggleMusic(bool isEnabled)
    {
        // The cross is the inverse of the setting: it is visible exactly when music is disabled.
        _musicCrossGO.SetActive(!isEnabled);
    }

    void ToggleSfx(bool isEnabled)
    {
        _sfxCrossGO.SetActive(!isEnabled);
    }

    public void OnSfxClick()
    {
        // Only flips the setting; the icon changes when soundToggledEvent comes back through
        // ToggleSfx.
        SettingManager.ToggleSound();
    }

    public void OnMusicClick()
    {
        SettingManager.ToggleMusic();
    }

    public void OnLeaderboardsClick()
    {
        LeaderboardManager
            .ShowPlayGameCenterLeaderboard(0);
    }

    public void OnAchievementsClick()
    {
        AchievementManager.ShowPlayGameCenterAchievements();
    }

    public void OnSettingsClick()
    {
        SettingManager.ToggleUI(true);
    }
}
