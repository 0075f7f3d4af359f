/*
 * Drives the settings panel. Labels mirror music, sound, notification, video ad and graphics
 * state, and buttons forward clicks to the managers that own that state. Those managers raise
 * events, and the handlers here only redraw labels, so a click updates the screen through that
 * round trip. Awake attaches the handlers and prunes platform- and language-specific buttons,
 * Start fills the labels from current values, and OnDestroy detaches every handler that Awake
 * added.
 */
using UnityEngine;
using CalriRio;

public class UISettings : UIBase {

	/// <summary>
	/// These pass through LocalizeUtils.Localize, so the On and Off text shown depends on the
	/// current language.
	/// </summary>
	const string TEXT_ON = "On";
	const string TEXT_OFF = "Off";

    [SerializeField]
    protected UILabel _musicToggleLabel;

    [SerializeField]
    protected UILabel _soundToggleLabel;

    [SerializeField]
    protected UILabel _graphicsToggleLabel;

    [SerializeField]
    protected GameObject _lowerGraphicsButtonGO;

    [SerializeField]
    protected GameObject _higherGraphicsButtonGO;

    [SerializeField]
    protected UILabel _notificationToggleLabel;

    [SerializeField]
    protected UILabel _videoAdsToggleLabel;

    [SerializeField]
    protected UILabel _versionLabel;

    [SerializeField]
    protected GameObject _settingsGO;

    [SerializeField]
    protected GameObject _languageGO;
    
    [SerializeField]
    protected GameObject _creditsGO;

    [SerializeField]
    protected UIGrid _grid;

    [SerializeField]
    protected GameObject[] _iosGOs;

    [SerializeField]
    protected GameObject[] _androiGOs;

    [SerializeField]
    protected GameObject _redeemButtonGO;

    [SerializeField]
    protected GameObject _creditButtonGO;
    
    [SerializeField]
    protected GameObject _playGameCenterButtonGO;

    [SerializeField]
    protected GameObject _playGameCenterHintGO;

    void Awake()
    {
        SettingManager.uiToggledEvent += Toggle;
        SettingManager.graphicsQualityChangedEvent += ToggleQualitySettings;
        NotificationLocalManager.toggledEvent += ToggleNotification;
        SettingManager.videoAdsToggledEvent += ToggleVideoAds;
        SettingManager.musicToggledEvent += ToggleMusic;
        SettingManager.soundToggledEvent += ToggleSound;

        // Application.version is prefixed with v, so 1.2.0 shows as v1.2.0.
        _versionLabel.text = "v"+Application.version;

        // disable ios gameobjects
        foreach (GameObject go in _iosGOs)
        {
            // These objects are destroyed rather than hidden, so they cannot be reactivated while
            // the panel exists.
            Destroy(go);
        }

        // enable android gameobjects
        foreach (GameObject go in _androiGOs)
        {
           // No platform check wraps these loops, so they run on every build.
           go.SetActive(true);
        }

        // disable credit button for Chinese languages
        if (LocalizeUtils.currentLanguage == Language.ChineseSimplified || LocalizeUtils.currentLanguage == Language.ChineseTraditional)
        {
            Destroy(_creditButtonGO);
        }
    }

	// Use this for initialization
	void Start () {
        // The events report only changes, so Start reads each current value once to fill the
        // labels before any change arrives.
        ToggleQualitySettings(SettingManager.currentGraphicsSetting);
        ToggleNotification(NotificationLocalManager.isEnabled);
        ToggleVideoAds(AdsManager.isRewardedVideoEnabled);
        ToggleMusic(SettingManager.isMusicEnabled);
        ToggleSound(SettingManager.isSoundEnabled);

        // The redeem button appears only when the remote key redeem_button is true, and it
        // defaults to false when the key is absent. Setting repositionNow makes the NGUI grid lay
        // out its children again, so the newly active button gets a slot.
        if (RemoteSettings.GetBool("redeem_button", false))
        {
            _redeemButtonGO.SetActive(true);
            _grid.repositionNow = true;
        }
	}

    void OnDestroy()
    {
        // The events are static, so a handler left attached would keep calling into a destroyed
        // panel.
        SettingManager.uiToggledEvent -= Toggle;
        SettingManager.graphicsQualityChangedEvent -= ToggleQualitySettings;
        NotificationLocalManager.toggledEvent -= ToggleNotification;
        SettingManager.videoAdsToggledEvent -= ToggleVideoAds;
        SettingManager.musicToggledEvent -= ToggleMusic;
        SettingManager.soundToggledEvent -= ToggleSound;
    }

    /// <summary>
    /// This only forwards to UIBase. It is the handler that SettingManager.uiToggledEvent calls to
    /// show or hide the panel.
    /// </summary>
    protected override void Toggle(bool isShown = true)
    {
        base.Toggle(isShown);
    }

    void ToggleMusic(bool isOn)
    {
		_musicToggleLabel.text = LocalizeUtils.Localize(TermCategory.Setting, isOn?TEXT_ON:TEXT_OFF);
    }

