/*
 * Runs the match lifecycle. StartPrepareGame either starts maps that use static cards at once or
 * shows the pre-game state. StartGame hands endless worlds to EndlessManager and sends others to
 * ConfirmStartGame. ConfirmStartGame spends energy, marks the game as running and launches a
 * real-time coroutine that shows the curtain, fires gameStartedEvent, switches to the Game state
 * and starts waves. EndGame stops gameplay systems, records the result and schedules the ending
 * 0.5 s later. PostEndGame then curtains back to the main menu.
 */
using CalriRio;
using UnityEngine;
using UnityEngine.Events;

public static class GameManager
{
    public static event UnityAction postGameEndedEvent;

    public static event UnityAction<bool> prepareGameToggledEvent;

    public static event UnityAction gameStartedEvent;

    public static event UnityAction gameEndedEvent;

    /// <summary>
    /// Becomes true only after energy has been spent in ConfirmStartGame, and false at the start of
    /// EndGame. While it is true, StartPrepareGame does nothing.
    /// </summary>
    public static bool isInGame = false;

    /// <summary>
    /// A zero value means gravity has not been captured yet. Every later start scales this first
    /// captured value, so AR scaling does not build on an already scaled gravity.
    /// </summary>
    static Vector3 _defaultGravity = Vector3.zero;

    public static void StartPrepareGame()
    {
        if (isInGame)
        {
            return;
        }

        // With AR on, preparation returns silently until the map container is ready.
        if (ARKitManager.isOn && !MapContainer.isReady)
        {
            return;
        }

        // Map 1 is always playable; any other map needs the previous one unlocked. For example,
        // map 3 needs map 2, and otherwise the current map id is reset.
        if (HometownManager.currentMapId == 1 || HometownManager.IsMapUnlocked(HometownManager.currentMapId - 1))
        {
            if (DungeonManager.isInDungeon)
            {
                DungeonManager.ToggleDungeonDetailUI(false);
            }

            // Maps that use static cards skip the preparation screen and the consumable UI.
            if (null != StaticMap.activeStaticMap && StaticMap.activeStaticMap.useStaticCards)
            {
                StartGame();
            }
            else
            {
                StateManager.Set(State.PreGame);
                ConsumableManager.ToggleUI(true);
                FirePrepareGameEvent(true);
            }
        }
        else
        {
            Debug.LogErrorFormat("GameManager:StartPrepareGame - current map not unlocked, HometownManager.currentMapId={0}", HometownManager.currentMapId);
            HometownManager.ResetCurrentMapId();
        }
    }

    public static void CancelPrepareGame()
    {
        StateManager.Set(State.MainMenu);
        ConsumableManager.ToggleUI(false);
        FirePrepareGameEvent(false);
    }

    private static void FirePrepareGameEvent(bool doFire)
    {
        if (null != prepareGameToggledEvent)
        {
            prepareGameToggledEvent(doFire);
        }
    }

    public static void StartGame(bool playCurtain = true)
    {
        if (_defaultGravity == Vector3.zero)
        {
            _defaultGravity = Physics.gravity; // limit the default set to be the first time of game starting
        }

        if (WorldManager.currentWorldType == WorldType.Endless)
        {
            EndlessManager.CheckStartGame();
        }
        else
        {
            ConfirmStartGame(playCurtain);
        }
    }

    public static void ConfirmStartGame(bool playCurtain = true)
    {
        // Gravity is applied before the energy check, so it is set even when the start is refused.
        Physics.gravity = ARKitManager.isOn ? MapContainer.Scale(_defaultGravity) : _defaultGravity;

        // If no energy can be spent, the energy shop opens and isInGame stays false.
        if (!EnergyManager.ConsumeEnergy())
        {
            EnergyManager.ToggleShopUI(true);
            return;
        }

        isInGame = true;
        House.InitInstance(); // will be auto-destroyed in House.OnDestruction(), if without this call, will cause NullReferenceException in HouseUIManager.Start() when Game Field is active
        UIClickDetection.ToggleAllowClick(true);
        CurrencyManager.ToggleUI(false);

        FirePrepareGameEvent(false);

        WorldManager.DoCurrentMapStartGame();

        // Everything after this runs on later frames through TimeManager, after ConfirmStartGame
        // has returned.
        TimeManager.Start(StartGameCoroutine(playCurtain));

        GameAnalyticsManager.LevelStart(WorldManager.currentWorldType);
    }

