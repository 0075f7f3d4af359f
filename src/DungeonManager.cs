using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

/// <summary>
/// The dungeon the player is in, if any. A dungeon is played in the Dungeon world and left for
/// the hometown afterwards. Its floors (Data/Dungeon) open one by one: each once as many dungeons
/// are completed as floors come before it.
/// </summary>
public static class DungeonManager
{
    const string PREF_COMPLETED_DUNGEON_COUNT = "completedDungeonCount";

    public static event UnityAction<bool> uiToggledEvent;
    public static event UnityAction<bool> detailUIToggledEvent;

    public static DungeonItem selectedDungeonItem { get; private set; }

    public static List<DungeonData> dungeonDataList
    {
        get { return DatabaseManager.GetDatas<DungeonData>(); }
    }

    public static bool isInDungeon
    {
        get { return selectedDungeonItem != null; }
    }

    public static int completedDungeonCount
    {
        get { return PlayerPrefs.GetInt(PREF_COMPLETED_DUNGEON_COUNT, 0); }
    }

    public static bool IsDungeonUnlocked(DungeonData dungeonData)
    {
        return dungeonData.id <= completedDungeonCount + 1;
    }

    public static void ToggleUI(bool doShow = true)
    {
        StateManager.Set(doShow ? State.Dungeon : State.MainMenu);
        if (uiToggledEvent != null)
            uiToggledEvent(doShow);
    }

    /// <summary>
    /// The detail of the dungeon entered, shown over its map until its battle is prepared.
    /// </summary>
    public static void ToggleDungeonDetailUI(bool doShow = true)
    {
        if (detailUIToggledEvent != null)
            detailUIToggledEvent(doShow);
    }

    /// <summary>
    /// For the dungeon screen: a locked dungeon is refused; otherwise it is selected and its map
    /// built in the Dungeon world, with its detail shown.
    /// </summary>
    public static void EnterDungeon(DungeonData dungeonData)
    {
        if (!IsDungeonUnlocked(dungeonData))
        {
            new Message
            {
                title = LocalizeUtils.Localize("Locked"),
                content = LocalizeUtils.LocalizeFormat(TermCategory.Dungeon, "Complete {0} dungeons to unlock.", dungeonData.id - 1)
            }.Show();
            return;
        }

        selectedDungeonItem = new DungeonItem(dungeonData);
        ToggleUI(false);
        WorldManager.GoToWorld(WorldType.Dungeon, false);
        ToggleDungeonDetailUI(true);
    }

    public static void SetDungeonComplete(bool isVictory)
    {
        if (!isInDungeon || !isVictory)
            return;

        PlayerPrefs.SetInt(PREF_COMPLETED_DUNGEON_COUNT, completedDungeonCount + 1);
        PlayerPrefs.Save();
    }

    public static void ClearDungeon()
    {
        selectedDungeonItem = null;
        ToggleDungeonDetailUI(false);
    }

    public static void ClearDungeonToHome()
    {
        ClearDungeon();
        WorldManager.GoHometown();
    }
}
