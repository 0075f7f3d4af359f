/*
 * Draws random cards from the card machines and announces them. DrawCard gets a CardData from
 * GetRandomCard, wraps it as a level-1, amount-1 CardItem, unlocks it through CardManager, and
 * then raises drawnCardItemEvent through the CardItem overload. GetRandomCard builds a list of
 * allowed ranks for the machine type, collects every card of those ranks and picks one uniformly.
 * For the Advance and rewarded-video machines it uses the usage counters that CardShopManager
 * keeps in PlayerPrefs to grant periodic special draws. Each call on those two machine types reads
 * its counter, may reset it, and always increments it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace CalriRio
{
    public class CardMachineManager
    {
        public static event UnityAction<CardItem, bool> drawnCardItemEvent;
        public static event UnityAction<bool> uiToggledEvent;
        /// <summary>
        /// Added to the clock ticks when seeding, so two calls within the same tick still get
        /// different seeds.
        /// </summary>
        private static int _seedCounter = 0;

        /// <summary>
        /// Returns false, with no unlock and no event, when no card of the chosen ranks exists.
        /// </summary>
        public static bool DrawCard(CardMachineType cardMachineType, bool showShopOnComplete = true)
        {
            CardItem cardItem = null;
            CardData cardData = GetRandomCard(cardMachineType);
            if (cardData == null)
            {
                return false;
            }

            cardItem = new CardItem(cardData, 1, 1);
            // This is read after GetRandomCard has already incremented the counter. An Advance
            // draw therefore sees 1 on the first draw ever, and also on the draw right after a
            // legendary reset (reset to 0, then incremented to 1). Those cards are unlocked
            // without being auto-added to the deck. Every other machine type allows auto-adding.
            bool autoAddToDeck = !(cardMachineType == CardMachineType.Advance && CardShopManager.advanceUsageCount <= 1);
            CardManager.UnlockAddNewCard(cardItem.cardData, cardItem.amount, false, autoAddToDeck);
            DrawCard(cardItem, showShopOnComplete);
            return true;
        }
        
        /// <summary>
        /// Only raises the event. The card is not unlocked or stored by this overload.
        /// </summary>
        public static void DrawCard(CardItem cardItem, bool showShopOnComplete = false)
        {
            drawnCardItemEvent?.Invoke(cardItem, showShopOnComplete);
        }

        public static void ToggleUI(bool doShow)
        {
            uiToggledEvent?.Invoke(doShow);
        }

        public static CardData GetRandomCard(CardMachineType operatingType, bool forceSpecial = false)
        {
            // Reseeds the shared UnityEngine.Random state from the clock's ticks, cast to int, plus a
            // call counter, on every call.
            Random.InitState((int)DateTime.Now.Ticks + _seedCounter++);

            List<CardData> cardDatas = new List<CardData>();
            CardData cardData = null;
            
            // One roll in [0,1] is shared by the Advance and rewarded-video branches; the default
            // branch rolls again.
            float specialChance = Random.value;

            if (operatingType == CardMachineType.Advance)
            {
                List<int> cardRankList = new List<int>();
                // The count is read before this draw increments it, so the first draw after a
                // reset sees 0, which the != 0 tests exclude from both special branches. The
                // legendary modulus is tested first, so a count that is a multiple of both bases
                // takes only the legendary branch.
                int advanceUsageCount = CardShopManager.advanceUsageCount;

                if (advanceUsageCount != 0 && advanceUsageCount % Constants.ADVANCE_CARD_MACHINE_LEGENDARY_BASE_ATTEMP == 0)
                {
                    if (specialChance <= Constants.ADVANCE_CARD_MACHINE_LEGENDARY_CHANCE)
                    {
                        cardRankList.AddRange(Constants.LEGENDARY_CARD_RANK_LIST);
                    }
                    else
                    {
                        cardRankList.AddRange(Constants.ADVANCE_CARD_MACHINE_CARD_RANK_LIST);
                    }

                    // The reset happens whether or not the legendary roll won, so the cycle
                    // restarts from this draw. The increment below then leaves the stored count at
                    // 1.
                    CardShopManager.ResetAdvanceUsageCount();
                }
                else if (advanceUsageCount != 0 && advanceUsageCount % Constants.ADVANCE_CARD_MACHINE_EPIC_BASE_ATTEMPT == 0)
                {
                    if (specialChance <= Constants.ADVANCE_CARD_MACHINE_EPIC_CHANCE)
                    {
                        // An epic draw narrows the pool to the single rank that DecideEpicRank
                        // picks. Unlike the legendary branch there is no reset here, so the count
                        // keeps climbing toward the legendary multiple.
                        cardRankList.Add(DecideEpicRank());
                    }
                    else
                    {
                        cardRankList.AddRange(Constants.ADVANCE_CARD_MACHINE_CARD_RANK_LIST);
                    }
                }
                else
                {
                    cardRankList.AddRange(Constants.ADVANCE_CARD_MACHINE_CARD_RANK_LIST);
                }

                cardDatas = GetCardDataByRank(cardRankList);
                CardShopManager.IncrementAdvanceUsageCount();
            }
            else if (operatingType == CardMachineType.RewardVideoReward)
            {
                List<int> cardRankList = new List<int>();
                int rewardedVideoUsageCount = CardShopManager.rewardedVideoUsageCount;

                if (rewardedVideoUsageCount != 0 && rewardedVideoUsageCount % Constants.REWARDED_VIDEO_CARD_MACHINE_EPIC_BASE_ATTEMPT == 0)
                {
                    if (specialChance <= Constants.REWARDED_VIDEO_CARD_MACHINE_EPIC_CHANCE)
                    {
                        cardRankList.Add(DecideEpicRank());
                    }
                    else
                    {
                        cardRankList.AddRange(Constants.ADVANCE_CARD_MACHINE_CARD_RANK_LIST);
                    }
                    
                    // The reset happens regardless of the roll's outcome; the increment below
                    // leaves the count at 1.
                    CardShopManager.ResetRewardedVideoUsageCount();
                }
                else
                {
                    cardRankList.AddRange(Constants.ADVANCE_CARD_MACHINE_CARD_RANK_LIST);
                }

                cardDatas = GetCardDataByRank(cardRankList);
                CardShopManager.IncrementRewardedVideoUsageCount();
            }
            else
            {
                specialChance = Random.value;
                // This splits CARD_MACHINE_CARD_RANK_LIST in two. A win keeps only the ranks also
                // in RARE_CARD_RANK_LIST, and a loss keeps only the rest, so the two pools never
                // mix. If the chosen side is empty, the method returns null.
                bool hasSpecialChance = specialChance <= Constants.CARD_MACHINE_RARE_CHANCE;
                List<int> cardRankList = new List<int>();
                foreach (int cardRank in Constants.CARD_MACHINE_CARD_RANK_LIST)
                {
                    if (hasSpecialChance && Constants.RARE_CARD_RANK_LIST.Contains(cardRank))
                    {
                        cardRankList.Add(cardRank);
                    }
                    else if (!hasSpecialChance && !Constants.RARE_CARD_RANK_LIST.Contains(cardRank))
                    {
                        cardRankList.Add(cardRank);
                    }
                }

                cardDatas = GetCardDataByRank(cardRankList);
            }

            if (cardDatas != null && cardDatas.Count > 0)
            {
                // Random.Range with int bounds excludes the maximum, so the index runs from 0 to
                // Count-1 and every gathered entry is equally likely.
                cardData = cardDatas[Random.Range(0, cardDatas.Count)];
            }

            return cardData;
        }
        
        /// <summary>
        /// Returns 6 when a fresh roll is at or below ADVANCE_CARD_MACHINE_RANK_6_CHANCE, and 5
        /// otherwise.
        /// </summary>
        private static int DecideEpicRank()
        {
            float epicChance = Random.value;
            return epicChance <= Constants.ADVANCE_CARD_MACHINE_RANK_6_CHANCE ? 6 : 5;
        }
        
        /// <summary>
        /// Concatenates the cards of each listed rank, skipping ranks that CardDatabase lacks. A
        /// rank listed twice contributes its cards twice, which doubles their chance in the uniform
        /// pick.
        /// </summary>
        private static List<CardData> GetCardDataByRank(List<int> rankList)
        {
            List<CardData> resultCardDatas = new List<CardData>();
            foreach (int rank in rankList)
            {
                if (!CardDatabase.ContainsRank(rank))
                {
                    continue;
                }

                List<CardData> cardDatas = CardDatabase.GetDatasByRank(rank);
                if (cardDatas != null && cardDatas.Count > 0)
                {
                    resultCardDatas.AddRange(cardDatas);
                }
            }

            return resultCardDatas;
        }
    }
}
