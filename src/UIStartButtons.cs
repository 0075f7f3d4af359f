/*
 * Keeps the start-screen buttons in step with the current world, map and mode by listening to
 * static events from the world, hometown, campaign, tower, AR and mapping managers. A world change
 * or a finished cube generation ends in SetStartButton, which hides every button and then shows
 * only the one that fits the world type. Map changes fill the map name, the star row and the
 * previous and next buttons, and campaign updates fill the progress label. The static _instance
 * lets static callers such as HideAllButtons and UpdateStartButton reach the live panel, and the
 * remaining public methods are button click handlers.
 */
using CalriRio;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIStartButtons : UIBase
{
	/// <summary>
	/// Set in Awake and read by the static methods, which do nothing while it is null.
	/// </summary>
	private static UIStartButtons _instance;
    // normal game buttons
	[SerializeField]
	private GameObject _normalGameStartButtonGO;
	[SerializeField]
	private GameObject _normalGameHintHandGO;
	[SerializeField]
	private GameObject _normalGamePrevMapButtonGO;
	[SerializeField]
	private GameObject _normalNextMapButtonGO;
	[SerializeField]
	private UILabel _normalGameMapNameLabel;
	[SerializeField]
	private GameObject[] _normalGameStarGOs;
	// Campaign game buttons
    [SerializeField]
    private GameObject _campaignStartButtonGO;
    [SerializeField]
    private UILabel _campaignProgressLabel;
    // Gold rush game buttons
    [SerializeField]
    private GameObject _goldRushStartButtonGO;
    [SerializeField]
    private GameObject _goldRushHintGO;
    [SerializeField]
    private UILabel _goldRushHintLabel;
    [SerializeField]
    private GameObject _goldRushLoopTickGO;
    // Dungeon game buttons
    [SerializeField]
    private GameObject _dungeonStartButtonGO;

    [SerializeField]
    private GameObject _endlessStartButtonGO;

    #region mono

    /// <summary>
    /// All handlers are attached to static events here and detached in OnDestroy, so the events
    /// stop reaching this panel once it is destroyed.
    /// </summary>
    private void Awake()
	{
		_instance = this;

		HometownManager.mapChangedEvent += SetHomeMapDetails;

        WorldManager.worldChangedEvent += SetStartButton;

		WhaleWorldController.whaleCampaignUpdatedEvent +=SetWhaleMapDetails;

        UITowerControl.slotsToggledEvent += OnTowerSlotsToggled;

		ARKitManager.arToggledEvent += OnToggleARMode;

        RealityMapper.blockGenerationStartedEvent += HideAllButtons;
        RealityMapper.generationInterruptedEvent += HideAllButtons;
        RealityMapper.cubeGenerationCompletedEvent += UpdateStartButton;
    }

	private void OnEnable()
	{
		// On each enable, the hint hand is shown only while fewer than three maps are unlocked.
		_normalGameHintHandGO.SetActive(HometownManager.unlockedMapCount < 3);
	}

    private void OnDestroy()
	{
		HometownManager.mapChangedEvent -= SetHomeMapDetails;

        WorldManager.worldChangedEvent -= SetStartButton;

        WhaleWorldController.whaleCampaignUpdatedEvent -= SetWhaleMapDetails;


        UITowerControl.slotsToggledEvent -= OnTowerSlotsToggled;


        ARKitManager.arToggledEvent -= OnToggleARMode;

        RealityMapper.blockGenerationStartedEvent -= HideAllButtons;
        RealityMapper.generationInterruptedEvent -= HideAllButtons;
        RealityMapper.cubeGenerationCompletedEvent -= UpdateStartButton;
    }

    #endregion

    /// <summary>
    /// Fills the normal-game map details from a map change: the localized "Map #{0}" name, the star
    /// row and whether the previous and next map buttons are shown.
    /// </summary>
    private void SetHomeMapDetails(int mapId, int starCount, bool unlockPrevBtn, bool unlockNextBtn)
	{
		_normalGameMapNameLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Map #{0}", mapId);

		// Coroutines can only run on an active object, so stars are animated when the panel is
		// visible and set at once otherwise.
		if (gameObject.activeInHierarchy)
		{
			// Any star animation still running is stopped first, so two animations never switch
			// the same stars.
			if (_mapScoreIEnumerator != null)
			{
				StopCoroutine(_mapScoreIEnumerator);
			}

			_mapScoreIEnumerator = SetNormalGameStarsCoroutine(starCount);
            StartCoroutine(_mapScoreIEnumerator);
		}
		else
		{
			SetNormalGameStars(starCount);
		}

		_normalNextMapButtonGO.SetActive(unlockNextBtn);
		_normalGamePrevMapButtonGO.SetActive(unlockPrevBtn);
	}

	/// <summary>
	/// Shows campaign progress as "current / max", for example 3 and 10 give "3 / 10".
	/// </summary>
	private void SetWhaleMapDetails(int mapId, int maxMap)
	{
		_campaignProgressLabel.text = string.Format("{0} / {1}", mapId, maxMap);
	}

	private void OnToggleARMode(bool isOn)
    {
        // The panel is toggled to the opposite of the AR state, so it is hidden while AR is on.
        Toggle(!isOn);
    }

    /// <summary>
    /// Hides every start button and the gold rush hint; called before SetStartButton shows the one
    /// it needs.
    /// </summary>
    public static void HideAllButtons()
    {
        if (_instance == null)
        {
            return;
        }

        _instance.ToggleNormalGameStartButton(false);
        _instance.ToggleCampaignStartButton(false);
        _instance.ToggleGoldRushStartButton(false);
        _instance.ToggleGoldRushHint(false);
        _instance.ToggleDungeonStartButton(false);
        _instance.ToggleEndlessStartButton(false);
    }

    /// <summary>
    /// Re-reads the current world controller's world item and runs SetStartButton on it.
    /// </summary>
    public static void UpdateStartButton()
    {
        if (_instance != null)
        {
            _instance.SetStartButton(WorldManager.currentWorldController.worldItem);
        }
    }

    private void SetStartButton(WorldItem worldItem)
    {
        // Nothing changes while there is no world item or MapContainer is not ready.
        if (worldItem == null || !MapContainer.isReady)
        {
            return;
        }

        WorldType worldType = worldItem.worldType;

        switch (worldType)
        {
            case WorldType.Hometown:
                // For Hometown, VerifyUnlockedMaps runs before the buttons are hidden and before
                // isCurrentMapUnlocked is read in the switch below.
                HometownManager.VerifyUnlockedMaps();
                break;
        }

        HideAllButtons();

        switch (worldType)
        {
            case WorldType.Hometown:
                // The hometown start button appears only when the current map is unlocked; it is
                // set directly, so the hint hand is left as it was.
                if (HometownManager.isCurrentMapUnlocked)
                {
                    _normalGameStartButtonGO.SetActive(true);
                }
                break;

            case WorldType.Whale:
                _campaignStartButtonGO.SetActive(true);
                break;

            case WorldType.GoldRush:
                {
                    // Gold rush is ready once no more towers are required; until then the start
                    // button stays hidden and the hint label shows what is missing.
                    bool goldRushReady = GoldRushManager.requiredTowerCount <= 0;
                    ToggleGoldRushStartButton(goldRushReady);
                    _goldRushHintLabel.gameObject.SetActive(!goldRushReady);
                    if (!goldRushReady)
                    {
                        string hint = null;
                        // For example, 3 required towers give "Build at least 2 defenses", while 1
                        // gives "Build 1 more defenses".
                        if (GoldRushManager.requiredTowerCount >= 2)
                        {
                            hint = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Build at least {0} defenses", 2);
                        }
                        else
                        {
                            hint = LocalizeUtils.LocalizeFormat(TermCategory.Menu, "Build {0} more defenses", GoldRushManager.requiredTowerCount);
                        }
                        _goldRushHintLabel.text = hint;
                        ToggleGoldRushStartButton(false);
                    }
                }
                break;

            case WorldType.Dungeon:
                // Dungeon and Endless show their buttons with no further checks, and any other
                // world type leaves every button hidden.
                ToggleDungeonStartButton(true);
                break;

            case WorldType.Endless:
                ToggleEndlessStartButton(true);
                break;
        }
    }

    // NORMAL

    private void ToggleNormalGameStartButton(bool doShow)
	{
		if (_normalGameStartButtonGO != null)
		{
			_normalGameStartButtonGO.SetActive(doShow);
		}

		// Showing the button also shows the hint hand while fewer than four maps are unlocked;
		// hiding it leaves the hand as it was.
		if (doShow)
		{
			_normalGameHintHandGO.SetActive(HometownManager.unlockedMapCount < 4);
		}
	}

    // WHALE

    private void ToggleCampaignStartButton(bool doShow)
    {
        if (_campaignStartButtonGO != null)
            _campaignStartButtonGO.SetActive(doShow);
    }

    // GOLD RUSH

    private void OnTowerSlotsToggled(bool show)
    {
        // Only in gold rush: the start button is shown when the tower slots are hidden and no more
        // towers are required.
        if (GoldRushManager.isOn)
        {
            ToggleGoldRushStartButton(!show && GoldRushManager.requiredTowerCount <= 0);
        }
    }

    private void ToggleGoldRushStartButton(bool doShow)
    {
        if (_goldRushStartButtonGO != null)
            _goldRushStartButtonGO.SetActive(doShow);
    }
    
    private void ToggleGoldRushHint(bool doShow)
    {
        if (_goldRushHintLabel != null)
            _goldRushHintLabel.gameObject.SetActive(doShow);
    }

    // DUNGEON

    private void ToggleDungeonStartButton(bool doShow)
    {
        if (_dungeonStartButtonGO != null)
            _dungeonStartButtonGO.SetActive(doShow);
    }

    // ENDLESS

    private void ToggleEndlessStartButton(bool doShow)
    {
        _endlessStartButtonGO.SetActive(doShow);
    }

    #region stars

    IEnumerator SetNormalGameStarsCoroutine(int starCount)
	{
		// Both star methods index entries 0 to 2 directly, so the array needs at least three
		// entries.
		for (int i = 0; i < 3; i ++)
		{
			_normalGameStarGOs[i].SetActive(false);
		}

		// Star i lights when starCount > i, so 2 stars light entries 0 and 1 and leave entry 2
		// off; each step waits 0.1 s of real time, so the animation runs even when time scale is
		// 0.
		if (starCount > 0 && _normalGameStarGOs.Length > 2)
		{
			for (int i = 0; i < 3; i++)
			{
				_normalGameStarGOs[i].SetActive(starCount > i);
				yield return new WaitForSecondsRealtime(0.1f);
			}
		}
	}

	/// <summary>
	/// Same result as the coroutine, set in one frame, for use while the panel is inactive.
	/// </summary>
	private void SetNormalGameStars(int starCount)
	{
		for (int i = 0; i < 3; i++)
		{
			_normalGameStarGOs[i].SetActive(false);
		}

		if (starCount > 0 && _normalGameStarGOs.Length > 2)
		{
			for (int i = 0; i < 3; i++)
			{
				_normalGameStarGOs[i].SetActive(starCount > i);
			}
		}
	}

    #endregion

    #region button callbacks

    public void OnStartGameClick()
	{
		GameManager.StartPrepareGame();
	}

	public void OnPreviousMapClick()
	{
		WorldManager.currentWorldController.PrevMap();
	}

	public void OnNextMapClick()
	{
		WorldManager.currentWorldController.NextMap();
	}

	public void OnCurrencyUnlockMapClick()
	{
		HometownManager.UnlockMapWithCurrency();
	}

	public void OnWatchVideoToUnlockMapClick()
	{
		HometownManager.UnlockMapWithVideoReward();
	}

    /// <summary>
    /// Works only in the Whale world; DoForfeit runs when the player confirms the dialog.
    /// </summary>
    public void OnForfeitCampaignClick()
    {
        if (WorldManager.currentWorldType != WorldType.Whale)
        {
            return;
        }

        Message msg = new Message();
        msg.title = LocalizeUtils.Localize(TermCategory.Message, "Forfeit Campaign");
        msg.content = LocalizeUtils.Localize(TermCategory.Message, "Are you sure to restart the Whale campaign?");

        msg.confirmCallback = WhaleWorldController.DoForfeit;

        msg.Show();
    }

    // gold rush
    public void OnGoldRushStartClick()
    {
        // Passes the loop tick state so the player's choice is applied when the game starts.
        GoldRushManager.StartGame(_isGoldRushLoopTicked);
    }

    /// <summary>
    /// Holds the running star animation so SetHomeMapDetails can stop it before starting another.
    /// </summary>
    IEnumerator _mapScoreIEnumerator = null;

    /// <summary>
    /// Flipped by the loop tick button; the tick graphic mirrors it and it starts unticked.
    /// </summary>
    bool _isGoldRushLoopTicked = false;
    public void OnGoldRushLoopTickClick()
    {
        _isGoldRushLoopTicked = !_isGoldRushLoopTicked;
        _goldRushLoopTickGO.SetActive(_isGoldRushLoopTicked);
    }

    public void OnGoldRushRemoveAllTowersClick()
    {
        Message msg = new Message();
        msg.title = LocalizeUtils.Localize(TermCategory.Message, "Defense");
        msg.content = LocalizeUtils.Localize(TermCategory.Message, "Are you sure to remove all defenses?");
        // RemoveAllTowers runs only when the player confirms.
        msg.confirmCallback = ConfirmRemoveAllTowers;

        msg.Show();
    }

    public void OnDebugClick()
    {

    }

    public void OnDebug2Click()
    {

    }

    public void OnDebug3Click()
    {

    }

    public void OnDebug4Click()
    {

    }

    void ConfirmRemoveAllTowers()
    {
        GoldRushManager.RemoveAllTowers();
    }


    #endregion
}
