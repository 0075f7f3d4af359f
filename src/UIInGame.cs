/*
 * Runs the in-game HUD: wave and house HP labels, game speed, the gold rush tower counter, the
 * coin label, a start-wave button with a cooldown fill, and a pause panel with a screenshot behind
 * it. Awake stores the instance used by the static helpers and subscribes to manager events, which
 * OnDestroy removes one for one. CheckToggle shows the panel only for State.Game. Pause, resume
 * and exit confirmation pair panel changes with GameSpeedManager calls.
 */
using UnityEngine;

public class UIInGame : UIBase
{
    /// <summary>
    /// Set to the last instance that ran Awake; most static helpers reach the serialized fields
    /// through it and do nothing while it is null.
    /// </summary>
    static UIInGame _instance;

    [SerializeField] GameObject _topLeftGO = null;
    [SerializeField] GameObject _startWaveButtonGO = null;
    [SerializeField] GameObject _progressBarGO = null;
    [SerializeField] GameObject _homeBtnGO = null;
    [SerializeField] GameObject _pauseBtnGO = null;
    [SerializeField] UILabel _waveLabel = null;
    [SerializeField] UILabel _hpLabel = null;
    [SerializeField] UISprite _houseHPFillSprite = null;
    [SerializeField] UISprite _startWaveCooldownFillSprite = null;
    [SerializeField] GameObject _coinLabelGO = null;
    [SerializeField] UILabel _goldRushTowerCountLabel = null;

    [SerializeField] UILabel _gameSpeedLabel = null;

    [SerializeField] GameObject _pauseGO = null;
    [SerializeField] GameObject _whaleWheelGO = null;
    [SerializeField] GameObject _screenshotBoarderGO = null;
    [SerializeField] UITexture _screenshotBoarderTexture = null;
    [SerializeField] UITexture _screenshotTexture = null;


    //----------------    MONOBEHAVIOR FUNCTION ----------------	
    void Awake()
    {
        _instance = this;
        StateManager.stateChangedEvent += CheckToggle;

        GameManager.gameStartedEvent += OnGameStarted;
        GameManager.gameEndedEvent += HideTopLeftButton;

        GameSpeedManager.gameSpeedChangedEvent += OnGameSpeedChanged;

        WaveManager.waveChangedEvent += SetWaveCount;
        House.hpUpdatedEvent += SetHP;

        GoldRushManager.uiToggledEvent += OnGoldRushToggled;
        GoldRushManager.towerCountUpdateEvent += SetGoldRushTowerCount;
        GoldRushManager.waveUpdatedEvent += SetWaveCount;
        // The panel starts hidden until a state change reports State.Game.
        Toggle(false);

        // resize screenshot boarder 
        _screenshotBoarderTexture.width = Mathf.RoundToInt(_screenshotBoarderTexture.height * UIUtils.screenRatio);
        // The screenshot texture gets the same rounded, ratio-based width, so a height of 600 at
        // ratio 1.5 gives 900.
        _screenshotTexture.width = Mathf.RoundToInt(_screenshotTexture.height * UIUtils.screenRatio);
    }


    void OnDestroy()
    {
        StateManager.stateChangedEvent -= CheckToggle;

        GameManager.gameStartedEvent -= OnGameStarted;
        GameManager.gameEndedEvent -= HideTopLeftButton;

        GameSpeedManager.gameSpeedChangedEvent -= OnGameSpeedChanged;

        WaveManager.waveChangedEvent -= SetWaveCount;
        House.hpUpdatedEvent -= SetHP;

        GoldRushManager.uiToggledEvent -= OnGoldRushToggled;
        GoldRushManager.towerCountUpdateEvent -= SetGoldRushTowerCount;
        GoldRushManager.waveUpdatedEvent -= SetWaveCount;
    }
    //---------------------------------------------------------



    void CheckToggle(State state)
    {
        Toggle(state == State.Game);
    }


    protected override void Toggle(bool doShow)
    {
        // When hiding, nothing below runs, so the top-left group, coin label and counter keep
        // their own active flags.
        base.Toggle(doShow);
        if (doShow)
        {
            ToggleTopLeft(true);
            ToggleCoinLabel(true);
            ToggleGoldRushTowerCounter(GoldRushManager.isOn);

            // The start-wave button stays hidden during tutorials and gold rush.
            if (!TutorialManager.isRunningATutorial && !GoldRushManager.isOn)
            {
                ToggleStartWaveButton(true);
            }
        }
    }

