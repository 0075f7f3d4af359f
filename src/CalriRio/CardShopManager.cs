/*
 * Holds the card shop's persistent state: usage counters for the Advance and rewarded-video card
 * machines, a one-hour cooldown for the rewarded-video draw, and a lookup from card rank to
 * direct-purchase shop entries. The counters and the cooldown time live in PlayerPrefs, so they
 * survive restarts. The static constructor reads the cooldown and builds the rank lookup on first
 * use. The rewarded-video lock is simply whether its PlayerPrefs key exists: SetNextRewardedVideo
 * writes the key, and GetNextRewardVideoTimeSpan deletes it once the time has passed and raises
 * rewardedVideoUnlockedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CalriRio
{
    public static class CardShopManager
    {
        public static event UnityAction<List<ShopData>> initializedEvent;
        private const int REWARDED_VIDEO_DRAW_HOURS = 1;
        private const string PREF_NUM_ADVANCE_CARD_USAGE = "NumAdvanceCardMachineUsage";
        private const string PREF_NUM_REWARDED_VIDEO_CARD_USAGE = "NumRewardedVideoCardMachineUsage";
        private const string PREF_NEXT_REWARDED_VIDEO_DATE_TIME = "NextRewardedVideoCardTime";

        private static DateTime _nextRewardedVideoCardDateTime;

        public static Dictionary<int, ShopData> directPurchaseShopDataDict { get; private set; }

        /// <summary>
        /// Stays true while the cooldown key exists, even after the stored time has passed, until
        /// GetNextRewardVideoTimeSpan is called and clears it.
        /// </summary>
        public static bool isRewardedVideoLocked { get { return PlayerPrefs.HasKey(PREF_NEXT_REWARDED_VIDEO_DATE_TIME); } }

        public static int advanceUsageCount
        {
            get
            {
                // PlayerPrefs.GetInt yields 0 when the key is absent, so a fresh install starts
                // both counters at 0.
                return PlayerPrefs.GetInt(PREF_NUM_ADVANCE_CARD_USAGE);
            }

            private set
            {
                PlayerPrefs.SetInt(PREF_NUM_ADVANCE_CARD_USAGE, value);
            }
        }
        
        public static int rewardedVideoUsageCount
        {
            get
            {
                return PlayerPrefs.GetInt(PREF_NUM_REWARDED_VIDEO_CARD_USAGE);
            }

            private set
            {
                PlayerPrefs.SetInt(PREF_NUM_REWARDED_VIDEO_CARD_USAGE, value);
            }
        }

        public static event UnityAction<bool> uiToggledEvent;
        public static event UnityAction rewardedVideoUnlockedEvent;

        static CardShopManager()
        {
            _nextRewardedVideoCardDateTime = DateTimeUtils.GetFutureHoursPlayerPrefs(PREF_NEXT_REWARDED_VIDEO_DATE_TIME, REWARDED_VIDEO_DRAW_HOURS);

            var cardMachineShopDataList = ShopDatabase.GetDatasByItemType(ItemType.Card);
            directPurchaseShopDataDict = new Dictionary<int, ShopData>();
            for (int i = 0; i < cardMachineShopDataList.Count; i++)
            {
                var shopData = cardMachineShopDataList[i];
                if (shopData == null)
                {
                    continue;
                }
                // The rank is the first character of the shop entry's name, parsed as an integer.
                // Each name must therefore start with a digit, and no two entries may share that
                // digit; otherwise Convert or Dictionary.Add throws inside the static constructor.
                int cardRank = Convert.ToInt32(shopData.name[0].ToString());
                directPurchaseShopDataDict.Add(cardRank, shopData);
            }
        }
        
        public static void IncrementAdvanceUsageCount()
        {
            // Goes through the property's getter and setter, so the new count is written to
            // PlayerPrefs immediately.
            advanceUsageCount++;
        }
        
        public static void ResetAdvanceUsageCount()
        {
            advanceUsageCount = 0;
        }
        
        public static void IncrementRewardedVideoUsageCount()
        {
            rewardedVideoUsageCount++;
        }
        
        public static void ResetRewardedVideoUsageCount()
        {
            rewardedVideoUsageCount = 0;
        }

        public static void Init()
        {
            if (initializedEvent != null)
            {
                // Publishes the card machine entries (ItemType.CardMachine), not the per-rank Card
                // entries that fill directPurchaseShopDataDict.
                initializedEvent.Invoke(ShopDatabase.GetDatasByItemType(ItemType.CardMachine));
            }
        }

        public static void ToggleUI(bool isShown = true)
        {
            // The global state is set before listeners are notified, so they already see
            // CardMachine or MainMenu in effect.
            StateManager.Set(isShown ? State.CardMachine : State.MainMenu);

            if (uiToggledEvent != null)
            {
                uiToggledEvent.Invoke(isShown);
            }
        }

        public static TimeSpan GetNextRewardVideoTimeSpan()
        {
            // Once the time has passed, every call deletes the key and raises
            // rewardedVideoUnlockedEvent again. The stored time only moves forward when
            // SetNextRewardedVideo runs.
            if (DateTimeUtils.IsPast(_nextRewardedVideoCardDateTime))
            {
                SetRewardedVideo();
                return TimeSpan.Zero;
            }

            return DateTimeUtils.GetTimeSpanFromNow(_nextRewardedVideoCardDateTime);
        }

        private static void SetRewardedVideo()
        {
            PlayerPrefs.DeleteKey(PREF_NEXT_REWARDED_VIDEO_DATE_TIME);

            if (rewardedVideoUnlockedEvent != null)
            {
                rewardedVideoUnlockedEvent.Invoke();
            }
        }

        public static void SetNextRewardedVideo()
        {
            // Starts the cooldown at now plus one hour, caches and persists it, and so makes
            // isRewardedVideoLocked true.
            DateTime nextRewardTime = DateTimeUtils.Now().AddHours(REWARDED_VIDEO_DRAW_HOURS);
            SetNextRewardedVideo(nextRewardTime);
        }

        private static void SetNextRewardedVideo(DateTime dateTime)
        {
            _nextRewardedVideoCardDateTime = dateTime;
            DateTimeUtils.SetPlayerPrefs(PREF_NEXT_REWARDED_VIDEO_DATE_TIME, _nextRewardedVideoCardDateTime);
        }
    }
}
