/*
 * Sends gameplay, economy, tutorial, ad, share and notification events to Firebase Analytics and
 * to Unity's experimental AnalyticsEvent API. Most methods log a Firebase event and then a Unity
 * event with the same parameter names, but some send to only one of the two. Level names, unlocked
 * map count and card count are read from other managers at the moment of each call, so every event
 * carries the state current when it is logged. The only state kept here is whether the first
 * interaction was reported, which is persisted in PlayerPrefs and loaded by the static
 * constructor.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.Analytics.Experimental;

using Firebase.Analytics;

public static class GameAnalyticsManager {
    /// <summary>
    /// Reports the unlocked map count as text, for example "3", so "level" parameters built from it
    /// show progress reached rather than the map being played.
    /// </summary>
    private static string unlockedLevelName  { get { return HometownManager.unlockedMapCount.ToString(); } }
    private static string currentLevelName   { get { return WorldManager.currentWorldMapName; } }
    private static int currentCardCount { get { return CardManager.unlockedCardCount; } }
    
    /// <summary>
    /// Mirrors the "FirstInteractionSent" PlayerPrefs entry so the first-interaction event is sent
    /// once across sessions.
    /// </summary>
    private static bool _firstInteractionSent;

    static GameAnalyticsManager() {
        // The static constructor runs before any member is used, so the flag is loaded before
        // FirstInteraction reads it. A missing key reads as 0 and counts as not sent.
        _firstInteractionSent = PlayerPrefs.GetInt("FirstInteractionSent") == 1;
    }

    /// <summary>
    /// Unlike FirstInteraction, this method has no guard, so each call logs the event again.
    /// </summary>
    public static void FirstUserAgency() {
        FirebaseAnalytics.LogEvent("first_user_agency");
        AnalyticsEvent.Custom("first_user_agency");
    }

    public static void FirstUserPlay() {
        FirebaseAnalytics.LogEvent("first_user_play");
        AnalyticsEvent.Custom("first_user_play");
    }

    public static void FirstInteraction() {
        if(_firstInteractionSent) return;
        
        FirebaseAnalytics.LogEvent("first_interaction");
        AnalyticsEvent.FirstInteraction("1");
        // The in-memory flag blocks repeats in this session. The PlayerPrefs value reaches disk
        // only when Unity saves prefs, so a crash before that lets the event fire again on the
        // next launch.
        _firstInteractionSent = true;
        PlayerPrefs.SetInt("FirstInteractionSent", 1);
    }

    public static void TutorialStart(int tutorialId) {
        // Sends Firebase's standard tutorial-begin event with the id as item_id. It also sends a
        // per-id event such as "tutorial_start_2", so each tutorial is counted without filtering
        // by parameter.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin, FirebaseAnalytics.ParameterItemId, tutorialId);
        FirebaseAnalytics.LogEvent("tutorial_start_" + tutorialId);
        AnalyticsEvent.TutorialStart(tutorialId.ToString());
    }
    
    public static void TutorialComplete(int tutorialId) {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete, FirebaseAnalytics.ParameterItemId, tutorialId);
        FirebaseAnalytics.LogEvent("tutorial_complete_" + tutorialId);
        AnalyticsEvent.TutorialComplete(tutorialId.ToString());
    }

    public static void TutorialStep(int tutorialId, int stepIndex) {
        // For tutorial 3, step 1, this sends "tutorial_step_3" with step=1, and then
        // "tutorial_step_3_1".
        FirebaseAnalytics.LogEvent("tutorial_step_" + tutorialId, "step", stepIndex);
        FirebaseAnalytics.LogEvent("tutorial_step_" + tutorialId + "_" + stepIndex);
        AnalyticsEvent.TutorialStep(stepIndex, tutorialId.ToString());
    }

    public static void LevelStart(WorldType worldType) {
        // The enum is concatenated by name, so Hometown produces "level_start_Hometown".
        FirebaseAnalytics.LogEvent("level_start_" + worldType, "level", currentLevelName);
        AnalyticsEvent.Custom("level_start_" + worldType, new Dictionary<string, object> {{"level", currentLevelName}});
        
        // Only these two world types also get a per-level event named after the current map. Other
        // world types get only the world-type event.
        if(worldType == WorldType.Hometown || worldType == WorldType.Whale) {
            FirebaseAnalytics.LogEvent("level_start_" + currentLevelName, "card_count", currentCardCount);
            // The win stack is sent only to Unity, not to Firebase.
            AnalyticsEvent.LevelStart(currentLevelName, new Dictionary<string, object> {
                {"card_count", currentCardCount},
                {"win_stack", Player.winStack}
            });
        } 
    }

    public static void LevelComplete(WorldType worldType, int score, int waveCount, int killCount) {
        // Uses the Parameter-array overload because Firebase's single-pair overload can carry only
        // one value.
        FirebaseAnalytics.LogEvent("level_complete_" + worldType, 
            new Parameter(FirebaseAnalytics.ParameterLevel, currentLevelName),
            new Parameter("score", score),
            new Parameter("wave_count", waveCount),
            new Parameter("kill_count", killCount)
        );
        AnalyticsEvent.Custom("level_complete_" + worldType, new Dictionary<string, object> {
            {"level", currentLevelName},
            {"score", score},
            {"wave_count", waveCount},
            {"kill_count", killCount},
        });
        
        // Mirrors LevelStart's split: the per-map event is sent only for Hometown and Whale maps.
        if(worldType == WorldType.Hometown || worldType == WorldType.Whale) {
            FirebaseAnalytics.LogEvent("level_complete_" + currentLevelName, 
                new Parameter("score", score),
                new Parameter("wave_count", waveCount),
                new Parameter("kill_count", killCount)
            );
            AnalyticsEvent.LevelComplete(currentLevelName, new Dictionary<string, object> {
                {"score", score},
                {"wave_count", waveCount},
                {"kill_count", killCount},
            });
        } 
    }

    public static void LevelFail(WorldType worldType, int score, int waveCount, int killCount) {
        FirebaseAnalytics.LogEvent("level_fail_" + worldType, 
            new Parameter(FirebaseAnalytics.ParameterLevel, currentLevelName),
            new Parameter("score", score),
            new Parameter("wave_count", waveCount),
            new Parameter("kill_count", killCount)
        );
        AnalyticsEvent.Custom("level_fail_" + worldType, new Dictionary<string, object> {
            {"level", currentLevelName},
            {"score", score},
            {"wave_count", waveCount},
            {"kill_count", killCount},
        });
        
        // Same per-map split as LevelComplete, with fail in place of complete.
        if(worldType == WorldType.Hometown || worldType == WorldType.Whale) {
            FirebaseAnalytics.LogEvent("level_fail_" + currentLevelName, 
                new Parameter("score", score),
                new Parameter("wave_count", waveCount),
                new Parameter("kill_count", killCount)
            );
            AnalyticsEvent.LevelFail(currentLevelName, new Dictionary<string, object> {
                {"score", score},
                {"wave_count", waveCount},
                {"kill_count", killCount},
            });
        } 
    }

    public static void CoinAcquired(int amount, bool isIAP = false) {
        CurrencyAcquired(amount, "coin", false);
    }

    public static void GemAcquired(int amount, bool isIAP = false) {
        CurrencyAcquired(amount, "gem", isIAP);
    }

   /// <summary>
   /// Sends to Firebase only, as the standard earn-virtual-currency event with the currency name
   /// and amount.
   /// </summary>
   private static void CurrencyAcquired(int amount, string currencyName, bool isIAP = false) {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, 
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currencyName),
            new Parameter(FirebaseAnalytics.ParameterValue, amount)
        );
    }

    public static void CoinSpent(int amount, string context) {
        CurrencySpent(amount, "coin", context);
    }

    public static void GemSpent(int amount, string context) {
        CurrencySpent(amount, "gem", context);
    }

    /// <summary>
    /// Sends to Firebase only, as the standard spend-virtual-currency event with the currency name
    /// and amount.
    /// </summary>
    public static void CurrencySpent(int amount, string currencyName, string context) {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, 
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currencyName),
            new Parameter(FirebaseAnalytics.ParameterValue, amount)
        );
    }

    public static void StoreItemClick(string itemId, string itemName, int currentCount = 0, bool isIAP = false) {
        // The event name comes from the display name, so "Gem Pack" becomes "buy_gem_pack". A null
        // itemName throws at Replace before anything is logged.
        FirebaseAnalytics.LogEvent("buy_" + itemName.Replace(" ", "_").ToLower(), 
            new Parameter(FirebaseAnalytics.ParameterItemId, itemId),
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter("current_amount", currentCount)
        );
        // isIAP selects the premium store type and false selects the soft store type.
        AnalyticsEvent.StoreItemClick(isIAP ? StoreType.Premium : StoreType.Soft, itemId, itemName,new Dictionary<string, object>{{"current_amount", currentCount}});
    }

    public static void IAPTransaction(string transactionContext, float price, string itemId, string itemType = null, string transactionId = null) {
        // Sends to Unity only, with the unlocked map count passed as the level.
        AnalyticsEvent.IAPTransaction(transactionContext, price, itemId, itemType, unlockedLevelName, transactionId);
    }

    public static void UpgradeGadget(string itemName, int itemLevel, int totalItemLevel) {
        FirebaseAnalytics.LogEvent("upgrade_gadget", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterLevel, itemLevel),
            new Parameter("total_item_level", totalItemLevel)
        );
        AnalyticsEvent.Custom("upgrade_gadget", new Dictionary<string, object> {
            {"item_name", itemName},
            {"item_level", itemLevel},
            {"total_item_level", totalItemLevel}
        });
    }

    public static void ConsumableAcquiredFromGame(int amount, string itemName) {
        // Replaces a null name with a placeholder so the item-name parameter is never null. The
        // same pattern appears in the next two methods.
        if(itemName == null) {
            itemName = "consumable";
        }

        FirebaseAnalytics.LogEvent("consumables_obtain",
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, amount),
            new Parameter("level", unlockedLevelName)
        );
    }

    public static void ConsumableAcquiredFromShop(int amount, string itemName, int currentCoins) {
        if(itemName == null) {
            itemName = "consumable";
        }

        FirebaseAnalytics.LogEvent("consumables_buy",
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, amount),
            new Parameter("current_coins", currentCoins),
            new Parameter("level", unlockedLevelName)
        );
        // Records a shop purchase as a soft acquisition of item type "consumable", with the
        // current coin balance attached.
        AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "shop", amount, itemName, "consumable", unlockedLevelName, null, new Dictionary<string, object> {
            {"current_coins", currentCoins}
        });
    }

    public static void ConsumableSpend(int amount, string itemName) {
        if(itemName == null) {
            itemName = "consumable";
        }

        FirebaseAnalytics.LogEvent("consumable_spend",
            new Parameter("level", unlockedLevelName),
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, amount)
        );
        // Spending is also tagged with "shop" as its transaction context, whatever the source of
        // the spend.
        AnalyticsEvent.ItemSpent(AcquisitionType.Soft, "shop", amount, itemName, "consumable", unlockedLevelName);
    }

    /// <summary>
    /// Card draw start, draw completion and card acquisition are sent to Firebase only.
    /// </summary>
    public static void CardDrawStart(string itemName) {
        FirebaseAnalytics.LogEvent("card_draw_start", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter("level", unlockedLevelName)
        );
    }

    public static void CardDrawComplete(string itemName) {
        FirebaseAnalytics.LogEvent("card_draw_complete", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter("level", unlockedLevelName)
        );
    }

    public static void CardAcquired(int amount, string itemName) {
        FirebaseAnalytics.LogEvent("card_obtain", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, amount)
        );
    }

    /// <summary>
    /// Evolution with coins and evolution with gems are separate events, so each one carries its
    /// own balance parameter.
    /// </summary>
    public static void CardEvolveWithCoins(string itemName, int count, int currentCoins) {
        FirebaseAnalytics.LogEvent("card_evolve_coins", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, count),
            new Parameter("current_coins", currentCoins)
        );
        AnalyticsEvent.Custom("card_evolve_coins", new Dictionary<string, object> {
            {"item_name", itemName},
            {"count", count},
            {"current_coins", currentCoins}
        });
    }

    public static void CardEvolveWithGems(string itemName, int count, int currentGems) {
        FirebaseAnalytics.LogEvent("card_evolve_gems", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, count),
            new Parameter("current_gems", currentGems)
        );
        AnalyticsEvent.Custom("card_evolve_gems", new Dictionary<string, object> {
            {"item_name", itemName},
            {"count", count},
            {"current_gems", currentGems}
        });
    }

    public static void CardStats(string itemName, int gameCount, int zeroStarCount, int oneStarCount, int twoStarsCount, int threeStarsCount) {
        // The Firebase name is normalized but the Unity name is not: "Fire Tower" becomes
        // "card_stats_fire_tower" in Firebase and "card_stats_Fire Tower" in Unity. A null
        // itemName throws here.
        FirebaseAnalytics.LogEvent("card_stats_" + itemName.Replace(" ", "_").ToLower(), 
            new Parameter("game_count", gameCount),
            new Parameter("star_0_count", zeroStarCount),
            new Parameter("star_1_count", oneStarCount),
            new Parameter("star_2_count", twoStarsCount),
            new Parameter("star_3_count", threeStarsCount)
        );
        AnalyticsEvent.Custom("card_stats_" + itemName, new Dictionary<string, object> {
            {"game_count", gameCount},
            {"star_0_count", zeroStarCount},
            {"star_1_count", oneStarCount},
            {"star_2_count", twoStarsCount},
            {"star_3_count", threeStarsCount}
        });
    }

    public static void CardResult(string itemName, bool won) {
        // The outcome selects the event name, so wins and losses are counted as separate events.
        FirebaseAnalytics.LogEvent(won ? "card_result_won" : "card_result_lose", 
            new Parameter("item_name", itemName)
        );
        AnalyticsEvent.Custom(won ? "card_result_won" : "card_result_lose", new Dictionary<string, object> {
            {"item_name", itemName}
        });
    }

    public static void CompleteDungeon(string itemName, bool success) {
        FirebaseAnalytics.LogEvent("dungeon_complete", 
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, success ? 1 : 0),
            new Parameter("level", unlockedLevelName)
        );
        AnalyticsEvent.Custom("dungeon_complete", new Dictionary<string, object> {
            {"item_name", itemName},
            {"success", success},
            {"level", unlockedLevelName}
        });
    }

    public static void CompleteGoldRush(int waveNum) {
        // Uses Firebase's single-parameter overload because only the wave number is sent.
        FirebaseAnalytics.LogEvent("goldrush_complete", "wave_num", waveNum);
        AnalyticsEvent.Custom("goldrush_complete", new Dictionary<string, object> {
            {"wave_num", waveNum}
        });
    }

    public static void LogGoldRushTower(int waveNum, int cardId) {
        // The card id travels as the standard item_id in Firebase and as "card_id" in Unity.
        FirebaseAnalytics.LogEvent("goldrush_tower", 
            new Parameter("wave_num", waveNum),
            new Parameter(FirebaseAnalytics.ParameterItemId, cardId)
        );
        AnalyticsEvent.Custom("goldrush_tower", new Dictionary<string, object> {
            {"wave_num", waveNum},
            {"card_id", cardId}
        });
    }

    public static void ShareSocial(string platform) {
        FirebaseAnalytics.LogEvent("social_share", 
            new Parameter(FirebaseAnalytics.ParameterLevel, currentLevelName),
            new Parameter("platform", platform)
        );
        // The platform string travels only in the custom parameters, next to the current map name.
        AnalyticsEvent.SocialShare(ShareType.Image, 0, null, null, new Dictionary<string, object> {
            {"level", currentLevelName},
            {"platform", platform}
        });
    }

    public static void ShareFacebook() {
        FirebaseAnalytics.LogEvent("share_facebook", "level", currentLevelName);
        AnalyticsEvent.SocialShare(ShareType.Image, SocialNetwork.Facebook, null, null, new Dictionary<string, object> {
            {"level", currentLevelName}
        });
    }

    public static void ShowRewardedVideoAd(string tag) {
        // Tells Unity the ad is rewarded and uses the tag as the placement id.
        FirebaseAnalytics.LogEvent("ad_start", "tag", tag);
        AnalyticsEvent.AdStart(true, null, tag);
    }

    public static void CompleteRewardedVideoAd(string tag, int totalWatched) {
        // The tag is renamed to placement_id here, whereas ad_start sends it as "tag".
        FirebaseAnalytics.LogEvent("ad_complete", 
            new Parameter("placement_id", tag), 
            new Parameter("total_watched", totalWatched)
        );
        
        AnalyticsEvent.Custom("ad_complete", new Dictionary<string, object> { 
            {"placement_id", tag}, 
            {"total_watched", totalWatched}
        });
    }

    public static void NotificationLaunch(int id) {
        // The id is sent as a number to Firebase and as a string to Unity's push-click event.
        FirebaseAnalytics.LogEvent("notification", FirebaseAnalytics.ParameterItemId, id);
        AnalyticsEvent.PushNotificationClick(id.ToString());
    }
}
