/*
 * Manages revives within one game: at most one subscription revive and up to three gem revives at
 * rising costs of 2, 5 and 10 gems. Both counters reset when GameManager raises gameEndedEvent.
 * ShowAskRevive either ends the game or raises askReviveToggledEvent to show the prompt, and both
 * revive paths go through DoRevive, which revives the house, hides the prompt and raises
 * revivedEvent.
 */
using CalriRio;
using UnityEngine;
using UnityEngine.Events;


public static class ReviveManager
{
    private const int MAX_SUBSCRIPTION_REVIVE = 1;
    private static readonly int[] REVIVE_GEM_COSTS = {2, 5, 10};


    public static event UnityAction<bool> askReviveToggledEvent;
    public static event UnityAction revivedEvent;

    public static bool allowSubscriptionRevive
    {
        get { return _subscriptionReviveCount < MAX_SUBSCRIPTION_REVIVE; }
    }

    public static CurrencyItem reviveGemCost
    {
		// The index is clamped to the last cost: one earlier gem revive costs 5, and three or more
		// cost 10.
		get { return new CurrencyItem(ItemType.Gem, REVIVE_GEM_COSTS[Mathf.Min(REVIVE_GEM_COSTS.Length - 1, _gemReviveCount)]); }
    }


    static ReviveManager()
    {
        GameManager.gameEndedEvent += Reset;
    }


    private static int _subscriptionReviveCount;
    private static int _gemReviveCount;


    // Private

    private static void Reset()
    {
        _subscriptionReviveCount = 0;
        _gemReviveCount = 0;
    }


    // Public

    public static void ShowAskRevive()
    {
        // Once three gem revives have been used, the game ends instead of asking.
        if (_gemReviveCount >= REVIVE_GEM_COSTS.Length)
        {
            GameManager.EndGame();
            return;
        }
        ToggleAskRevive();
    }


    public static void ToggleAskRevive(bool doShow = true)
    {
        if (askReviveToggledEvent != null)
        {
            askReviveToggledEvent(doShow);
        }
    }


    public static void ReviveWithGems(UnityAction onCancel)
    {
        // Without enough gems, a quick-shop message opens instead, and onCancel is passed to it as
        // its cancel callback.
        if (CurrencyManager.CheckCurrency(reviveGemCost))
        {
            // Success
            CurrencyManager.SpendCurrency(reviveGemCost);
            GameAnalyticsManager.CurrencySpent(reviveGemCost.amount, reviveGemCost.itemType.ToString().ToLower(), "revive");

            DoRevive();
            // The count rises only after a paid revive, so the next revive costs the next step.
            _gemReviveCount++;
            return;
        }
        // Fail
        new Message
            {
                format = MessageFormat.QuickShop, 
                cost = reviveGemCost,
                cancelCallback = onCancel
            }.Show();
    }


    public static void ReviveWithSubscription()
    {
        // Only one subscription revive is allowed per game; later calls do nothing. A successful
        // revive also unpauses the game.
        if (allowSubscriptionRevive)
        {
            DoRevive();
            _subscriptionReviveCount++;
            UIInGame.DoTogglePause(false);
        }
    }


    private static void DoRevive()
    {
        House.ReviveInstance();
        ToggleAskRevive(false);
        if (revivedEvent != null)
        {
            revivedEvent();
        }
    }
}
