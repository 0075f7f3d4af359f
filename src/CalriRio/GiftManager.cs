/*
 * Rolls and holds a pending free gift on a timer. The static constructor restores the stored gift
 * deadline. When GetNextGiftTimeSpan is polled after that deadline, it rolls a new gift into
 * giftItem through SetGift and returns a zero span. OpenGift grants that item and clears it, and
 * SetNextGiftDateTime restarts the 300-second countdown and saves it. The gift is chosen from
 * stacked probability bands: rare card, resource, consumable, gems, and coins for everything left
 * over.
 */
using UnityEngine;

namespace CalriRio
{
    public static class GiftManager
    {
        private const int COIN_AMOUNT = 500;

        private const float CHANCE_GEM = 0.1f;
        private const int GEM_AMOUNT = 4;

        private const float CHANCE_CONSUMABLE = 0.1f;
        private const int CONSUMABLE_AMOUNT = 1;

        private const float CHANCE_RESOURCE = 0.1f;
        private const int RESOURCE_AMOUNT = 10;

        private const float CHANCE_RARE_CARD = 0.05f;

        /// <summary>
        /// Length of the countdown between free gifts, in seconds. It is used for the initial
        /// deadline and by the public SetNextGiftDateTime.
        /// </summary>
        private const int FREE_GIFT_SECONDS = 300;

        private const string PREF_NEXT_GIFT_DATE_TIME = "NextGiftDateTime";

        static GiftManager()
        {
            // Reads the deadline saved under the same key that SetNextGiftDateTime writes, so the
            // countdown carries across restarts. The 300-second span is passed to the helper with
            // it.
            _nextGiftDateTime = DateTimeUtils.GetFutureSecondsPlayerPrefs(PREF_NEXT_GIFT_DATE_TIME, FREE_GIFT_SECONDS);
        }

        /// <summary>
        /// The pending gift, where null means there is nothing to open. OpenGift clears it after
        /// Obtain, so one roll can be claimed only once.
        /// </summary>
        public static BaseItem giftItem;

        static System.DateTime _nextGiftDateTime;

        public static void OpenGift()
        {
            if (giftItem != null)
            {
                giftItem.Obtain();
                giftItem = null;
            }
        }

        public static void SetNextGiftDateTime()
        {
            SetNextGiftDateTime(FREE_GIFT_SECONDS);
        }

        /// <summary>
        /// Sets the deadline to now plus the given seconds and writes it to prefs, so the in-memory
        /// value and the stored value agree.
        /// </summary>
        private static void SetNextGiftDateTime(double seconds)
        {
            _nextGiftDateTime = DateTimeUtils.Now().AddSeconds(seconds);
            DateTimeUtils.SetPlayerPrefs(PREF_NEXT_GIFT_DATE_TIME, _nextGiftDateTime);
        }

        public static System.TimeSpan GetNextGiftTimeSpan()
        {
            // Once the deadline has passed, a gift is rolled and a zero span is returned. The
            // deadline itself is not moved here; it only moves when SetNextGiftDateTime is called.
            if (DateTimeUtils.IsPast(_nextGiftDateTime))
            {
                SetGift();
                return new System.TimeSpan();
            }

            return DateTimeUtils.GetTimeSpanFromNow(_nextGiftDateTime);
        }

        public static void SetGift()
        {
            float chance = RandomUtils.Value();
            // The bands stack: a rare card up to 0.05, a resource up to 0.15, a consumable up to
            // 0.25, gems up to 0.35, and coins above that. For example, a roll of 0.2 fails the
            // first two tests and lands on a consumable.
            float rateResource = CHANCE_RARE_CARD + CHANCE_RESOURCE;
            float rateConsumable = rateResource + CHANCE_CONSUMABLE;
            float rateGem = rateConsumable + CHANCE_GEM;

            if (CHANCE_RARE_CARD >= chance)
            {
                // Gathers every card from each listed rank that the database holds, then picks one
                // uniformly from the combined list. If none are found, it falls back to a random
                // card of Rare rarity.
                System.Collections.Generic.List<int> rareCardRankList = Constants.RARE_CARD_RANK_LIST;
                System.Collections.Generic.List<CardData> rareCardList = new System.Collections.Generic.List<CardData>();

                foreach (int rank in rareCardRankList)
                {
                    if (!CardDatabase.ContainsRank(rank))
                    {
                        continue;
                    }

                    System.Collections.Generic.List<CardData> rankRareCardList = CardDatabase.GetDatasByRank(rank);

                    if (rankRareCardList != null && rankRareCardList.Count > 0)
                    {
                        rareCardList.AddRange(rankRareCardList);
                    }
                }

                CardData cardData = null;

                if (rareCardList.Count > 0)
                {
                    int pickIdx = RandomUtils.Range(0, rareCardList.Count);
                    cardData = rareCardList[pickIdx];
                }
                else
                {
                    cardData = CardDatabase.GetRandomCardDataByRarity(Rarity.Rare);
                }

                giftItem = new CardItem(cardData);
            }
            else if (rateResource >= chance)
            {
                // A second roll picks the resource: up to 0.33 gives Metal, up to 0.66 gives
                // Stone, and anything higher gives Wood.
                chance = RandomUtils.Value();
                ResourceType resourceType = ResourceType.Wood;

                if (chance <= 0.33f)
                {
                    resourceType = ResourceType.Metal;
                }
                else if (chance <= 0.66f)
                {
                    resourceType = ResourceType.Stone;
                }

                giftItem = new ResourceItem(ResourceDatabase.GetData(resourceType), RESOURCE_AMOUNT);
            }
            else if (rateConsumable >= chance)
            {
                // A second roll picks the consumable: up to 0.3 gives Meteor, up to 0.6 gives
                // Lightning, and anything higher gives Repair.
                chance = RandomUtils.Value();
                ConsumableType consumableType = ConsumableType.Repair;

                if (chance <= 0.3f)
                {
                    consumableType = ConsumableType.Meteor;
                }
                else if (chance <= 0.6f)
                {
                    consumableType = ConsumableType.Lightning;
                }

                giftItem = new ConsumableItem(ConsumableDatabase.GetData(consumableType));
            }
            else if (rateGem >= chance)
            {
                giftItem = new CurrencyItem(ItemType.Gem, GEM_AMOUNT);
            }
            else
            {
                giftItem = new CurrencyItem(ItemType.Coin, COIN_AMOUNT);
            }
        }
    }
}
