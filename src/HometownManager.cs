/*
 * Keeps the hometown world's progress: the map being played, which maps are unlocked (keys of the
 * game-save stars dictionary), and at most one timed unlock of a group of maps. The static
 * constructor restores the current map id and any pending unlock from PlayerPrefs, loads the world
 * item from the game save, and subscribes to save, login and notification events. GoToMap is the
 * central path: it settles the unlock state, saves the id, tells WorldManager to build the map and
 * raises mapChangedEvent. Unlocks end on timer expiry, a currency payment or a rewarded video, and
 * all three go through FinishUnlocking, which saves the dictionary and clears the PlayerPrefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using CalriRio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class HometownManager
{
	/// <summary>
	/// Game-save key of the map-id-to-stars dictionary; IsMapUnlocked treats any id present as a
	/// key as unlocked.
	/// </summary>
	private const string GS_MAP_STARS = "mapStarsDict";

	private const string PREF_CURRENT_MAP_ID = "HomeTownCurrentMapId";

	/// <summary>
	/// This key and the one below are written together in SetUnlockingNewMap and deleted together
	/// in UnlockUnlockingMap. The static constructor restores a pending unlock only when both
	/// exist.
	/// </summary>
	private const string PREF_UNLOCK_MAP_END_DATE_TIME = "MapUnlockEndDateTime";

	private const string PREF_UNLOCK_MAP_IDS = "MapUnlockIds";

	public const string PREF_UNLOCK_MAP_ASKED_NOTIFICATION = "MapUnlockAskedNotification";

    /// <summary>
    /// Only SetCurrentMapId saves this to PlayerPrefs, so ResetCurrentMapId and the direct
    /// assignment in UnlockMapTo change it in memory only, until a later GoToMap or
    /// SetCurrentMapId.
    /// </summary>
    public static int currentMapId
    {
        get;
        private set;
    }

    public static WorldItem worldItem
    {
        get;
        private set;
    }

    /// <summary>
    /// The single pending timed unlock, or null when none is running; its mapIdUnlockingList can
    /// hold several map ids.
    /// </summary>
    private static MapItem _unlockingMapItem
    {
        get;
        set;
    }

    /// <summary>
    /// Falls back to 1 before worldItem exists, so map 1 always counts as available.
    /// </summary>
    public static int unlockedMapCount
    {
        get
        {
            if (HometownManager.worldItem != null)
            {
                return HometownManager.worldItem.unlockedMapCount;
            }
            return 1;
        }
    }

    /// <summary>
    /// Is false only while the current map is locked and is part of the pending unlock list. A
    /// locked map outside that list reports true and clears the pending item as a side effect. For
    /// example, with current map 7 missing from the dictionary and a pending list of {5, 6},
    /// _unlockingMapItem becomes null and true is returned.
    /// </summary>
    public static bool isCurrentMapUnlocked
    {
        get
        {
            bool isUnlocked = HometownManager.IsMapUnlocked(HometownManager.currentMapId);
            if (!isUnlocked && (HometownManager._unlockingMapItem == null || !HometownManager._unlockingMapItem.mapIdUnlockingList.Contains(HometownManager.currentMapId)))
            {
                HometownManager._unlockingMapItem = null;
                isUnlocked = true;
            }
            return isUnlocked;
        }
    }

    public static event UnityAction worldItemUpdatedEvent;

    /// <summary>
    /// Also raised with null when a pending unlock is cleared, so listeners can drop their
    /// reference.
    /// </summary>
    public static event UnityAction<MapItem> unlockingMapItemInitializedEvent;

    public static event UnityAction<bool, bool> mapUnlockToggledEvent;

    /// <summary>
    /// Arguments: current map id, star count (0 for a locked map), whether the previous-map button
    /// is enabled, and whether the next-map button is enabled.
    /// </summary>
    public static event UnityAction<int, int, bool, bool> mapChangedEvent;

    static HometownManager()
    {
        // Mathf.Max lifts a stored 0 or negative id to 1.
        HometownManager.currentMapId = Mathf.Max(1, PlayerPrefs.GetInt("HomeTownCurrentMapId", 1));
        HometownManager.LoadWorldItem();
        // The stored end date and id list rebuild the pending unlock, so a timed unlock survives a
        // restart.
        if (PlayerPrefs.HasKey("MapUnlockEndDateTime") && PlayerPrefs.HasKey("MapUnlockIds"))
        {
            DateTime unlockEndDateTime = DateTimeUtils.GetFutureSecondsPlayerPrefs("MapUnlockEndDateTime", Constants.MAP_UNLOCK_TIME_SECONDS, default(DateTime));
            List<int> mapIdsToUnlock = new List<int>(CalriRio.PlayerPrefsX.GetIntArray("MapUnlockIds"));
            HometownManager.InitializeUnlockingMapItem(unlockEndDateTime, mapIdsToUnlock);
        }
        else if (HometownManager.currentMapId > HometownManager.unlockedMapCount)
        {
            TimeManager.InvokeRealtime(new UnityAction(HometownManager.VerifyUnlockedMaps), 1f);
        }
        GameSaveManager.gameSaveUpdatedEvent += new UnityAction(HometownManager.ReloadWorldItem);
        GameFacebookManager.loginStatusUpdatedEvent += new UnityAction(HometownManager.CheckPostFacebookScore);
        NotificationLocalManager.scheduleNotificationsStartedEvent += new UnityAction(HometownManager.ScheduleNotification);
    }

    private static void LoadWorldItem()
    {
        // An empty dictionary triggers CheckCorrupted and a single re-read. If it is still empty,
        // the world item is built from the empty dictionary and no map counts as unlocked.
        Dictionary<int, int> mapStarsDict = GameSaveManager.GetIntDictionary("mapStarsDict", 0, 0);
        if (mapStarsDict.Count <= 0)
        {
            ServerGameSave.instance.CheckCorrupted();
            mapStarsDict = GameSaveManager.GetIntDictionary("mapStarsDict", 0, 0);
        }
        HometownManager.worldItem = new WorldItem(WorldDatabase.GetData(WorldType.Hometown), mapStarsDict);
        if (HometownManager.worldItemUpdatedEvent != null)
        {
            HometownManager.worldItemUpdatedEvent();
        }
    }

    /// <summary>
    /// Runs after the game save changes. It picks the first id, counting up from 1, that has no
    /// entry or has 0 stars. For example, {1:3, 2:1, 3:0} gives 3, and {1:2, 2:3} also gives 3. The
    /// id is saved, but the map is not rebuilt here.
    /// </summary>
    public static void ReloadWorldItem()
    {
        HometownManager.LoadWorldItem();
        HometownManager.currentMapId = 1;
        while (HometownManager.worldItem.mapStarsDict.ContainsKey(HometownManager.currentMapId) && HometownManager.worldItem.mapStarsDict[HometownManager.currentMapId] > 0)
        {
            HometownManager.currentMapId++;
        }
        HometownManager.SetCurrentMapId(HometownManager.currentMapId);
    }

    private static void ScheduleNotification()
    {
        // A notification is scheduled only when the map in view is under construction; its delay
        // is the remaining unlock time.
        if (HometownManager._unlockingMapItem != null && HometownManager._unlockingMapItem.IsMapUnlocking(HometownManager.currentMapId))
        {
            NotificationLocalManager.ScheduleDelayedNotification("Map contruction completed!", HometownManager._unlockingMapItem.unlockRemainingTimeSpan, "notification.wav", 1);
        }
    }

    /// <summary>
    /// Not saved to PlayerPrefs, so a restart restores the previously stored id.
    /// </summary>
    public static void ResetCurrentMapId()
    {
        HometownManager.currentMapId = 1;
    }

    /// <summary>
    /// Lets a listener that subscribed late ask for the pending item again. It does nothing when no
    /// unlock is running.
    /// </summary>
    public static void OnUnlockingMapItemInitialized()
    {
        if (HometownManager.unlockingMapItemInitializedEvent != null && HometownManager._unlockingMapItem != null)
        {
            HometownManager.unlockingMapItemInitializedEvent(HometownManager._unlockingMapItem);
        }
    }

    public static void GoToCurrentMap(bool isFade = false)
    {
        HometownManager.GoToMap(HometownManager.currentMapId, isFade);
    }

    private static void SetCurrentMapId(int mapId)
    {
        HometownManager.currentMapId = mapId;
        PlayerPrefs.SetInt("HomeTownCurrentMapId", HometownManager.currentMapId);
    }

    /// <summary>
    /// A locked map in the pending list is either finished at once, when its end date has passed,
    /// or shown as under construction. FinishUnlocking(false) is used here so that it does not
    /// navigate again.
    /// </summary>
    public static void GoToMap(int mapId, bool isFade = false)
    {
        bool isUnlocking = false;
        bool isUnlocked = HometownManager.IsMapUnlocked(mapId);
        if (!isUnlocked && HometownManager._unlockingMapItem != null && HometownManager._unlockingMapItem.IsMapUnlocking(mapId))
        {
            if (DateTimeUtils.IsPast(HometownManager._unlockingMapItem.unlockEndDateTime))
            {
                HometownManager.FinishUnlocking(false);
            }
            else
            {
                isUnlocking = true;
            }
        }
        // Shows or hides the construction overlay before the map changes.
        HometownManager.ToggleMapUnlocking(isUnlocking, isFade);
        HometownManager.SetCurrentMapId(mapId);
        // The id is saved before the world is rebuilt. An unfinished map is built to its unlock
        // progress, and 1f means fully built.
        WorldManager.ChangeCurrentWorldMap(HometownManager.currentMapId, isUnlocking ? ((float)HometownManager._unlockingMapItem.unlockProgress) : 1f);
        TwoTouchPan.ResetPanPosition();
        GE_OrbitCamera.AutoZoom();
        if (HometownManager.mapChangedEvent != null)
        {
            int starCount = isUnlocked ? HometownManager.GetStarCount(mapId) : 0;
            // Previous is enabled for any id of 2 or more. Next is enabled once this map's stars
            // reach MIN_HOME_TOWN_UNLOCK_STAR_COUNT.
            bool unlockPrevBtn = mapId >= 2;
            bool unlockNextBtn = HometownManager.GetStarCount(mapId) >= Constants.MIN_HOME_TOWN_UNLOCK_STAR_COUNT;
            HometownManager.mapChangedEvent(HometownManager.currentMapId, starCount, unlockPrevBtn, unlockNextBtn);
        }
        GadgetManager.ResetGadgets();
    }

    /// <summary>
    /// Runs after a game ends. If an unlocked map is still uncleared (GetEarliestUnclearedMap &gt;
    /// 0), the player is sent there. Otherwise the target is unlockedMapCount + 1: below
    /// STARTING_LOCKED_MAP it is unlocked and saved at once; from that id on, a timed unlock starts
    /// if none is pending. For example, with 4 maps unlocked and all cleared, the target is 5.
    /// </summary>
    public static void CheckUnlockNextMap()
    {
        if (HometownManager.worldItem == null)
        {
            return;
        }
        int earliestUnclearedMap = HometownManager.worldItem.GetEarliestUnclearedMap();
        bool allMapsCleared = earliestUnclearedMap <= 0;
        int mapId = (!allMapsCleared) ? earliestUnclearedMap : (HometownManager.worldItem.unlockedMapCount + 1);
        if (allMapsCleared)
        {
            if (mapId >= Constants.STARTING_LOCKED_MAP)
            {
                if (HometownManager._unlockingMapItem == null && allMapsCleared)
                {
                    HometownManager.SetUnlockingNewMap();
                }
            }
            else
            {
                HometownManager.worldItem.UnlockNextMap();
                HometownManager.Write();
            }
        }
        HometownManager.GoToMap(mapId, false);
    }

    public static void SetUnlockingNewMap()
    {
        // The group covers the next UNLOCKING_MAP_COUNT ids after the unlocked count. For example,
        // with 10 unlocked and a count of 3, it unlocks 11, 12 and 13.
        DateTime unlockEndDateTime = DateTimeUtils.Now().AddSeconds(Constants.MAP_UNLOCK_TIME_SECONDS);
        List<int> mapIdsToUnlock = new List<int>();
        for (int i = 1; i <= Constants.UNLOCKING_MAP_COUNT; i++)
        {
            if (HometownManager.worldItem != null)
            {
                mapIdsToUnlock.Add(HometownManager.worldItem.unlockedMapCount + i);
            }
        }
        // The item is created and announced first, then saved to PlayerPrefs so a restart can
        // rebuild it.
        HometownManager.InitializeUnlockingMapItem(unlockEndDateTime, mapIdsToUnlock);
        DateTimeUtils.SetPlayerPrefs("MapUnlockEndDateTime", unlockEndDateTime);
        PlayerPrefsX.SetIntArray("MapUnlockIds", mapIdsToUnlock.ToArray());
    }

    public static void InitializeUnlockingMapItem(DateTime unlockEndDateTime, List<int> mapIdsToUnlock)
    {
        HometownManager._unlockingMapItem = new MapItem(unlockEndDateTime, mapIdsToUnlock);
        HometownManager.OnUnlockingMapItemInitialized();
    }

    /// <summary>
    /// Intended for polling. It returns zero when nothing is pending, and when the item reports
    /// itself unlocked it finishes the unlock before returning zero.
    /// </summary>
    public static TimeSpan GetMapUnlockTimeSpan()
    {
        if (HometownManager._unlockingMapItem == null)
        {
            return default(TimeSpan);
        }
        if (!HometownManager._unlockingMapItem.isUnlocked)
        {
            return HometownManager._unlockingMapItem.unlockRemainingTimeSpan;
        }
        HometownManager.FinishUnlocking();
        return default(TimeSpan);
    }

    public static void UnlockMapWithCurrency()
    {
        if (HometownManager._unlockingMapItem == null)
        {
            return;
        }
        CurrencyItem unlockCost = HometownManager._unlockingMapItem.unlockCost;
        // When the player is short of currency, a quick-shop message offers the cost and nothing
        // is spent.
        if (!CurrencyManager.CheckCurrency(unlockCost))
        {
            new Message
            {
                format = MessageFormat.QuickShop,
                cost = unlockCost
            }.Show();
            return;
        }
        CurrencyManager.SpendCurrency(unlockCost, null, null);
        GameAnalyticsManager.CurrencySpent(unlockCost.amount, unlockCost.itemType.ToString().ToLower(), "unlock_map");
        HometownManager.FinishUnlocking();
    }

    public static void UnlockMapWithVideoReward()
    {
        if (HometownManager._unlockingMapItem == null)
        {
            return;
        }
        // FinishUnlocking is passed as the reward callback, so the unlock happens only when
        // AdsManager invokes it.
        AdsManager.ShowRewardedVideo(AdTag.MapUnlock, new UnityAction(HometownManager.FinishUnlocking), null);
    }

    private static void FinishUnlocking()
    {
        HometownManager.FinishUnlocking(true);
    }

    /// <summary>
    /// Each pending id is added to the world item. The pending state and its PlayerPrefs are then
    /// cleared, the overlay is hidden and the dictionary is saved. Only while the hometown world is
    /// active is the current map rebuilt with a fade.
    /// </summary>
    private static void FinishUnlocking(bool goToCurrentMap)
    {
        if (HometownManager._unlockingMapItem != null && HometownManager._unlockingMapItem.mapIdUnlockingList != null && HometownManager.worldItem != null)
        {
            int i = 0;
            int count = HometownManager._unlockingMapItem.mapIdUnlockingList.Count;
            while (i < count)
            {
                HometownManager.worldItem.UnlockMap(HometownManager._unlockingMapItem.mapIdUnlockingList[i]);
                i++;
            }
        }
        HometownManager.UnlockUnlockingMap();
        HometownManager.ToggleMapUnlocking(false, false);
        if (HometownManager.worldItem != null)
        {
            HometownManager.Write();
        }
        if (goToCurrentMap && WorldManager.currentWorldType == WorldType.Hometown)
        {
            HometownManager.GoToCurrentMap(true);
        }
    }

    public static void UnlockUnlockingMap()
    {
        HometownManager._unlockingMapItem = null;
        if (HometownManager.unlockingMapItemInitializedEvent != null)
        {
            HometownManager.unlockingMapItemInitializedEvent(null);
        }
        // Deleting both keys keeps the static constructor from restoring a finished unlock.
        PlayerPrefs.DeleteKey("MapUnlockEndDateTime");
        PlayerPrefs.DeleteKey("MapUnlockIds");
    }

    public static void ToggleMapUnlocking(bool doShow, bool doFade = false)
    {
        if (HometownManager.mapUnlockToggledEvent != null)
        {
            HometownManager.mapUnlockToggledEvent(doShow, doFade);
        }
    }

    /// <summary>
    /// Only key presence counts, so a map stored with 0 stars is unlocked.
    /// </summary>
    public static bool IsMapUnlocked(int mapId)
    {
        return HometownManager.worldItem != null && HometownManager.worldItem.mapStarsDict != null && HometownManager.worldItem.mapStarsDict.ContainsKey(mapId);
    }

    public static int GetStarCount(int mapId)
    {
        if (HometownManager.worldItem != null)
        {
            return HometownManager.worldItem.GetMapStarCount(mapId);
        }
        return 0;
    }

    /// <summary>
    /// Ignores locked maps and results under 1 star. The dictionary is saved only when
    /// UpdateCheckMapStarCount reports a change, but achievements, leaderboards and social posts
    /// are reported on every qualifying result.
    /// </summary>
    public static void CheckStarCount(int starCount)
    {
        if (HometownManager.IsMapUnlocked(HometownManager.currentMapId) && starCount >= 1)
        {
            if (HometownManager.worldItem.UpdateCheckMapStarCount(HometownManager.currentMapId, starCount, false))
            {
                HometownManager.Write();
            }
            AchievementManager.Report(Achievement.Maps, HometownManager.worldItem.unlockedMapCount);
            LeaderboardManager.Report(Leaderboard.Maps, HometownManager.worldItem.unlockedMapCount);
            HometownManager.CheckPostFacebookScore();
            GameFacebookManager.PostCelebrateStory(string.Format("map/{0}", HometownManager.currentMapId), false, false);
        }
    }

    /// <summary>
    /// The posted score is the unlocked map count, and it is posted only when it exceeds the
    /// player's stored score.
    /// </summary>
    private static void CheckPostFacebookScore()
    {
        if (GameFacebookState.myPlayer.score < HometownManager.unlockedMapCount)
        {
            GameFacebookManager.PostScore(HometownManager.unlockedMapCount, false);
        }
    }

    /// <summary>
    /// An empty or missing dictionary is not saved, so a failed load cannot overwrite the stored
    /// stars from here.
    /// </summary>
    private static void Write()
    {
        if (HometownManager.worldItem != null && HometownManager.worldItem.mapStarsDict != null && HometownManager.worldItem.mapStarsDict.Count > 0)
        {
            GameSaveManager.SetIntDictionary("mapStarsDict", HometownManager.worldItem.mapStarsDict, SyncBehaviour.AutoSync);
        }
    }

    /// <summary>
    /// Repairs progress when nothing is unlocked or the current id lies past the unlocked maps plus
    /// one unlock group. With 5 unlocked and a group of 3, id 9 triggers UnlockMapTo(9) but id 8
    /// does not.
    /// </summary>
    public static void VerifyUnlockedMaps()
    {
        if (HometownManager.unlockedMapCount == 0 || HometownManager.currentMapId > HometownManager.unlockedMapCount + Constants.UNLOCKING_MAP_COUNT)
        {
            HometownManager.UnlockMapTo(HometownManager.currentMapId);
        }
    }

    /// <summary>
    /// Returns false only for mapCount of 0 or less. It unlocks up to mapCount, then sets 3 stars
    /// with the forced flag on ids 1 through count − 1, where count is the dictionary size. With 6
    /// entries, maps 1–5 get 3 stars and map 6 keeps its stored value.
    /// </summary>
    public static bool UnlockMapTo(int mapCount)
    {
        Debug.LogFormat("HometownManager:UnlockMapTo({0})", new object[]
        {
            mapCount
        });
        if (mapCount <= 0)
        {
            return false;
        }
        if (HometownManager.worldItem != null)
        {
            HometownManager.worldItem.UnlockMapUpTo(mapCount);
            int count = HometownManager.worldItem.mapStarsDict.Count;
            for (int i = 1; i < count; i++)
            {
                HometownManager.worldItem.UpdateCheckMapStarCount(i, 3, true);
            }
        }
        HometownManager.Write();
        // The pending unlock is dropped only when every id in its list is now unlocked.
        if (HometownManager._unlockingMapItem != null)
        {
            int unlockedCount = 0;
            foreach (int unlockingMapId in HometownManager._unlockingMapItem.mapIdUnlockingList)
            {
                if (HometownManager.IsMapUnlocked(unlockingMapId))
                {
                    unlockedCount++;
                }
            }
            if (unlockedCount >= HometownManager._unlockingMapItem.mapIdUnlockingList.Count)
            {
                HometownManager._unlockingMapItem = null;
            }
        }
        HometownManager.currentMapId = mapCount;
        // GoToMap saves this id and rebuilds the map.
        HometownManager.GoToCurrentMap(true);
        if (HometownManager.worldItemUpdatedEvent != null)
        {
            HometownManager.worldItemUpdatedEvent();
        }
        Debug.LogFormat("MapManager:UnlockMapTo - Succeed, worldItem.unlockedMapCount={0}", new object[]
        {
            HometownManager.worldItem.unlockedMapCount
        });
        return true;
    }
}
