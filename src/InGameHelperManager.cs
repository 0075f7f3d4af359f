/*
 * Runs the in-game helper. After repeated failures on one map it spawns helper balloons in later
 * waves, and it offers card deals that add an extra card slot when bought. UpdateTracker runs at
 * game end and counts failures per map, Init turns that count into wave numbers at game start, and
 * CheckTracker spawns a balloon when one of those waves begins. AddExtraCardSlot records the item
 * used, so the ending can tell that help was taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public class InGameHelperManager : Singleton<InGameHelperManager> {
    private const int NUM_SUBSCRIPTION_CARD = 3;

    public static event UnityAction<List<BaseItem>> inGameHelperInitEvent;
    public static event UnityAction<bool> inGameHelperToggleEvent;
    public static event UnityAction<BaseItem> inGameExtraHelpeEvent;
    public static InGameHelperItem lastUsedInGameHelperItem { get; private set; }
    public static bool didUseInGameHelp { get { return lastUsedInGameHelperItem != null; } }

    [SerializeField] int _maxHelperBalloons = 3;
    [SerializeField] GameObject _balloonPrefabGO;
    [SerializeField] bool _debugShowBalloon;
    static UnityAction _rewardedVideoCompletedAction;

    #region Subscription extra card
    static readonly List<int> SUBSCRIPTION_CARD_RANK_LIST = new List<int> { 5, 6, 7 };
    #endregion

    #region Balloon spawn
    static GameHelperTracker _gameHelperTracker;
    static List<int> _waveNumSpawnBalloon = new List<int>();
    #endregion

    protected override void Awake() {
        base.Awake();

        WaveManager.waveChangedEvent += CheckTracker;

        // Turns debug balloons off at runtime, whatever value the inspector holds.
        _debugShowBalloon = false;
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        WaveManager.waveChangedEvent -= CheckTracker;
    }

    public static void Init() {
        lastUsedInGameHelperItem = null;

        if (s_Instance._debugShowBalloon) {
            _waveNumSpawnBalloon.Clear();
            // In debug mode a balloon spawns on wave 2.
            _waveNumSpawnBalloon.Add(2);
        } else {
            _waveNumSpawnBalloon.Clear();
            // Balloons come only when the last failures were on this same world type and map.
            if (_gameHelperTracker == null || 
                _gameHelperTracker.worldType != WorldManager.currentWorldType || 
                _gameHelperTracker.mapId != WorldManager.currentMapId) return;

            // Balloons are spread evenly: with 30 waves and 2 failures the interval is 30 / 3 =
            // 10, giving waves 10 and 20.
            var interval = Mathf.CeilToInt(WaveManager.maxWaves / (_gameHelperTracker.failCount + 1));
            for (int i = 1; i <= _gameHelperTracker.failCount; i++) {
                _waveNumSpawnBalloon.Add(i * interval);
            }
        }
    }

    static void CheckTracker(int waveNum, int dummy = 0) {
        if (!s_InstanceExists) return;
        if (ARKitManager.isOn) return;
        if (!s_Instance._debugShowBalloon && _gameHelperTracker == null) return;
        // No balloons in AR mode; they appear at (1000, 1000, 1000).
        if (_waveNumSpawnBalloon.Contains(waveNum)) Instantiate(s_Instance._balloonPrefabGO, Vector3.one * 1000, Quaternion.identity);
    }

    public static void UpdateTracker(GameResult gameResult) {
        var worldData = WorldManager.currentWorldController.worldItem.worldData;
        // Reaching the required stars, or playing in AR, drops the tracker, and with it the
        // balloons.
        if (gameResult.starCount >= worldData.requiredStars || ARKitManager.isOn) {
            _gameHelperTracker = null;
            return;
        }

        // A failure on a different map starts a fresh tracker; repeated failures on the same map
        // add one each, capped at _maxHelperBalloons (3 by default).
        if (_gameHelperTracker == null || 
            WorldManager.currentWorldType != _gameHelperTracker.worldType ||
            WorldManager.currentMapId != _gameHelperTracker.mapId) 
        {
            _gameHelperTracker = new GameHelperTracker(worldData.worldType, WorldManager.currentMapId);
        } else {
            _gameHelperTracker.SetFailCount(Mathf.Min(_gameHelperTracker.failCount + 1, s_Instance._maxHelperBalloons));
        }
    }

    #region In-game helper generation
    public static void GenerateInGameHelper() {
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        var list = new List<BaseItem>();
        list.Add(GetCardItemByRankList(DealType.Regular, Constants.IN_GAME_HELPER_FREE_BASE_AMOUNT));

        // The second deal is a video reward when RandomUtils.Value() does not exceed rate, and a
        // gem deal otherwise; rate becomes 1 when no helper video is available.
        float rate = 1;
        switch (PackManager.tier) {
            case Tier.T3: rate = 0.25f; break;
            case Tier.T2: rate = 0.1f; break;
            case Tier.T1: rate = 1f; break;
            default: rate = 0.5f; break;
        }
        rate = AdsManager.IsRewardedVideoAvailable(AdTag.HelperBalloon) ? rate : 1;
        list.Add(GetCardItemByRankList(RandomUtils.Value() <= rate ? DealType.VideoReward : DealType.Gem, Constants.IN_GAME_HELPER_BASE_AMOUNT));

        if (inGameHelperInitEvent != null) {
            inGameHelperInitEvent(list);
        }
    }

    static InGameHelperItem GetCardItemByRankList(DealType dealType, int amount) {
        var averageRank = CardManager.GetAverageRankOwnedCards();

        int rank = 1;
        if (dealType == DealType.Regular) {
            rank = averageRank;
        } else {
            rank = averageRank + 2;
        }
        // Regular deals use the average rank of owned cards and paid deals use two above it,
        // clamped to 1..7, so an average of 6 gives 6 or 7.
        rank = Mathf.Clamp(rank, 1, 7);

        var dataList = CardDatabase.GetDatasByRank(rank);
        var index = RandomUtils.Range(0, dataList.Count);
        var data = dataList[index];

        if (data != null) {
            var cardItem = new CardItem(data);
            return new InGameHelperItem(cardItem, dealType, amount);
        }

        return null;
    }
    #endregion

    #region Do pay cost
    public static void CheckBuy(CurrencyItem cost, UnityAction onSucceed, UnityAction onFailed = null) {
        if (cost == null) return;

        // A free cost succeeds at once, while a null cost calls neither callback.
        if (cost.amount <= 0 && onSucceed != null) {
            onSucceed();
            return;
        }

        if (cost.itemType == ItemType.RewardedVideo) {
            // The success callback is kept until the confirm dialog picks now or later.
            _rewardedVideoCompletedAction = onSucceed;
            UIVideoAdsConfirm.DoInit(WatchVideoNow, WatchVideoLater);
        } else {
            cost.Spend(onSucceed, onFailed);
        }
    }

    public static void WatchVideoNow() {
        AdsManager.ShowRewardedVideo(AdTag.HelperBalloon, _rewardedVideoCompletedAction);
    }

    public static void WatchVideoLater() {
        AdsManager.SetWatchRewardedVideoLater();
        // Choosing later still grants the reward at once; the recorded later count blocks the
        // ending interstitial while it is positive.
        if (_rewardedVideoCompletedAction != null) _rewardedVideoCompletedAction();
    }
    #endregion

    #region UIInGameHelper entrance
    public static void ToggleInGameHelperPopup(bool isShown = true) {
        if (inGameHelperToggleEvent != null) {
            inGameHelperToggleEvent(isShown);
        }
    }
    #endregion

    #region Subscription related
    public static void CheckSubscriptionExtraCard() {
        if (!SubscriptionManager.isSubscribed) return;

        List<CardData> dataList = new List<CardData>();
        // Subscribers get one random card from ranks 5 to 7. The cards are pooled, so ranks with
        // more cards are likelier, and the card arrives as a three-card gem item added straight to
        // the slot.
        foreach (var rank in SUBSCRIPTION_CARD_RANK_LIST) {
            dataList.AddRange(CardDatabase.GetDatasByRank(rank));
        }

        var index = RandomUtils.Range(0, dataList.Count);
        var data = dataList[index];

        if (data == null) return;

        var cardItem = new CardItem(data);
        var item = new InGameHelperItem(cardItem, DealType.Gem, NUM_SUBSCRIPTION_CARD);

        AddExtraCardSlot(item);
    }
    #endregion

    public static void AddExtraCardSlot(BaseItem item) {
        // The cast throws for items that are not InGameHelperItem; setting this value marks the
        // game as helped, which triggers the ending's balloon pack.
        lastUsedInGameHelperItem = (InGameHelperItem)item;
        if (inGameExtraHelpeEvent != null) {
            inGameExtraHelpeEvent(item);
        }
    }
}
