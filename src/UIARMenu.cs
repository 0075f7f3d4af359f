/*
 * Controls the AR menu buttons. It destroys itself in Awake when the device lacks AR support.
 * Otherwise it listens to AR, mapper, game and state events and switches single buttons on and off
 * through small null-checked helpers. The AR mode button comes first, then the generate button
 * once a plane is selected or blocks start, then the reset, scale and play buttons once cube
 * generation completes. Entering the pre-game hides the menu, and leaving it or ending a game
 * brings the completed-map buttons back while a plane is still selected.
 */
using UnityEngine;

public class UIARMenu : UIBase
{
    [SerializeField]
    GameObject _arModeButtonGO;
    [SerializeField]
    GameObject _arButtonMaskGO;
    [SerializeField]
    GameObject _lockButtonGO;
    [SerializeField]
    GameObject _scalerSliderGO;
    [SerializeField]
    GameObject _arInGamePanelGO;
    [SerializeField]
    UILabel _arModeLabel;
    [SerializeField]
    UILabel _scaleLabel;
    [SerializeField]
    UISlider _scaleSlider;
    [SerializeField]
    GameObject _generateARMapButtonGO;
    [SerializeField]
    GameObject _resetMapButtonGO;
    [SerializeField]
    GameObject _playGameButtonGO;
    [SerializeField]
    float _rotationSpeed = 50;

    bool _isARModeUnlocked
    {
        // AR mode unlocks only once more maps are cleared than the unlock constant, so an equal
        // count keeps it locked.
        get { return HometownManager.unlockedMapCount > Constants.UNLOCK_AR_MODE_AT_MAP; }
    }

    void Awake()
    {
        if ((ARKitManager.arSupported == false))
        {
            Debug.Log("UIARMenu:Awake - AR not supported, destroying AR menu.");
            Destroy(gameObject);
            // Returning here skips every subscription, and removing handlers that were never added
            // in OnDestroy has no effect.
            return;
        }
        ARKitManager.arToggledEvent += ToggleARMode;
        ARKitManager.planeSelectedEvent += OnPlaneSelected;
        RealityMapper.blockGenerationStartedEvent += ShowBlockGenerationMenu;
        RealityMapper.cubeGenerationCompletedEvent += OnCompletedCubeGeneration;
        RealityMapper.generationInterruptedEvent += Reset;
        MapContainer.planeScaleChangeEvent += UpdateSlider;
        StateManager.stateChangedEvent += CheckState;
        WorldManager.worldChangedEvent += CheckChangeWorld;
        GameManager.prepareGameToggledEvent += OnPrepareGameToggled;
        GameManager.postGameEndedEvent += OnPostEndGame;
    }
    void Start()
    {
        ToggleARMenu(true);
    }
    void OnDestroy()
    {
        ARKitManager.arToggledEvent -= ToggleARMode;
        ARKitManager.planeSelectedEvent -= OnPlaneSelected;
        RealityMapper.blockGenerationStartedEvent -= ShowBlockGenerationMenu;
        RealityMapper.cubeGenerationCompletedEvent -= OnCompletedCubeGeneration;
        RealityMapper.generationInterruptedEvent -= Reset;
        MapContainer.planeScaleChangeEvent -= UpdateSlider;
        StateManager.stateChangedEvent -= CheckState;
        WorldManager.worldChangedEvent -= CheckChangeWorld;
        GameManager.prepareGameToggledEvent -= OnPrepareGameToggled;
        GameManager.postGameEndedEvent -= OnPostEndGame;
    }

    /// <summary>
    /// Runs when generation is interrupted and puts the menu back to its AR-on starting layout.
    /// </summary>
    void Reset()
    {
        ToggleARMode(true);
    }

    /// <summary>
    /// The mode button label shows the localized AR text while AR is off and X while it is on, and
    /// every map-stage button starts hidden.
    /// </summary>
    void ToggleARMode(bool isOn)
    {
        ToggleARModeButton(true);
        ToggleLockButton(isOn);
        ToggleScaler(false);
        ToggleARButtonText(!isOn);
        ToggleGenerateARMapButton(false);
        ToggleResetMapButton(false);
        TogglePlayARButton(false);
        ToggleARInGameButtons(false);
    }
    void ToggleARButtonMask(bool doShow)
    {
        if (_arButtonMaskGO == null)
        {
            return;
        }
        _arButtonMaskGO.SetActive(doShow);
    }
    public void ToggleARMenu(bool doShow)
    {
        ToggleARModeButton(doShow);
        ToggleLockButton(doShow && ARKitManager.isOn);
        ToggleScaler(false);
        ToggleResetMapButton(false);
        TogglePlayARButton(false);
    }
    void ToggleARModeButton(bool isShown)
    {
        if (_arModeButtonGO != null)
        {
            _arModeButtonGO.SetActive(isShown);
        }
    }
    void ToggleLockButton(bool isShown)
    {
        if (_lockButtonGO == null)
        {
            return;
        }
        isShown = false;
        _lockButtonGO.SetActive(isShown);
    }

