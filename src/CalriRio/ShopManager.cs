/*
 * Holds the shop catalogue and runs purchases. At static construction, every non-null ShopData
 * becomes a ShopItem, grouped by item type. TryPurchase stores the item and the caller's success
 * callback in static fields, then sends payment by cost type to billing, gem or coin spending, or
 * a rewarded video, passing OnPurchaseSucceed as the success callback. OnPurchaseSucceed grants
 * the reward, removes ads when flagged, adds real-money spend to a PlayerPrefs total that sets the
 * tier, and logs analytics. Store-initiated and restored purchases enter through CheckPromotedIAP
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace CalriRio {
    public static class ShopManager {
        public const int CONVERSION_GEM_TO_COIN = 125;
        public const int CONVERSION_REAL_MONEY_TO_GEM = 15;
        /// <summary>
        /// Equals 15 × 125, the money-to-gem rate times the gem-to-coin rate.
        /// </summary>
        public const int CONVERSION_REAL_MONEY_TO_COIN = 1875;
        /// <summary>
        /// Spend thresholds, checked from highest to lowest in tier. For example, a total of 9.5
        /// fails the 19 check but passes 9, giving T2.
        /// </summary>
        const int TIER_THREE = 5;
        const int TIER_TWO = 9;
        const int TIER_ONE = 19;
        const string PREF_TOTAL_REAL_MONEY_SPENTED = "TotalRealMoneySpent";

        public static event UnityAction<List<BaseItem>> shopInitializedEvent;
        public static event UnityAction<bool, bool> currencyShopUIToggledEvent;

        /// <summary>
        /// Filled only in the static constructor. ShowCurrencyShop indexes the Coin and Gem keys
        /// directly, so both need at least one non-null ShopData.
        /// </summary>
        static Dictionary<ItemType, List<BaseItem>> _shopItemDict = new Dictionary<ItemType, List<BaseItem>>();
        static UnityAction _purchaseSucceedAction;
        /// <summary>
        /// The state to return to when the currency shop closes. It starts as MainMenu.
        /// </summary>
        static State _lastState = State.MainMenu;
        /// <summary>
        /// Only one purchase is tracked at a time: the success handler reads whatever item was
        /// stored last.
        /// </summary>
        static ShopItem _lastShopItem;

        public static Tier tier {
            get {
                var totalSpent = _totalRealMoneyPurchased;
                if (totalSpent >= TIER_ONE)
                    return Tier.T1;
                if (totalSpent >= TIER_TWO)
                    return Tier.T2;
                if (totalSpent >= TIER_THREE)
                    return Tier.T3;
                return Tier.Starter;
            }
        }

        /// <summary>
        /// PlayerPrefs.GetFloat returns 0 for a missing key, so a new player is Starter tier and
        /// hasPaidRealMoney is false.
        /// </summary>
        static float _totalRealMoneyPurchased {
            get { return PlayerPrefs.GetFloat(PREF_TOTAL_REAL_MONEY_SPENTED); }
            set { PlayerPrefs.SetFloat(PREF_TOTAL_REAL_MONEY_SPENTED, value); }
        }

        public static bool hasPaidRealMoney {
            get { return _totalRealMoneyPurchased > 0f; }
        }

        /// <summary>
        /// Runs once, on first use of the class, so the billing events are subscribed exactly once.
        /// </summary>
        static ShopManager() {
            var shopDatas = DatabaseManager.GetDatas<ShopData>();
            for (int i = 0; i < shopDatas.Count; i++) {
                var data = shopDatas[i];
                if (data == null) continue;
                var itemType = data.itemType;
                if (!_shopItemDict.ContainsKey(itemType)) {
                    _shopItemDict.Add(itemType, new List<BaseItem>());
                }
                _shopItemDict[itemType].Add(new ShopItem(data));
            }

            BillingManager.promotedIAPTriggeredEvent += CheckPromotedIAP;
            BillingManager.purchaseRestoredEvent += CheckPromotedIAP;
        }

        public static void UpdateEquipSlots(ItemType slotType) {
            switch (slotType) {
                case ItemType.Consumable:
                    ConsumableManager.FireConsumsablesUpdatedEvent();
                    break;
            }
        }

        public static void TryPurchase(ShopItem shopItem, UnityAction onSucceed, UnityAction onFailed = null) {
            // A null item returns without calling onFailed.
            if (shopItem == null) {
                return;
            }
            _lastShopItem = shopItem;
            var cost = shopItem.shopData.cost;
            _purchaseSucceedAction = onSucceed;
            // Cost types other than these four do nothing, and neither callback runs.
            switch (cost.itemType) {
                case ItemType.Money:
                    BillingManager.Purchase(shopItem.shopData.productId, OnPurchaseSucceed, onFailed, false);
                    break;
                case ItemType.Gem:
                    CurrencyManager.SpendGems(cost.amount, OnPurchaseSucceed, onFailed);
                    // The analytics call is made right after the spend request, not inside the
                    // success callback.
                    GameAnalyticsManager.GemSpent(cost.amount, shopItem.itemType.ToString().ToLower());
                    break;
                case ItemType.Coin:
                    CurrencyManager.SpendCoins(cost.amount, OnPurchaseSucceed, onFailed);
                    GameAnalyticsManager.CoinSpent(cost.amount, shopItem.itemType.ToString().ToLower());
                    break;
                case ItemType.RewardedVideo:
                    // FreeCoins stays the tag for any reward type other than Gem, CardMachine or
                    // Consumable. The video path passes no failure callback.
                    AdTag adTag = AdTag.FreeCoins;
                    switch (shopItem.shopData.itemType) {
                        case ItemType.Gem:
                            adTag = AdTag.FreeGems;
                            break;
                        case ItemType.CardMachine:
                            adTag = AdTag.DailyCardShop;
                            break;
                        case ItemType.Consumable:
                            adTag = AdTag.PrizeDeal;
                            break;
                    }
                    AdsManager.ShowRewardedVideo(adTag, OnPurchaseSucceed, null);
                    break;
            }
        }

        static void OnPurchaseSucceed() {
            // A null item still falls through to the caller's callback below.
            if (_lastShopItem != null && _lastShopItem.shopData != null) {
                var shopData = _lastShopItem.shopData;
                //获得商品
                Item.TryObtain(_lastShopItem.itemType, _lastShopItem.amount, shopData.rewardId);
                //修改玩家状态
                if (shopData.noAds) {
                    AdsManager.RemoveAds();
                }
                
                //记录花费购物金额
                if (!string.IsNullOrEmpty(shopData.productId)) {
                    // Only items with a product id add to the total, adding the cost in
                    // real-money units.
                    _totalRealMoneyPurchased += shopData.cost.floatAmount;
                }

                //Analytics
                switch (shopData.itemType) {
                    case ItemType.RewardedVideo:
                        break;
                    case ItemType.Coin:
                        // The second argument is true only when the cost was paid in real money.
                        GameAnalyticsManager.CoinAcquired(_lastShopItem.amount, shopData.cost.itemType == ItemType.Money);
                        break;
                    case ItemType.Gem:
                        GameAnalyticsManager.GemAcquired(_lastShopItem.amount, shopData.cost.itemType == ItemType.Money);                        
                        break;
                    case ItemType.CardMachine:
                        break;
                    case ItemType.Energy:
                        break;
                    case ItemType.Consumable:
                        // For consumables, the reward id doubles as the ConsumableType value.
                        var type = (ConsumableType)shopData.rewardId;
                        GameAnalyticsManager.ConsumableAcquiredFromShop(_lastShopItem.amount, type.ToString(), CurrencyManager.coinCount);
                        break;
                    case ItemType.Resource:

                        break;
                }
            }

            // On the CheckPromotedIAP path, this is whichever callback the last TryPurchase
            // stored, if any.
            if (_purchaseSucceedAction != null) {
                _purchaseSucceedAction();
            }
        }

        /// <summary>
        /// Handles a purchase started from the store page, or restored by the store, rather than
        /// TryPurchase. The item is rebuilt from the product id before the reward is granted.
        /// </summary>
        static void CheckPromotedIAP(string produceId) {
            Debug.LogFormat("ShopManager:CheckPromotedIAP({0})", produceId);
            var shopData = ShopDatabase.GetDataByProductId(produceId);
            // This overwrites the tracked item, so OnPurchaseSucceed grants the product that was
            // looked up here.
            _lastShopItem = new ShopItem(shopData);
            OnPurchaseSucceed();

            // Subscriptions get a thank-you text. Everything else lists the full reward string.
            string message = _lastShopItem.itemType == ItemType.Subscription ?
                             LocalizeUtils.Localize(TermCategory.Shop, "Thank you for subscribing!") :
                                             LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", _lastShopItem.shopData.rewardFullString);

            new Message() {
                format = MessageFormat.Reward,
                title = LocalizeUtils.Localize(TermCategory.Shop, "Purchase Succeed"),
                content = message
            }.Show();
        }

        public static void ShowCurrencyShop(bool isGem = false) {
            // The coin and gem item list is built only when something listens, coins first, then
            // gems.
            if (shopInitializedEvent != null) {
                var items = new List<BaseItem>();
                items.AddRange(_shopItemDict[ItemType.Coin]);
                items.AddRange(_shopItemDict[ItemType.Gem]);
                shopInitializedEvent(items);
            }
            ToggleCurrencyShop(true, isGem);
        }

        public static void ToggleCurrencyShop(bool doShow = true, bool isGem = false) {
            // During a tutorial, nothing happens, not even the UI event.
            if (TutorialManager.isRunningATutorial) {
                return;
            }
            if (currencyShopUIToggledEvent != null) {
                currencyShopUIToggledEvent(doShow, isGem);
            }
            var curState = StateManager.Get();
            // The return state is saved only when opening from somewhere other than Shop. For
            // example, MainMenu → show saves MainMenu; a second show keeps it; hide returns to
            // MainMenu.
            if (doShow && curState != State.Shop) {
                _lastState = curState;
            }
            StateManager.Set(doShow ? State.Shop : _lastState);
            // Billing authentication is retried on every open or close while billing is
            // unavailable.
            if (!BillingManager.isAvailable) {
                BillingManager.TryAuthentication();
            }
        }

        public static float GetRealMoneyValue(BaseItem bItem) {
            // The item reports a USD value, which billing converts to the local currency.
            var val = bItem.GetRealMoneyValue();
            return BillingManager.USDToLocalizedCurrency(val);
        }
    }
}
