using UnityEngine;
using CalriRio;

/// <summary>
/// The dungeon the player is in, if any. A dungeon is played in the Dungeon world and left for
/// the hometown afterwards.
/// </summary>
public static class DungeonManager
{
    const string PREF_COMPLETED_DUNGEON_COUNT = "completedDungeonCount";

    public static DungeonItem selectedDungeonItem { get; private set; }

    public static bool isInDungeon
    {
        get { return selectedDungeonItem != null; }
    }

    public static int completedDungeonCount
    {
        get { return PlayerPrefs.GetInt(PREF_COMPLETED_DUNGEON_COUNT, 0); }
    }

    public static void ToggleUI(bool doShow = true)
    {
        StateManager.Set(doShow ? State.Dungeon : State.MainMenu);
    }

    /// <summary>
    /// No screen of this build shows the dungeon detail, so there is nothing to toggle.
    /// </summary>
    public static void ToggleDungeonDetailUI(bool doShow = true)
    {
    }

    /// <summary>
    /// For the dungeon screen: selects the dungeon and builds its map in the Dungeon world.
    /// </summary>
    public static void EnterDungeon(DungeonData dungeonData)
    {
        selectedDungeonItem = new DungeonItem(dungeonData);
        ToggleUI(false);
        WorldManager.GoToWorld(WorldType.Dungeon, false);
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
    }

    public static void ClearDungeonToHome()
    {
        ClearDungeon();
        WorldManager.GoHometown();
    }
}
