/*
 * Drives the AR tutorial overlay. AR and mapper events move it through three phases: finding a
 * plane, plane found while blocks generate, and map generated. Each phase change hides all hint
 * groups and shows the new phase's group, but only while the shown-once flag in player prefs is
 * unset. Showing a group also shows the mask and raises infoToggledEvent, and showing the play
 * hints sets the flag, so automatic hints stop after the map-generated phase is reached once. The
 * info button reopens the current hints on demand, and the mask closes them.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class UIARInfo : MonoBehaviour
{
    public static event UnityAction<bool> infoToggledEvent;

    const string PREFS_INFO_SHOWN = "ARInfoShown";

    [SerializeField]
    GameObject _infoMaskGO;
    [SerializeField]
    GameObject _infoButtonGO;
    [SerializeField]
    GameObject _infoBoardGO;
    [SerializeField]
    UILabel _searchingForPlaneLabel;
    [SerializeField]
    List<GameObject> _infoFindPlaneGOList = new List<GameObject>();
    [SerializeField]
    List<GameObject> _infoFoundPlaeGOList = new List<GameObject>();
    [SerializeField]
    List<GameObject> _infoPlayGOList = new List<GameObject>();

    InfoPhase _currentPhase = InfoPhase.None;

    /// <summary>
    /// Stored as 0 or 1 in player prefs, and a missing key reads as 0, so the hints count as not
    /// yet shown on a fresh install.
    /// </summary>
    bool _isInfoShown
    {
        get { return PlayerPrefs.GetInt(PREFS_INFO_SHOWN) != 0; }
        set { PlayerPrefs.SetInt(PREFS_INFO_SHOWN, value ? 1 : 0); }
    }

    void Awake()
    {
        ARKitManager.arToggledEvent += OnARToggled;
        ARKitManager.stateChangedEvent += OnARStateChanged;
        GameManager.prepareGameToggledEvent += OnPregameToggle;
        GameManager.gameEndedEvent += HideAllInfo;

        RealityMapper.blockGenerationStartedEvent += OnStartedBlockGeneration;
        RealityMapper.mapGenerationConfirmedEvent += OnARMapGenerated;
    }
    void Start()
    {
        ToggleInfoButton(false);
        ToggleInfoBoard(false);
    }
    void OnDestroy()
    {
        ARKitManager.arToggledEvent -= OnARToggled;
        ARKitManager.stateChangedEvent -= OnARStateChanged;
        GameManager.prepareGameToggledEvent -= OnPregameToggle;
        GameManager.gameEndedEvent -= HideAllInfo;

        RealityMapper.blockGenerationStartedEvent -= OnStartedBlockGeneration;
        RealityMapper.mapGenerationConfirmedEvent -= OnARMapGenerated;
    }

    void OnARToggled(bool isEnabled)
    {
        ToggleInfoButton(isEnabled);
        // The info board opens automatically only when AR turns on and the hints have never been
        // completed.
        ToggleInfoBoard(isEnabled == true && _isInfoShown == false);
        SetPhase(isEnabled == true ? InfoPhase.FindPlane : InfoPhase.None);
    }
    void OnPregameToggle(bool dump)
    {
        HideAllInfo();
    }
    void OnStartedBlockGeneration()
    {
        SetPhase(InfoPhase.FoundPlane);
    }
    void OnARMapGenerated(ARPlane dump)
    {
        SetPhase(InfoPhase.MapGenerated);
    }

    void SetPhase(InfoPhase infoPhase)
    {
        // Hiding first ensures that groups from the previous phase never stay visible next to the
        // new one.
        HideAllInfo();
        _currentPhase = infoPhase;
        switch (_currentPhase)
        {
            case InfoPhase.FindPlane:
                ToggleInfoFindPlane(!_isInfoShown);
                break;
            case InfoPhase.FoundPlane:
                ToggleInfoFoundPlane(!_isInfoShown);
                break;
            case InfoPhase.MapGenerated:
                ToggleInfoPlay(!_isInfoShown);
                break;
        }
    }

    void ToggleInfoBoard(bool doShow)
    {
        if (_infoBoardGO != null)
        {
            _infoBoardGO.SetActive(doShow);
        }
    }
    void ToggleInfoButton(bool doShow)
    {
        if (_infoButtonGO != null)
        {
            _infoButtonGO.SetActive(doShow);
        }
    }
    void ToggleInfoFindPlane(bool doShow)
    {
        foreach (GameObject row in _infoFindPlaneGOList)
        {
            if (row != null)
            {
                row.SetActive(doShow);
            }
        }

        // Only showing turns the mask on here, and HideAllInfo switches the mask off after hiding
        // every group.
        if (doShow)
        {
            ToggleInfoMask(true);
        }
    }
    void ToggleInfoFoundPlane(bool isShown)
    {
        foreach (GameObject element in _infoFoundPlaeGOList)
        {
            if (element != null)
            {
                element.SetActive(isShown);
            }
        }

        if (isShown)
        {
            ToggleInfoMask(true);
        }
    }
    void ToggleInfoPlay(bool doShow)
    {
        foreach (GameObject row in _infoPlayGOList)
        {
            if (row != null)
            {
                row.SetActive(doShow);
            }
        }

        if (doShow)
        {
            ToggleInfoMask(true);
            // Reaching this phase marks the tutorial as done, so later phase changes pass false
            // and show nothing by themselves.
            _isInfoShown = true;
        }
    }
    void ToggleInfoMask(bool doShow)
    {
        if (_infoMaskGO != null)
        {
            _infoMaskGO.SetActive(doShow);
        }
        
        if (infoToggledEvent != null)
        {
            infoToggledEvent(doShow);
        }
    }

    void OnARStateChanged(ARKitManager.ARState state)
    {
        // Any state other than the three searching states hides the label and leaves the message
        // empty, so no text is set.
        string message = string.Empty;
        switch (state)
        {
            case ARKitManager.ARState.LookingForPlane:
                message = LocalizeUtils.Localize(TermCategory.Menu, "Look for a flat surface like floors, tables etc...");
                break;
            case ARKitManager.ARState.CannotFindPlane:
                message = LocalizeUtils.Localize(TermCategory.Menu, "Unable to find a surface. Try moving to the side or repositioning your phone.");
                break;
            case ARKitManager.ARState.NotEnoughLight:
                message = LocalizeUtils.Localize(TermCategory.Menu, "Try turning on more lights and moving around.");
                break;
            default:
                ToggleSearchForPlane(false);
                break;
        }
        if (string.IsNullOrEmpty(message) == false)
        {
            SetSearchForPlaneMessage(message);
        }
    }

    void SetSearchForPlaneMessage(string message)
    {
        if (_searchingForPlaneLabel != null)
        {
            ToggleSearchForPlane(true);
            _searchingForPlaneLabel.text = message;
        }
    }

    void ToggleSearchForPlane(bool doShow)
    {
        if (_searchingForPlaneLabel != null && _searchingForPlaneLabel.gameObject != null)
        {
            _searchingForPlaneLabel.gameObject.SetActive(doShow);
        }
    }

    public void OnInfoClick()
    {
        // A click while the mask is visible closes the hints, so the button works as a toggle.
        if (_infoMaskGO.activeInHierarchy)
        {
            OnMaskClick();
            return;
        }
        // Opening by hand passes true whatever the shown-once flag says.
        switch (_currentPhase)
        {
            case InfoPhase.FindPlane:
                ToggleInfoFindPlane(true);
                break;
            case InfoPhase.FoundPlane:
                ToggleInfoFoundPlane(true);
                break;
            case InfoPhase.MapGenerated:
                ToggleInfoPlay(true);
                break;
        }
    }
    public void OnMaskClick()
    {
        HideAllInfo();
    }
    public void OnCloseInfoBoardClick()
    {
        ToggleInfoBoard(false);
    }

    void HideAllInfo()
    {
        ToggleInfoFindPlane(false);
        ToggleInfoFoundPlane(false);
        ToggleInfoPlay(false);
        ToggleInfoMask(false);
    }

    enum InfoPhase
    {
        FindPlane,
        FoundPlane,
        MapGenerated,
        None,
    }
}