    void ToggleSound(bool isOn)
    {
		_soundToggleLabel.text = LocalizeUtils.Localize(TermCategory.Setting, isOn?TEXT_ON:TEXT_OFF);
    }

    void ToggleQualitySettings(SettingManager.GraphicsSetting qualitySetting)
    {
		// The enum value itself is passed as the localization term, so each GraphicsSetting member
		// needs a matching entry.
		_graphicsToggleLabel.text = LocalizeUtils.Localize(TermCategory.Setting, qualitySetting);
    }

    void ToggleNotification(bool isOn)
    {
		_notificationToggleLabel.text = LocalizeUtils.Localize(TermCategory.Setting, isOn?TEXT_ON:TEXT_OFF);
    }

    void ToggleVideoAds(bool isOn)
    {
		_videoAdsToggleLabel.text = LocalizeUtils.Localize(TermCategory.Setting, isOn?TEXT_ON:TEXT_OFF);
    }

    // Button click handler: Music On/Off
    public void OnMusicClick()
    {
        // The label is not set here. It changes when SettingManager raises musicToggledEvent and
        // ToggleMusic runs.
        SettingManager.ToggleMusic();
    }

    // Button click handler: Sound On/Off
    public void OnSfxClick()
    {
        SettingManager.ToggleSound();
    }

    // Button click handler: Notification On/Off
    public void OnNotificationClick()
    {
        NotificationLocalManager.Toggle();
    }

    // Button click handler: Languages
    public void OnLanguageClick()
    {
        // The language view replaces the main view, whereas the credits view appears over it
        // without hiding _settingsGO.
        _settingsGO.SetActive(false);
        _languageGO.SetActive(true);
    }

    public void OnLanguageBackClick()
    {
        _settingsGO.SetActive(true);
        _languageGO.SetActive(false);
    }

    // Button click handler: Graphics quality
    public void OnGraphicsQualityClick()
    {
        SettingManager.ToggleGraphicsQuality();
    }

    public void OnLowerGraphicsQualityClick()
    {
        SettingManager.SetLowerGraphicsQuality();
    }

    public void OnHigherGraphicsQualityClick()
    {
        SettingManager.SetHigherGraphicsQuality();
    }

    // Button click handler: Restore purchase
    public void OnRestorePurchaseClick()
    {
        BillingManager.RestorePurchases();
    }

    // Button click handler: Video ads On/Off
    public void OnVideoAdsClick()
    {
        SettingManager.ToggleVideoAds();
    }

    // Button click handler: Review
    public void OnReviewClick()
    {
        GL.Clear(true, true, Color.white);
        GL.Flush();
        EtceteraComboManager.OpenReviewPage(false);
    }

    // Button click handler: Terms
    public void OnTermsClick()
    {
        // The URL is itself a localized term, so the terms and privacy links can differ by
        // language.
        Application.OpenURL(LocalizeUtils.Localize(TermCategory.Setting,"LINK_TERMS"));
    }

    // Button click handler: Privacy
    public void OnPrivacyClick()
    {
        Application.OpenURL(LocalizeUtils.Localize(TermCategory.Setting, "LINK_PRIVACY"));
    }

    // Button click handler: Redeem
    public void OnRedeemClick()
    {
        RedeemCodesManager.Show();
    }

    // Button click handler: Login Play Game Center
    public void OnLoginPlayGameCenterClick()
    {
        PlayGameCenterManager.TryAuthentication(true);
    }

    // Button click handler: Load Play Game Center Game Save button
    public void OnLoadGameSaveClick()
    {
        GameSaveManager.LoadPlayGameCenterGameSave();
    }

    public void OnLeaderboardsClick()
    {
        LeaderboardManager.ShowPlayGameCenterLeaderboard(PlayGameCenterManager.Leaderboard.BestMapCompleted);
    }

    public void OnAchievementsClick()
    {
        AchievementManager.ShowPlayGameCenterAchievements();
    }

    public void OnCreditsClick()
    {
        _creditsGO.SetActive(true);
    }

    public void OnCreditsBackClick()
    {
        _creditsGO.SetActive(false);
    }

    public void OnVersionClick()
    {
        // Tapping the version label is a second route to redeem codes. It is gated by
        // redeem_enabled, separately from the redeem_button key that shows the visible button.
        bool isEnabled = RemoteSettings.GetBool("redeem_enabled", false);

        if (isEnabled)
        {
            RedeemCodesManager.CheckShow();
        }
    }

    public override void OnBackClick()
    {
        // Back closes an open sub-view first, checking languages before credits, and leaves the
        // panel through UIBase only when neither is active.
        if (_languageGO.activeSelf)
        {
            OnLanguageBackClick();
        }
        else if(_creditsGO.activeSelf)
        {
            OnCreditsBackClick();
        }
        else
        {
            base.OnBackClick();
        }
    }
}
