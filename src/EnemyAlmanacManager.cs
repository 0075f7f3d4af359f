/*
 * Keeps the enemy almanac. On first use of the static class it loads the seen enemy ids from
 * player prefs and builds one entry per enemy that is visible in the almanac, unlocked when its id
 * was already seen. Init hands all entries to initializedEvent listeners and then selects the
 * default enemy. AddSeenEnemy records a new sighting, unlocks the matching entry and writes the
 * list back. Listeners learn of changes only through the static events, so they must subscribe
 * before Init or AddSeenEnemy run.
 */
using CalriRio;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Pairs one enemy's data with its unlocked flag, which changes only through ToggleUnlocked.
/// </summary>
public class AlmanacEntry : Item
{
    public EnemyData data;

    public AlmanacEntry(EnemyData data, bool isUnlocked)
    {
        this.data = data;
        ToggleUnlocked(isUnlocked);
    }

    public bool isUnlocked { get; private set; }

    public void ToggleUnlocked(bool isUnlocked)
    {
        this.isUnlocked = isUnlocked;
    }
}

public static class EnemyAlmanacManager
{
    public static event UnityAction<List<Item>> initializedEvent;
    public static event UnityAction<EnemyData> enemySeenEvent;
    public static event UnityAction<EnemyData> enemySelectedEvent;
    public static event UnityAction<bool> uiToggledEvent;

    const int DEFAULT_SELECTED_ENEMY_ID = 1;

    const string PREF_SEEN_ENEMY_IDS = "SeenMonsterIds";
    static Dictionary<int, AlmanacEntry> _almanacDict;
    static List<int> _enemySeenId;

    static EnemyAlmanacManager()
    {
        _almanacDict = new Dictionary<int, AlmanacEntry>();
        _enemySeenId = new List<int>();
        // The saved seen list must be loaded before the loop below, because each entry's unlocked
        // state is read from it.
        _enemySeenId = PlayerPrefsX.GetIntList(PREF_SEEN_ENEMY_IDS);
        var enemies = DatabaseManager.GetDatas<EnemyData>();
        foreach (var enemy in enemies)
        {
            if (enemy.visibleInAlmanc)
            {
                _almanacDict.Add(enemy.id, new AlmanacEntry(enemy, IsEnemySeen(enemy.id)));
            }
        }
    }

    public static void Init()
    {
        if (initializedEvent != null)
        {
            initializedEvent(_almanacDict.Values.Cast<Item>().ToList());
        }
        SetSelectedEnemy(DEFAULT_SELECTED_ENEMY_ID);
    }
    public static void AddSeenEnemy(int enemyId, bool writeNow = true)
    {
        // A repeated id returns here, so no event fires and nothing is written again.
        if (_enemySeenId.Contains(enemyId))
        {
            return;
        }
        _enemySeenId.Add(enemyId);
        // Ids of enemies hidden from the almanac are still stored as seen, but they raise no
        // event.
        if (_almanacDict.ContainsKey(enemyId))
        {
            _almanacDict[enemyId].ToggleUnlocked(IsEnemySeen(enemyId));
            if (enemySeenEvent != null)
            {
                enemySeenEvent(_almanacDict[enemyId].data);
            }
        }
        // With writeNow false the id is only added in memory, and it reaches player prefs on the
        // next call that writes.
        if (writeNow)
        {
            PlayerPrefsX.SetIntList(PREF_SEEN_ENEMY_IDS, _enemySeenId);
        }
    }
    public static bool IsEnemySeen(int enemyId)
    {
        return _enemySeenId.Contains(enemyId);
    }
    public static void SetSelectedEnemy(int enemyId)
    {
        if (enemySelectedEvent != null && _almanacDict.ContainsKey(enemyId))
        {
            enemySelectedEvent(_almanacDict[enemyId].data);
        }
    }
    public static void ToggleUI(bool isShown)
    {
        if (uiToggledEvent != null)
        {
            uiToggledEvent(isShown);
        }
        if (isShown)
        {
            StateManager.Set(State.EnemyAlmanac);
        }
    }
}