    void OnPrepareGameToggled(bool doShow)
    {
        if (ARKitManager.isOn == false)
        {
            return;
        }
        // When the pre-game closes because a game has started, the menu stays hidden until the
        // game ends.
        if (doShow == false && GameManager.isInGame == true)
        {
            return;
        }
        if (doShow)
        {
            ARKitManager.TogglePlanes(false);
            ToggleARMenu(false);
        }
        else
        {
            ARKitManager.TogglePlanes(true);
            ToggleARModeButton(true);
            if (ARKitManager.selectedPlane != null)
            {
                OnCompletedCubeGeneration();
            }
        }
    }
    void OnCompletedCubeGeneration()
    {
        ToggleGenerateARMapButton(false);
        ToggleResetMapButton(true);
        ToggleScaler(true);
        TogglePlayARButton(true);
    }

    void ShowBlockGenerationMenu()
    {
        if (ARKitManager.isOn == true)
        {
            ToggleGenerateARMapButton(true);
            ToggleResetMapButton(false);
            ToggleScaler(false);
            TogglePlayARButton(false);
        }
    }
    void OnPostEndGame()
    {
        if (ARKitManager.isOn == false)
        {
            return;
        }
        // The restore is delayed by one second through Invoke, which finds the method by name, so
        // DoPostEndGame must keep that exact name.
        Invoke("DoPostEndGame", 1);
    }
    void DoPostEndGame()
    {
        ARKitManager.TogglePlanes(true);
        ToggleARMenu(true);
        if (ARKitManager.selectedPlane != null)
        {
            OnCompletedCubeGeneration();
        }
    }

    void ToggleScaler(bool isShown)
    {
        if (_scalerSliderGO != null)
        {
            _scalerSliderGO.SetActive(isShown);
        }
    }
    void ToggleARInGameButtons(bool isShown)
    {
        if (_arInGamePanelGO != null)
        {
            _arInGamePanelGO.SetActive(isShown);
        }
    }
    /// <summary>
    /// Scale changes from the map container are clamped to 0 to 1, shown on the slider and label,
    /// and passed back to MapContainer.SetScale through OnARSliderDrag.
    /// </summary>
    void UpdateSlider(float amount)
    {
        amount = Mathf.Clamp(amount, 0f, 1f);
        _scaleSlider.value = amount;
        OnARSliderDrag(amount);
    }
    void ToggleARButtonText(bool isOn)
    {
        _arModeLabel.text = $"{(isOn ? LocalizeUtils.Localize(TermCategory.Menu, "AR") : "X")}";
    }
    void OnPlaneSelected(ARPlane arPlane)
    {
        ToggleGenerateARMapButton(arPlane != null);
    }
    void ToggleGenerateARMapButton(bool isShown)
    {
        if (_generateARMapButtonGO != null)
        {
            _generateARMapButtonGO.SetActive(isShown);
        }
    }
    void ToggleResetMapButton(bool isShown)
    {
        if (_resetMapButtonGO != null)
        {
            _resetMapButtonGO.SetActive(isShown);
        }
    }
    void TogglePlayARButton(bool isShown)
    {
        if (_playGameButtonGO != null)
        {
            _playGameButtonGO.SetActive(isShown);
        }
    }

    void CheckChangeWorld(WorldItem dump)
    {
        ToggleCheckARButton();
    }
    void CheckState(State state)
    {
        ToggleARButtonMask(!_isARModeUnlocked);
        ToggleCheckARButton();
    }
    /// <summary>
    /// The menu is visible only at the main menu, outside a dungeon, and in the hometown or AR
    /// world.
    /// </summary>
    void ToggleCheckARButton()
    {
        bool isAtMainMenu = StateManager.Compare(State.MainMenu);
        bool isInMap = WorldManager.currentWorldType == WorldType.Hometown;
        bool isAR = WorldManager.currentWorldType == WorldType.AR;
        bool isInDungeon = DungeonManager.isInDungeon;
        Toggle(isAtMainMenu && !isInDungeon && (isInMap || isAR));
    }
    public void OnARModeClick()
    {
        if (!_isARModeUnlocked)
        {
            new CalriRio.Message
            {
                title = LocalizeUtils.Localize("Locked"),
                content = LocalizeUtils.LocalizeFormat(TermCategory.Message, "Clear map #{0} to unlock.", Constants.UNLOCK_AR_MODE_AT_MAP)
            }
            .Show();
            return;
        }
        ARKitManager.ToggleAR(!ARKitManager.isOn);
    }
    public void OnARSliderDrag(float amount)
    {
        // The label shows two decimals, so 0.456 reads as 0.46.
        _scaleLabel.text = amount.ToString("0.00");
        MapContainer.SetScale(amount);
    }
    public void OnGenerateMapClick()
    {

        // The parameterless ToggleMap flips the mapping state, so the same button starts
        // generation and, while mapping, confirms the map.
        RealityMapper.ToggleMap();
    }
    public void OnResetMapClick()
    {
        // Restarts generation every time, destroying the current cubes first.
        RealityMapper.ToggleMap(true);
    }
    public void OnPlayARGameClick()
    {
        GameManager.StartPrepareGame();
    }
}