    void OnGameStarted()
    {
        // The whale wheel shows only in the Whale world outside dungeons, and the wave label stays
        // empty until the first wave event.
        _whaleWheelGO.SetActive(WorldManager.currentWorldType == WorldType.Whale && !DungeonManager.isInDungeon);

        _waveLabel.text = string.Empty;
    }


    void OnGameSpeedChanged(float speedAmount)
    {
        _gameSpeedLabel.text = string.Format("x{0}", speedAmount);
    }

    void SetWaveCount(int currentWave, int maxWaves)
    {
        string temp = maxWaves.ToString();
        // int.MaxValue marks an endless wave count, so wave 3 of int.MaxValue reads 3/∞.
        if (maxWaves == int.MaxValue)
            temp = "∞";

        _waveLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Game, "Wave: {0}", string.Format("{0}/{1}", currentWave, temp));

        // Any wave update hides the start-wave button and stops its cooldown polling.
        ToggleStartWaveButton(false);
    }


    void SetHP(int hp, int maxHp)
    {
        // Multiplying by 1f forces float division, so 30 of 120 gives 0.25 rather than integer 0;
        // with maxHp 0 the result is infinity or NaN instead of an exception.
        _houseHPFillSprite.fillAmount = 1f * hp / maxHp;
        _hpLabel.text = string.Format("{0}/{1}", hp, maxHp);
    }

    void OnGoldRushToggled(bool isToggled)
    {
        if (isToggled)
        {
            _whaleWheelGO.SetActive(false);
        }
    }

    void SetGoldRushTowerCount(int towerCount, int maxTowerCount)
    {
        _goldRushTowerCountLabel.text = LocalizeUtils.Localize(TermCategory.Game, "Defense:") + string.Format("{0}/{1}", towerCount, maxTowerCount);
    }

    void ToggleStartWaveButton(bool show)
    {
        _startWaveButtonGO.SetActive(show);

        if (show)
        {
            // Polls the cooldown fill at once and then every 0.1 seconds; the string must match
            // the method's name exactly.
            InvokeRepeating("UpdateStartWaveButtonCooldown", 0f, 0.1f);
        }
        else
        {
            // CancelInvoke without a name stops every pending Invoke on this component, the
            // cooldown poll included.
            CancelInvoke();
        }
    }

    void UpdateStartWaveButtonCooldown()
    {
        _startWaveCooldownFillSprite.fillAmount = WaveManager.GetFirstWaveIncomingPercentage();
    }

    //================= EXTERNAL  =================	
    public static void DoToggle(bool doShow = true, bool isRushMap = false)
    {
        _instance.Toggle(doShow);

        // The top-left group and coin label are set again here so that hiding also hides them,
        // which Toggle alone does not do.
        DoToggleTopLeft(doShow);
        ToggleCoinLabel(doShow);
    }


    public static void DoToggleHomeButton(bool doShow = true)
    {
        if (_instance != null && _instance._homeBtnGO != null)
            _instance._homeBtnGO.SetActive(doShow);
    }


    public static void DoTogglePauseButton(bool doShow = true)
    {
        if (_instance != null && _instance._pauseBtnGO != null)
            _instance._pauseBtnGO.SetActive(doShow);
    }

    public static void DoToggleTopLeft(bool doShow = true)
    {
        if (_instance != null)
            _instance.ToggleTopLeft(doShow);
    }

    void HideTopLeftButton()
    {
        ToggleTopLeft(false);
    }

    void ToggleTopLeft(bool doShow)
    {
        if (_topLeftGO != null)
            _topLeftGO.SetActive(doShow);
    }

    public static void ToggleProgressBar(bool doShow = true)
    {
        if (_instance != null && _instance._progressBarGO != null)
            _instance._progressBarGO.SetActive(doShow);
    }

    public static void ToggleGoldRushTowerCounter(bool doShow = true)
    {
        if (_instance != null && _instance._goldRushTowerCountLabel != null)
            _instance._goldRushTowerCountLabel.gameObject.SetActive(doShow);
    }

    public static void ToggleCoinLabel(bool doShow = true)
    {
        if (_instance != null && _instance._coinLabelGO != null)
            _instance._coinLabelGO.SetActive(GoldRushManager.isOn == false && doShow);
    }

    public static void DoTogglePause(bool doShow = true)
    {
		if (_instance != null && _instance._pauseGO != null)
        {
            // Only a closed-to-open change takes a screenshot; calling again while open just keeps
            // the panel open.
            if (doShow && _instance._pauseGO.activeSelf == false)
            {
                _instance._screenshotBoarderGO.SetActive(true);
                // With ARKitManager on, the capture is asynchronous and the pause panel is
                // activated from the callback, so the return skips the SetActive at the end.
                if (ARKitManager.isOn)
                {
                    CalriRio.ScreenshotManager.CaptureFullscreen((Texture2D tex) =>
                    {
                        // An 8 by 8 result hides the screenshot border instead of showing the
                        // texture; the panel opens either way.
                        if (tex.width == 8 && tex.height == 8)
                        {
                            _instance._screenshotBoarderGO.SetActive(false);
                        }
                        else
                        {
                            _instance._screenshotTexture.mainTexture = tex;
                        }
                        _instance._pauseGO.SetActive(true);
                    });
                    return;
                }
                else
                    CalriRio.ScreenshotManager.CaptureCamera(true, (Texture2D tex) =>
                    {
                        _instance._screenshotTexture.mainTexture = tex;
                    });
            }
            _instance._pauseGO.SetActive(doShow);
        }
    }

    public override void OnBackClick()
    {
        // Back closes an open pause panel; while gold rush is on but not running it returns home;
        // otherwise it pauses.
        if (_pauseGO.activeSelf)
        {
            OnResumeClick();
        }
        else if (GoldRushManager.isOn && GoldRushManager.isRunning == false)
            GoldRushManager.BackToHome();
        else
        {
            OnPauseClick();
        }
    }

    //================= INTERNAL  =================	
    public void OnExitClick()
    {
        CalriRio.Message message;
        // Gold rush asks to forfeit the wave; otherwise the wording depends on dungeon or map.
        // Every route confirms through OnConfirmExit.
        if (GoldRushManager.isOn)
        {
            message = new CalriRio.Message();
            message.title = LocalizeUtils.Localize(TermCategory.Message, "Forfeit");
            message.content = LocalizeUtils.Localize(TermCategory.Message, "Are you sure to forfeit the current wave?");
            message.confirmCallback = OnConfirmExit;
            message.Show();
        }
        else
        {
            message = new CalriRio.Message();
            message.title = DungeonManager.isInDungeon ? LocalizeUtils.Localize(TermCategory.Dungeon, "Abort Dungeon") : LocalizeUtils.Localize(TermCategory.Message, "Exit Map");
            message.content = DungeonManager.isInDungeon ? LocalizeUtils.Localize(TermCategory.Dungeon, "Are you sure to abort current dungeon?") : LocalizeUtils.Localize(TermCategory.Message, "Are you sure to exit current map?");
            message.confirmCallback = OnConfirmExit;
            message.Show();
        }
        
    }

    public void OnPauseClick()
    {
        // The panel opens first, then time stops; resuming mirrors this order.
        DoTogglePause();
        GameSpeedManager.Pause();
    }

    public void OnResumeClick()
    {
        DoTogglePause(false);
        GameSpeedManager.Resume();
    }

    public void OnFastForwardClick()
    {
		GameSpeedManager.CycleSpeed();
	}

    public void OnReplayClick()
    {
    }

    public void OnPassGameClick()
    {
        // Forces three stars on the current map before ending the game.
        WorldManager.SetCurrentMapStarCount(3);
        GameManager.EndGame();
    }

    public void OnStartWaveClick()
    {
        WaveManager.StartNextWave();
        ToggleStartWaveButton(false);
    }
    //---------------------------------------------------------

    void OnConfirmExit()
    {
        // A running tutorial is aborted first, then the pause panel closes and speed resumes
        // before the house is destroyed.
        if (TutorialManager.isRunningATutorial)
            TutorialManager.AbortCurrentTutorial();

        DoTogglePause(false);
        GameSpeedManager.Resume();
        
        House.DestroyInstance(false);
    }

    void OnApplicationPause(bool paused)
    {
        // When the app returns to the foreground in the Game state with the HUD shown, the pause
        // panel opens.
        if (!paused && isShown && StateManager.Compare(State.Game))
        {
            OnPauseClick();
        }
    }
}
