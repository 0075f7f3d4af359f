/*
 * Tracks which world is shown, which worlds the player owns, and the purchase of new ones, all
 * through static members backed by the scene instance registered in Awake. Start initialises every
 * WorldController, loads the owned worlds from the save and shows world 0. After that, navigation
 * goes through GoToWorld, which enables the matching controller, records its position in
 * worldIndex and calls ChangeWorld to enable it, load its current map and raise worldChangedEvent.
 * Most other static members forward to currentWorldController, the controller at worldIndex, and
 * fall back to a default when it is null. Owned worlds are rebuilt from the saved dictionary
 * whenever the save is updated.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using CalriRio;

public class WorldManager : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Save key for the owned-worlds dictionary; only its keys are read back, as WorldType values.
    /// </summary>
    const string GS_UNLOCKED_WORLDS = "unlockedWorldDict";
    /// <summary>
    /// PlayerPrefs key under which Write stores worldIndex.
    /// </summary>
    const string PREF_SELECTED_WORLD = "selectedWorld";
	private static WorldManager _instance;
    /// <summary>
    /// Owned worlds, shared statically; the list is an ObservedList held through its List type.
    /// </summary>
    private static List<WorldType> _unlockedWorlds = new ObservedList<WorldType>();
    /// <summary>
    /// Pending GoToAR coroutine, kept so that a new request can stop the previous one before it
    /// runs.
    /// </summary>
    private static System.Collections.IEnumerator _goToAREnumerator;

    #endregion

    #region Properties
    [SerializeField]
    WorldController[] _worldControllers;
    /// <summary>
    /// Position of the shown world in _worldControllers; GoToWorld(WorldType) overwrites it with
    /// the position of the matching controller.
    /// </summary>
    public static int worldIndex = 0;
    public static bool isLastWorld
    {
        get
        {
            // True for any index of 1 or more.
            return worldIndex >= 1;
        }
    }
    public static bool isWorldUnlocked
    {
        get
        {
            // World 0 always counts as unlocked; any other world counts as unlocked when it is not
            // sold in the shop or is in the owned list.
            return (worldIndex == 0 || !GetMapModelByType(currentWorldType).worldItem.worldData.isInShop || _unlockedWorlds.Contains(currentWorldType));
        }
    }
    #endregion
    #region Events
    public static event UnityAction<bool> uiToggleEvent;
    public static event UnityAction<WorldItem> worldChangedEvent;

    private void Awake()
    {
        // The instance is registered first because every static member reaches the controllers
        // through it; both subscriptions are undone in OnDestroy.
        _instance = this;
        GameSaveManager.gameSaveUpdatedEvent += ReloadOwnedWorlds;
        ARKitManager.arToggledEvent += ToggleARWorld;
    }

    void OnDestroy()
    {
        GameSaveManager.gameSaveUpdatedEvent -= ReloadOwnedWorlds;
        ARKitManager.arToggledEvent -= ToggleARWorld;
    }
    #endregion

    void Start()
    {
        // Every controller is initialised before GoToWorld enables one of them below.
        for (int i = 0; i < _worldControllers.Length; ++i)
        {
            WorldController controller = _worldControllers[i];
            controller.Init();
        }
        LoadOwnedWorlds();

        // Start always opens world 0 and passes false, so this selection is not written to
        // PlayerPrefs.
        worldIndex = 0;
        GoToWorld(worldIndex, false);
    }

    /// <summary>
    /// Adds each saved key without clearing first; ReloadOwnedWorlds does the clearing.
    /// </summary>
    static void LoadOwnedWorlds()
    {
        System.Collections.Generic.Dictionary<int, int> unlockedDict = GameSaveManager.GetIntDictionary(GS_UNLOCKED_WORLDS);
        foreach (KeyValuePair<int, int> pair in unlockedDict)
        {
            _unlockedWorlds.Add((WorldType)pair.Key);
        }
    }
    /// <summary>
    /// Runs when the save changes; clearing first keeps the list from holding a world twice.
    /// </summary>
    static void ReloadOwnedWorlds()
    {
        _unlockedWorlds.Clear();
        LoadOwnedWorlds();
    }

    public static void ToggleUI(bool doShow = true)
    {
        // Showing switches to the world selection state and hiding switches to the main menu. When
        // the UI is shown from Hometown, map unlocking is turned off; from Endless the player is
        // sent back to Hometown. Listeners receive uiToggleEvent in both cases.
        StateManager.Set(doShow ? State.WorldSelection : State.MainMenu);

        if (doShow)
        {
            if (currentWorldType == WorldType.Hometown)
            {
                HometownManager.ToggleMapUnlocking(false, false);
            }
            else if (currentWorldType == WorldType.Endless)
                GoToWorld(WorldType.Hometown);
        }

        if (uiToggleEvent != null)
            uiToggleEvent(doShow);
    }

    public static void GoNextWorld()
    {
        // From 0 the index becomes 1; from 1 it becomes 2, which counts as last, so it goes back
        // to 1.
        worldIndex++;
        if (isLastWorld)
            worldIndex = 1;

        for (int i = worldIndex; i < _instance._worldControllers.Length; ++i)
        {
            WorldController worldC = _instance._worldControllers[i];
            if(worldC.worldItem.worldData.isInShop)
            {
                break;
            }
        }
        GoToWorld(worldIndex, false);
    }
    public static void GoPrevWorld()
    {
        // Clamped at 0, the first world.
        worldIndex--;
        if (worldIndex < 0)
            worldIndex = 0;

        for (int i = worldIndex; i > 0; --i)
        {
            WorldController worldC = _instance._worldControllers[i];
            if (worldC.worldItem.worldData.isInShop)
            {
                break;
            }
        }
        GoToWorld(worldIndex, false);
    }
    public static void GoHometown()
    {
        GoToWorld(WorldType.Hometown);
    }

    /// <summary>
    /// Handler for ARKitManager.arToggledEvent; turning AR off returns the player to Hometown.
    /// </summary>
    public static void ToggleARWorld(bool isOn)
    {
        if (isOn)
        {
            GoToAR();
        }
        else
        {
            GoHometown();
        }
    }
    public static void GoToAR()
    {
        // Any pending switch is stopped so that only the latest request runs, then a new one is
        // started through TimeManager.
        if (_goToAREnumerator != null)
            TimeManager.Stop(_goToAREnumerator);
        _goToAREnumerator = _instance.GoToARCoroutine();
        TimeManager.Start(_goToAREnumerator);
    }
    System.Collections.IEnumerator GoToARCoroutine()
    {
        // Waits one frame, switches to the AR world without writing the selection, then clears the
        // handle.
        yield return null;
        GoToWorld(WorldType.AR, false);
        _goToAREnumerator = null;
    }

    public static void GoToCurrentWorld()
    {
        GoToWorld(worldIndex);
    }
    /// <summary>
    /// Casts the position straight to WorldType, so position 0 becomes the WorldType whose value is
    /// 0.
    /// </summary>
    static void GoToWorld(int index, bool doWrite = true)
    {
        GoToWorld((WorldType)index, doWrite);
    }
    public static void GoToWorld(WorldType worldType, bool doWrite = true)
    {
        // Every controller except the one matching worldType is disabled; if none matches, all are
        // disabled and worldIndex keeps its old value.
        for (int i = 0, iMax = _instance._worldControllers.Length; i < iMax; ++i)
        {
            WorldController controller = _instance._worldControllers[i];
            bool active = (controller.worldType == worldType);
            controller.enabled = active;
            if (active)
                worldIndex = i;
        }
        ChangeWorld();

        // The selection is written only when doWrite is set and the world is sold in the shop.
        if (doWrite && currentWorldController != null && currentWorldController.worldItem != null && currentWorldController.worldItem.worldData.isInShop)
            Write();
    }
    /// <summary>
    /// Enables the current controller, moves it to its current map and resets gadgets before
    /// listeners hear of the change.
    /// </summary>
    static void ChangeWorld()
    {
        currentWorldController.Enable();
        currentWorldController.GoToCurrentMap();

        GadgetManager.ResetGadgets();

        if (worldChangedEvent != null)
            worldChangedEvent(currentWorldController.worldItem);
    }

    /// <summary>
    /// Linear search that returns the first controller of the type, or null when there is no
    /// instance or no match.
    /// </summary>
    public static WorldController GetMapModelByType(WorldType worldType)
    {
        if (_instance != null)
        {
            foreach (WorldController controller in _instance._worldControllers)
            {
                if (controller.worldType == worldType)
                {
                    return controller;
                }
            }
        }
        return null;
    }
    public static WorldController currentWorldController
    {
        get
        {
            // Null when there is no instance or worldIndex is outside the array; the members below
            // then fall back to Hometown, map 0, false or 0 stars.
            return (_instance != null && worldIndex >= 0 && worldIndex < _instance._worldControllers.Length ? _instance._worldControllers[worldIndex] : null);
        }
    }
    public static WorldType currentWorldType
    {
        get
        {
            return (currentWorldController != null ? currentWorldController.worldType : WorldType.Hometown);
        }
    }
    public static int currentMapId
    {
        get
        {
            return (currentWorldController != null ? currentWorldController.mapId : 0);
        }
    }
    public static string currentWorldMapName
    {
        // Concatenates the type name and the map id; Hometown with map 3 gives Hometown3.
        get { return (currentWorldType.ToString() + currentMapId); }
    }

    public static bool currentWorldIsInStaticMap
    {
        get { return currentWorldController != null ? currentWorldController.isStaticMap : false; }
    }

    public static int currentWorldSavedStarCount
    {
        get { return (currentWorldController != null) ? currentWorldController.savedStarCount : 0; }
    }

    public static int currentWorldStarCount
    {
        get { return (currentWorldController != null) ? currentWorldController.starCount : 0; }
    }
    public static bool isCurrentMapUnlocked
    {
        get { return IsMapUnlocked(currentMapId); }
    }

    /// <summary>
    /// Stores the controller position, not the WorldType value.
    /// </summary>
    public static void Write()
    {
        PlayerPrefs.SetInt(PREF_SELECTED_WORLD, worldIndex);
    }
    /// <summary>
    /// Delegates to the current world and returns false when there is none.
    /// </summary>
    public static bool IsMapUnlocked(int mapId)
    {
        if (currentWorldController != null)
            return currentWorldController.IsMapUnlocked(mapId);
        return false;
    }

    /// <summary>
    /// Does nothing when there is no current world or it is already unlocked; otherwise opens the
    /// confirm dialog with the world's required resources.
    /// </summary>
    public static void PurchaseSelectedWorld()
    {
        if (currentWorldController == null || isWorldUnlocked)
            return;

        WorldItem item = currentWorldController.worldItem;
        ResourceManager.ShowConfirm(LocalizeUtils.Localize(TermCategory.World, "New World"), item, item.worldData.resourceRequiredList);
    }
    /// <summary>
    /// Every resource and then the currency are checked before anything is taken, so any shortfall
    /// shows a message and leaves the player's stock unchanged. Only when both checks pass are
    /// resources removed and currency spent, the analytics event sent, the dialog closed, and the
    /// world unlocked and shown again with its selection written.
    /// </summary>
    public static void PurchaseWorldCheck(WorldItem worldItem)
    {
        // Worlds that are already owned are not charged again.
        if (_unlockedWorlds.Contains(worldItem.worldType))
            return;

        WorldData worldData = worldItem.worldData;
        List<ResourceItem> resourceRequiredList = worldData.resourceRequiredList;
        int requireLen = resourceRequiredList.Count;
        for (int i = 0; i < requireLen; i++)
        {
            ResourceItem resource = resourceRequiredList[i];
            if (!ResourceManager.CheckResource(resource.resourceType, resource.amount))
            {
                new Message()
                {
                    title = LocalizeUtils.Localize(TermCategory.Resource, "Resources"),
                    content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Not Enough {0}!", LocalizeUtils.LocalizePlural(TermCategory.Resource, resource.resourceType, resource.amount))
                }.Show();

                return;
            }
        }
        CurrencyItem cost = worldData.cost;
        if (!CurrencyManager.CheckCurrency(cost))
        {
            new Message()
            {
                format = MessageFormat.QuickShop,
                cost = cost
            }.Show();
            return;
        }

        for (int i = 0; i < requireLen; i++)
        {
            ResourceItem resource = resourceRequiredList[i];
            // Only the last removal passes true as its third argument.
            ResourceManager.Remove(resource.resourceType, resource.amount, i == requireLen - 1);
        }
        CurrencyManager.SpendCurrency(cost);
        GameAnalyticsManager.CurrencySpent(cost.amount, cost.itemType.ToString().ToLower(), "world");
        ResourceManager.ToggleConfirm(false);

        Unlock(worldData);
        GoToWorld(currentWorldType, true);
    }
    /// <summary>
    /// Ignores worlds already owned. Otherwise the save dictionary is rebuilt from the whole owned
    /// list, with each world id mapped to 1, stored with AutoSync, and a localized message
    /// announces the unlock.
    /// </summary>
    static void Unlock(WorldData worldData)
    {
        WorldType worldType = worldData.worldType;
        if (_unlockedWorlds.Contains(worldType))
            return;

        _unlockedWorlds.Add(worldType);

        System.Collections.Generic.Dictionary<int, int> unlockedDict = new System.Collections.Generic.Dictionary<int, int>();
        foreach (WorldType type in _unlockedWorlds)
        {
            unlockedDict.Add((int)type, 1);
        }
        GameSaveManager.SetIntDictionary(GS_UNLOCKED_WORLDS, unlockedDict, SyncBehaviour.AutoSync);

        new Message()
        {
            title = LocalizeUtils.Localize(TermCategory.World, "World"),
            content = LocalizeUtils.LocalizeFormat("{0} unlocked!", worldData.localizedName)
        }.Show();
    }

    public static StaticMap GetCurrentWorldStaticMap(int mapId)
    {
        // Null unless the current world uses static maps.
        if (!currentWorldIsInStaticMap)
            return null;

        return currentWorldController.GetStaticMap(mapId);
    }
    /// <summary>
    /// percentage defaults to 1 and is passed on unchanged; with no current world, only a warning
    /// is logged.
    /// </summary>
    public static void ChangeCurrentWorldMap(int mapId, float percentage = 1)
    {
        if (currentWorldController != null)
        {
			currentWorldController.ChangeMap(mapId, percentage);
        }
        else
        {
			Debug.LogWarning("WorldManager:ChangeCurrentWorldMap - currentWorldController=null");
        }
    }
    public static void SetCurrentMapStarCount(int count)
    {
		// The fireworks launch for the count even when there is no current world.
		FireworkLauncher.LaunchFirework(count);

		if (currentWorldController != null)
        {
            currentWorldController.SetStarCount(count);
        }
    }
    public static void AddCurrentMapStarCount(int inc = 1)
    {
        if (currentWorldController != null)
        {
            currentWorldController.AddStarCount(inc);
        }
    }

    /// <summary>
    /// This and the two methods below forward game lifecycle steps to the current world and do
    /// nothing when there is none.
    /// </summary>
    public static void DoCurrentMapStartGame()
    {
        if (currentWorldController != null)
        {
            currentWorldController.OnStartGame();
        }
    }
    public static void DoCurrentMapPreEndGame()
    {
        if (currentWorldController != null)
        {
            currentWorldController.OnPreEndGame();
        }
    }
    public static void DoCurrentMapPostEndGame()
    {
        if (currentWorldController != null)
        {
            currentWorldController.OnPostEndGame();
        }
    }

    public static bool IsMapCleared(int mapId)
    {
        // Compares the map's stars with the world's requiredStars; 2 stars against 3 required
        // gives false.
        return (GetMapStarCount(mapId) >= currentWorldController.worldItem.worldData.requiredStars);
    }
    /// <summary>
    /// Returns 0 when there is no current world.
    /// </summary>
    public static int GetMapStarCount(int mapId)
    {
        if (currentWorldController != null)
            return currentWorldController.GetStarCount(mapId);
        return 0;
    }
}