    /// <summary>
    /// Waits use real time, so they are not affected by game speed. The first wait is 1 s before
    /// auto-calibration is complete and 1.5 s after it. Then the start event, game speed reset,
    /// Game state and wave generation happen together, followed by 0.5 s more before the curtain
    /// hides.
    /// </summary>
    private static System.Collections.IEnumerator StartGameCoroutine(bool playCurtain = true)
    {
        SoundManager.PlayConnection("Battle");

        if (playCurtain)
        {
            Curtain.Show();
        }

        if (!SettingManager.isAutoCalibrationCompleted)
        {
            yield return new WaitForSecondsRealtime(1f);
        }
        else
        {
            yield return new WaitForSecondsRealtime(1.5f);
        }

        FireGameStartedEvent();

        GameSpeedManager.ResetGameSpeed();
        StateManager.Set(State.Game);
        WaveManager.DoStartGenerating();

        yield return new WaitForSecondsRealtime(0.5f);

        if (playCurtain)
        {
            Curtain.Hide();
        }

        // Deck, consumables, gold, graphics calibration and the idle checker are set up only after
        // the curtain has hidden.
        CardManager.SetInGameDeck();
        ConsumableManager.FireConsumsablesUpdatedEvent();
        BuildingGoldManager.ResetGold();
        SettingManager.AutoCalibrateGraphicsSetting();
        // Init only hides the countdown; the checker becomes active when the final wave is
        // reached.
        InGameNoActionChecker.Init();
        InGameHelperManager.Init();
    }

    private static void FireGameStartedEvent()
    {
        if (null != gameStartedEvent)
        {
            gameStartedEvent();
        }
    }

    public static void EndGame()
    {
        isInGame = false;

        InGameNoActionChecker.Stop();
        EnemyGenerator.DespawnAll();
        GameSpeedManager.ResetGameSpeed();
        UIInGame.ToggleCoinLabel(false);
        ConsumableManager.ToggleUI(false);
        WaveManager.DoStopGenerating();
        SeaEnemySpawner.StopSpawning();
        CardUIManager.HideInGameDeckUI();
        TowerConstructor.Reset();

        // prepare data for EndingManager.SetResult() and to calculate StarCount
        int worldSavedStarCount = WorldManager.currentWorldSavedStarCount;
        int currentMapId = WorldManager.currentMapId;

        // calculate world StarCount
        WorldManager.DoCurrentMapPreEndGame();

        int worldStarCount = WorldManager.currentWorldStarCount;
        // The kill count is read now, because DoPreEndGame resets it 0.5 s later.
        int greatestWave = (int)WaveManager.currentWave;
        int killCount = EnemyCounter.killCount;

        EndingManager.SetResult(currentMapId, worldSavedStarCount, worldStarCount, greatestWave, killCount);

        AchievementManager.Report(Achievement.Kills, killCount);

        if (EndingManager.lastGameResult.isVictory)
        {
            GameAnalyticsManager.LevelComplete(WorldManager.currentWorldType, worldStarCount, greatestWave, killCount);
        }
        else
        {
            GameAnalyticsManager.LevelFail(WorldManager.currentWorldType, worldStarCount, greatestWave, killCount);
        }

        EndingManager.ToggleEndingPanelMask(true);

        // The ending itself runs 0.5 s of real time later, while gameEndedEvent below fires
        // immediately, before that ending.
        TimeManager.InvokeRealtime(DoPreEndGame, 0.5f);

        if (null != gameEndedEvent)
        {
            gameEndedEvent();
        }
    }

    private static void DoPreEndGame()
    {
        EndingManager.DoEnding();
        EnemyCounter.ResetKillCount();
    }

    public static void PostEndGame()
    {
        TimeManager.Start(PostEndGameCoroutine());
    }

    /// <summary>
    /// Shows the curtain and waits 1 s. Then it fires postGameEndedEvent, returns to the menu,
    /// checks for an ending interstitial, and hides the curtain after another second.
    /// </summary>
    private static System.Collections.IEnumerator PostEndGameCoroutine()
    {
        EndingManager.ToggleEndingPanelMask(false);
        Curtain.Show();
        SoundManager.PlayConnection("Main");

        yield return new WaitForSecondsRealtime(1f);

        if (null != postGameEndedEvent)
        {
            postGameEndedEvent();
        }

        BackToMainMenu();

        EndingManager.CheckEndingInterstitial();

        yield return new WaitForSecondsRealtime(1f);

        Curtain.Hide();
    }

    public static void BackToMainMenu()
    {
        SoundManager.PlayConnection("Main");

        BuildingGoldManager.EmptyGold();
        House.InitInstance();

        // Daily login is enabled only once more than five maps are unlocked.
        if (HometownManager.unlockedMapCount > 5)
        {
            DailyLoginManager.Enable();
        }

        WorldManager.DoCurrentMapPostEndGame();

        // GoldRush worlds are not put back into the MainMenu state here.
        if (WorldManager.currentWorldType != WorldType.GoldRush)
        {
            StateManager.Set(State.MainMenu);
        }

        CurrencyManager.ToggleUI(true);

        AdsManager.CheckWatchRewardedVideoLater();
    }

    public static void OnGameLaunch()
    {
        SoundManager.PlayConnection("Main");

        StateManager.Set(State.MainMenu);
    }
}
