/*
 * Holds the player's building gold as one static count and raises goldChangedEvent after every
 * change made through its methods. A count at or above UNLIMITED_GOLDS_AMOUNT means unlimited
 * gold, and AddGold and SpendGold then leave it untouched.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class BuildingGoldManager
{
    public const int UNLIMITED_GOLDS_AMOUNT = 99999;

    public static event UnityEngine.Events.UnityAction goldChangedEvent;

    private const int START_GOLDS_DEFAULT = 200;
    private const int UNLIMITED_GOLDS_EVERY_MAP = 17;

    public static ObscuredInt goldCount { get; private set; }


    static bool _isUnlimitedGoldMap
    {
        get
        {
            return false;
        }
    }



    public static void AddGold(int c)
    {
        if (goldCount >= UNLIMITED_GOLDS_AMOUNT) return;

        goldCount += c;
        OnGoldChanged();
    }

    public static void SpendGold(int c)
    {
        if (goldCount >= UNLIMITED_GOLDS_AMOUNT) return;

        // The count is not clamped: spending 250 from 200 leaves -50, so any balance check belongs
        // to the caller.
        goldCount -= c;
        OnGoldChanged();
    }

    public static void ResetGold()
    {
        if (_isUnlimitedGoldMap)
        {
            goldCount = UNLIMITED_GOLDS_AMOUNT;
        }
        else
        {
            // A starting-coin buff of zero or less falls back to START_GOLDS_DEFAULT, which is
            // 200.
            goldCount = GadgetManager.GetBuffStartingCoin();
            if (goldCount <= 0)
            {
                goldCount = START_GOLDS_DEFAULT;
            }
        }

        OnGoldChanged();
    }

    public static void EmptyGold()
    {
        goldCount = 0;
        OnGoldChanged();
    }

    static void OnGoldChanged()
    {
        if (goldChangedEvent != null)
        {
            goldChangedEvent();
        }
    }
}
