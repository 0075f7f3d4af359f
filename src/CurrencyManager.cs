using UnityEngine.Events;
using CalriRio;

/// <summary>
/// The player's coins and gems, kept in the game save. Spending checks the balance first: when
/// short nothing is taken and onFailed runs.
/// </summary>
public static class CurrencyManager
{
    private const string GS_COINS = "coins";
    private const string GS_GEMS = "gems";

    public static event UnityAction<int> coinsChangedEvent;
    public static event UnityAction<int> gemsChangedEvent;
    public static event UnityAction<bool> uiToggledEvent;
    public static event UnityAction<bool> rewardedVideoUIToggledEvent;

    public static int coinCount
    {
        get { return GameSaveManager.GetInt(GS_COINS, Constants.DEFAULT_COINS); }
        private set
        {
            GameSaveManager.SetInt(GS_COINS, value, SyncBehaviour.AutoSync);
            if (coinsChangedEvent != null) coinsChangedEvent(value);
        }
    }

    public static int gemCount
    {
        get { return GameSaveManager.GetInt(GS_GEMS, Constants.DEFAULT_GEMS); }
        private set
        {
            GameSaveManager.SetInt(GS_GEMS, value, SyncBehaviour.AutoSync);
            if (gemsChangedEvent != null) gemsChangedEvent(value);
        }
    }

    /// <summary>
    /// Adds coins or gems; other currencies cannot be held and return false.
    /// </summary>
    public static bool AddCurrency(CurrencyItem currency)
    {
        if (null == currency)
        {
            return false;
        }
        switch (currency.itemType)
        {
            case ItemType.Coin:
                coinCount += currency.amount;
                return true;
            case ItemType.Gem:
                gemCount += currency.amount;
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// True when the player can pay this cost. A rewarded video is payable while one is available;
    /// real money is paid through the store.
    /// </summary>
    public static bool CheckCurrency(CurrencyItem currency)
    {
        if (null == currency || currency.amount <= 0)
        {
            return true;
        }
        switch (currency.itemType)
        {
            case ItemType.Coin:
                return coinCount >= currency.amount;
            case ItemType.Gem:
                return gemCount >= currency.amount;
            case ItemType.RewardedVideo:
                return AdsManager.IsRewardedVideoAvailable();
            case ItemType.Money:
                return true;
            default:
                return false;
        }
    }

    public static bool SpendCoins(int amount, UnityAction onSucceed = null, UnityAction onFailed = null)
    {
        return SpendCurrency(new CurrencyItem(ItemType.Coin, amount), onSucceed, onFailed);
    }

    public static bool SpendGems(int amount, UnityAction onSucceed = null, UnityAction onFailed = null)
    {
        return SpendCurrency(new CurrencyItem(ItemType.Gem, amount), onSucceed, onFailed);
    }

    /// <summary>
    /// Takes the cost when the player has it and runs onSucceed; otherwise takes nothing and runs
    /// onFailed. A cost of nothing always succeeds.
    /// </summary>
    public static bool SpendCurrency(CurrencyItem cost, UnityAction onSucceed = null, UnityAction onFailed = null)
    {
        bool isPaid = CheckCurrency(cost) && (null == cost || cost.amount <= 0 || Take(cost));
        if (isPaid)
        {
            if (onSucceed != null) onSucceed();
        }
        else
        {
            if (onFailed != null) onFailed();
        }
        return isPaid;
    }

    private static bool Take(CurrencyItem cost)
    {
        switch (cost.itemType)
        {
            case ItemType.Coin:
                coinCount -= cost.amount;
                return true;
            case ItemType.Gem:
                gemCount -= cost.amount;
                return true;
            default:
                return false;
        }
    }

    public static void ToggleUI(bool doShow = true)
    {
        if (uiToggledEvent != null) uiToggledEvent(doShow);
    }

    public static void ToggleRewardedVideoUI(bool doShow = true)
    {
        if (rewardedVideoUIToggledEvent != null) rewardedVideoUIToggledEvent(doShow);
    }
}
