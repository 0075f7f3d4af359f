/*
 * Builds the end-of-game chest list for normal, AR and mission games, hands it out through events,
 * then tracks which earned chests are still unopened. Each Generate method ends in Generated,
 * which resets the shared state and counts Locked chests as pending. ObtainReward and
 * RewardPrizeDeal both go through Obtain, which gives the item, records it and lowers that count.
 * CheckPending runs after each of these and, once nothing is pending, raises
 * pendingRewardToggledEvent with true and may offer the video double. DoubleReward gives every
 * recorded item again and then empties the record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

/// <summary>
/// The chests of the ending screen: one per star. Star 1 holds the regular reward, star 2 the bonus
/// wave reward and star 3 the madness wave deals, of which the player picks one. A star earned
/// before gives a smaller reward. Once every earned chest is opened the ending buttons come back,
/// and the rewards can be doubled by watching a video.
/// </summary>
public static class RewardManager
{
    /// <summary>
    /// Total payout factor of the video: DoubleReward gives each obtained item again at MULTIPLIER
    /// - 1 times its amount, so 2 means one extra copy.
    /// </summary>
    public const int REWARDED_VIDEO_MULTIPLIER = 2;

    /// <summary>
    /// Carries the chest list, one VictoryRewardItem per entry; Generated raises it before pending
    /// is checked.
    /// </summary>
    public static event UnityAction<List<BaseItem>> rewardGeneratedEvent;
    /// <summary>
    /// True when no earned chest is left unopened, false while some are; raised on each
    /// CheckPending.
    /// </summary>
    public static event UnityAction<bool> pendingRewardToggledEvent;
    /// <summary>
    /// False from Generated and DoubleReward; true only from CheckPending when the double can be
    /// offered.
    /// </summary>
    public static event UnityAction<bool> doubleRewardToggledEvent;
    public static event UnityAction doubleRewardSucceedEvent;
    public static event UnityAction<List<BaseItem>> rewardDealGeneratedEvent;
    public static event UnityAction<bool> rewardDealToggledEvent;
    public static event UnityAction<BaseItem> rewardDealOpenedEvent;

    /// <summary>
    /// Shared pick pool for DealResource and RandomResource; each draw takes one of these three
    /// types.
    /// </summary>
    private static readonly ResourceType[] DEAL_RESOURCE_TYPES = { ResourceType.Wood, ResourceType.Stone, ResourceType.Metal };

    /// <summary>
    /// Earned (Locked) chests not yet opened: set in Generated and lowered by each non-null Obtain.
    /// CheckPending treats any value of 0 or less as done.
    /// </summary>
    private static int _pendingRewardCount;
    /// <summary>
    /// Items given since the last Generated, kept so DoubleReward can give them again; cleared on
    /// each Generated and after doubling.
    /// </summary>
    private static List<BaseItem> _obtainedRewards = new List<BaseItem>();

    public static void GenerateReward(GameResult gameResult)
    {
        var rewards = new List<BaseItem>();
        int mapId = gameResult.mapId;
        for (int star = 1; star <= 3; star++)
        {
            // A star already held from an earlier play gets the smaller reward. For example,
            // prevStarCount 1 marks only star 1 as earned before, so stars 2 and 3 use the
            // first-time rewards.
            bool hasStarBefore = star <= gameResult.prevStarCount;
            if (star == 3)
            {
                // The chest's shown reward is the first deal's item, which
                // GenerateMadnessWaveRewards builds as the Regular deal; the whole deal list rides
                // along with the chest.
                var deals = GenerateMadnessWaveRewards(mapId, hasStarBefore);
                rewards.Add(NewChest(((RewardDealItem)deals[0]).rewardItem, gameResult, star, deals));
            }
            else
            {
                var reward = star == 1 ? GenerateRegularReward(mapId, hasStarBefore) : GenerateBonusWaveReward(mapId, hasStarBefore);
                rewards.Add(NewChest(reward, gameResult, star));
            }
        }
        Generated(rewards);
    }

    /// <summary>
    /// AR games give resources for the first two stars and a gift-like roll for the third.
    /// </summary>
    public static void GenerateARReward(GameResult gameResult)
    {
        // AR chests ignore prevStarCount: stars 1 and 2 each hold a random resource of a fixed
        // amount, and only starCount decides which chests are Locked.
        var rewards = new List<BaseItem>
        {
            NewChest(RandomResource(Constants.REGULAR_AR_RESOURCE_REWARD_AMOUNT), gameResult, 1),
            NewChest(RandomResource(Constants.BONUS_AR_RESOURCE_REWARD_AMOUNT), gameResult, 2),
            NewChest(GenerateARMadnessReward(), gameResult, 3)
        };
        Generated(rewards);
    }

    /// <summary>
    /// A dungeon mission won gives gems, more for each ten waves past the thirtieth.
    /// </summary>
    public static void GenerateMissionReward(GameResult gameResult)
    {
        var rewards = new List<BaseItem>();
        if (gameResult.isVictory)
        {
            // Waves up to the starting wave count nothing; Mathf.Max keeps a short game from
            // giving a negative step count.
            int extraWaves = Mathf.Max(0, gameResult.waveCount - Constants.MISSION_BONUS_REWARD_AMOUNT_STARTING_WAVE);
            // The amount is the multiplier times one plus the number of whole CONSTANT-wave steps
            // past the start: a game ending at or before the starting wave gets one multiplier,
            // one full step beyond it gets two.
            int amount = Constants.MISSION_BONUS_REWARD_AMOUNT_MULTIPLIER * (1 + Mathf.FloorToInt(extraWaves / Constants.MISSION_BONUS_REWARD_AMOUNT_CONSTANT));
            // Only a victory makes a chest, always Locked and tagged with starCount, so Generated
            // counts one pending chest; a loss gives an empty list and nothing pending.
            rewards.Add(new VictoryRewardItem(new CurrencyItem(ItemType.Gem, amount), RewardStatus.Locked, gameResult.starCount));
        }
        Generated(rewards);
    }

    /// <summary>
    /// Coins: 2, and 1 more every 20 maps; only the base amount for a star earned before.
    /// </summary>
    public static BaseItem GenerateRegularReward(int mapId, bool hasStarBefore)
    {
        return new CurrencyItem(ItemType.Coin, Constants.REWARD_BASE_COIN_AMOUNT
                                + (hasStarBefore ? 0 : Constants.REWARD_EXTRA_COIN_AMOUNT * Mathf.FloorToInt(mapId / Constants.REWARD_EXTRA_COIN_CONSTANT)));
    }

    /// <summary>
    /// A gem the first time. Afterwards coins, or from map 11 on a chance of a meteor or lightning.
    /// </summary>
    public static BaseItem GenerateBonusWaveReward(int mapId, bool hasStarBefore)
    {
        if (!hasStarBefore)
        {
            return new CurrencyItem(ItemType.Gem, Constants.BONUS_REWARD_BASE_GEM_AMOUNT);
        }
        // Below the start map, or when the roll misses both consumables, the coin amount at the
        // end is used.
        if (mapId >= Constants.BONUS_CONSUMABLE_REWARD_MAP_START)
        {
            float chance = RandomUtils.Value();
            int amount = Constants.BONUS_REWARD_BASE_CONSUMABLE_AMOUNT
                         + Constants.BONUS_REWARD_EXTRA_CONSUMABLE_AMOUNT * Mathf.FloorToInt(mapId / Constants.BONUS_REWARD_EXTRA_CONSUMABLE_CONSTANT);
            // The two chances form consecutive bands of one roll: at or under the meteor chance
            // gives a meteor, then up to meteor plus lightning gives lightning. Both consumables
            // use the same map-scaled amount.
            if (chance <= Constants.BONUS_REWARD_METEOR_CHANCE)
            {
                return new ConsumableItem(ConsumableDatabase.GetData(ConsumableType.Meteor), amount);
            }
            if (chance <= Constants.BONUS_REWARD_METEOR_CHANCE + Constants.BONUS_REWARD_LIGHTNING_CHANCE)
            {
                return new ConsumableItem(ConsumableDatabase.GetData(ConsumableType.Lightning), amount);
            }
        }
        return new CurrencyItem(ItemType.Coin, Constants.BONUS_REWARD_BASE_COIN_AMOUNT
                                + Constants.BONUS_REWARD_EXTRA_COIN_AMOUNT * Mathf.FloorToInt(mapId / Constants.BONUS_REWARD_EXTRA_COIN_CONSTANT));
    }

    /// <summary>
    /// Three deals to pick from: a free one, one for a video and one for gems.
    /// </summary>
    public static List<BaseItem> GenerateMadnessWaveRewards(int mapId, bool hasStarBefore)
    {
        // Regular deal: a map-scaled consumable for a star earned before, otherwise a card with
        // rarityScale 0, which sets every rarity threshold to 0.
        BaseItem regularReward = hasStarBefore
            ? (BaseItem)DealConsumable(DealType.Regular, mapId)
            : RandomCard(Constants.REGULAR_DEAL_CARD_RANK_LIST, 0f);
        // The Regular deal must stay first, because GenerateReward reads deals[0] as the chest's
        // shown reward.
        var deals = new List<BaseItem>
        {
            new RewardDealItem(regularReward, DealType.Regular),
            new RewardDealItem(RandomCard(Constants.VIDEO_REWARD_DEAL_CARD_RANK_LIST, 1f), DealType.VideoReward)
        };
        // From the rare-resource start map, a roll at or under 0.5 makes the gem deal a resource
        // at the resource cost; otherwise it is a card at the card cost.
        if (mapId >= Constants.MADNESS_RARE_RESOURCE_REWARD_MAP_START && RandomUtils.Value() <= 0.5f)
        {
            deals.Add(new RewardDealItem(DealResource(DealType.Gem, mapId), DealType.Gem, Constants.PRIZE_RESOURCE_DEAL_COST.amount));
        }
        else
        {
            deals.Add(new RewardDealItem(RandomCard(Constants.GEM_DEAL_CARD_RANK_LIST, 1f), DealType.Gem, Constants.PRIZE_CARD_DEAL_COST.amount));
        }
        return deals;
    }

    /// <summary>
    /// Opening an ordinary chest counts against pending like any Obtain.
    /// </summary>
    public static void ObtainReward(BaseItem rewardItem)
    {
        Obtain(rewardItem);
    }

    /// <summary>
    /// Shows the deals of a madness chest to pick from.
    /// </summary>
    public static void SetDeal(List<BaseItem> prizeDealList)
    {
        // The list is raised before the panel is shown, so listeners have the deals when it opens.
        if (rewardDealGeneratedEvent != null) rewardDealGeneratedEvent(prizeDealList);
        if (rewardDealToggledEvent != null) rewardDealToggledEvent(true);
    }

    public static void RewardVideoDeal(UnityAction onSucceed)
    {
        // The click is recorded before the video; onSucceed is handed to AdsManager with the
        // PrizeDeal tag.
        EndingManager.SetVideoRewardDealClicked();
        AdsManager.ShowRewardedVideo(AdTag.PrizeDeal, onSucceed);
    }

    public static void RewardGemsDeal(UnityAction onSucceed, CurrencyItem cost)
    {
        // onSucceed goes to CurrencyManager with the cost; the other callback shows a QuickShop
        // message for that same cost.
        CurrencyManager.SpendCurrency(cost, onSucceed, () => new Message() { format = MessageFormat.QuickShop, cost = cost }.Show());
    }

    /// <summary>
    /// Gives the picked deal and opens its chest.
    /// </summary>
    public static void RewardPrizeDeal(RewardDealItem dealItem)
    {
        // The deal panel is hidden and the chosen deal announced before Obtain, which gives the
        // item and lowers pending for the star-3 chest.
        if (rewardDealToggledEvent != null) rewardDealToggledEvent(false);
        if (rewardDealOpenedEvent != null) rewardDealOpenedEvent(dealItem);
        Obtain(dealItem.rewardItem);
    }

    /// <summary>
    /// Watching a video gives every obtained reward again (REWARDED_VIDEO_MULTIPLIER - 1 times).
    /// </summary>
    public static void CheckDoubleReward()
    {
        // The click is recorded first; DoubleReward is passed as the video's success callback.
        EndingManager.SetDoubleRewardClicked();
        AdsManager.ShowRewardedVideo(AdTag.DoubleReward, DoubleReward);
    }

    private static void DoubleReward()
    {
        foreach (var reward in _obtainedRewards)
        {
            // The amount is set to the extra share, obtained, then restored so the item still
            // shows its own amount. For example, 5 coins with a multiplier of 2 gives 5 more and
            // stays at 5.
            int amount = reward.amount;
            reward.SetAmount(amount * (REWARDED_VIDEO_MULTIPLIER - 1));
            reward.Obtain();
            reward.SetAmount(amount);
        }
        // Clearing means a second call pays nothing more; the double offer is then hidden.
        _obtainedRewards.Clear();
        if (doubleRewardToggledEvent != null) doubleRewardToggledEvent(false);
        if (doubleRewardSucceedEvent != null) doubleRewardSucceedEvent();
    }

    private static VictoryRewardItem NewChest(BaseItem reward, GameResult gameResult, int star, List<BaseItem> deals = null)
    {
        // A star earned this game gives a Locked chest, counted as pending; an unearned star gives
        // an Idle one. With starCount 2, stars 1 and 2 are Locked and star 3 Idle, so two chests
        // are pending.
        return new VictoryRewardItem(reward, star <= gameResult.starCount ? RewardStatus.Locked : RewardStatus.Idle, star, deals);
    }

    private static void Generated(List<BaseItem> rewards)
    {
        // Every new set starts fresh, so earlier obtained items can no longer be doubled. The
        // double offer is hidden before listeners get the list, and CheckPending runs last, so a
        // set with nothing Locked at once reports no pending chest.
        _obtainedRewards.Clear();
        _pendingRewardCount = 0;
        // The loop casts each entry to VictoryRewardItem; every list built in this class holds
        // only those.
        foreach (VictoryRewardItem reward in rewards)
        {
            if (reward.rewardStatus == RewardStatus.Locked) _pendingRewardCount++;
        }
        if (doubleRewardToggledEvent != null) doubleRewardToggledEvent(false);
        if (rewardGeneratedEvent != null) rewardGeneratedEvent(rewards);
        CheckPending();
    }

    private static void Obtain(BaseItem rewardItem)
    {
        // A null item, which RandomCard can return, is neither obtained, recorded nor counted, so
        // pending stays the same.
        if (null == rewardItem)
        {
            return;
        }
        rewardItem.Obtain();
        _obtainedRewards.Add(rewardItem);
        _pendingRewardCount--;
        CheckPending();
    }

    /// <summary>
    /// The ending buttons stay hidden while an earned chest is closed; once none is left, they and
    /// the double reward come back.
    /// </summary>
    private static void CheckPending()
    {
        if (pendingRewardToggledEvent != null) pendingRewardToggledEvent(_pendingRewardCount <= 0);
        if (_pendingRewardCount > 0)
        {
            return;
        }
        // The double is offered only once nothing is pending, something has been obtained and a
        // rewarded video is available.
        if (_obtainedRewards.Count > 0 && AdsManager.isRewardedVideoAvailable && doubleRewardToggledEvent != null)
        {
            doubleRewardToggledEvent(true);
        }
    }

    private static BaseItem GenerateARMadnessReward()
    {
        // One roll walks cumulative bands: rate grows by each chance in turn, so rare card, gem,
        // consumable and resources take consecutive slices, and a roll above their sum gives
        // coins.
        float chance = RandomUtils.Value();
        float rate = Constants.MADNESS_AR_RARE_CARD_CHANCE;
        if (chance <= rate) return RandomCard(Constants.RARE_CARD_RANK_LIST, 0f);
        if (chance <= (rate += Constants.MADNESS_AR_GEM_REWARD_CHANCE)) return new CurrencyItem(ItemType.Gem, Constants.MADNESS_AR_GEM_REWARD_AMOUNT);
        if (chance <= (rate += Constants.MADNESS_AR_CONSUMABLE_REWARD_CHANCE))
        {
            var consumableType = (ConsumableType)RandomUtils.Range((int)ConsumableType.Repair, (int)ConsumableType.Meteor + 1);
            return new ConsumableItem(ConsumableDatabase.GetData(consumableType), Constants.MADNESS_AR_CONSUMABLE_REWARD_AMOUNT);
        }
        if (chance <= rate + Constants.MADNESS_AR_RESOURCES_REWARD_CHANCE) return RandomResource(Constants.MADNESS_AR_RESOURCE_REWARD_AMOUNT);
        return new CurrencyItem(ItemType.Coin, Constants.MADNESS_AR_COIN_REWARD_AMOUNT);
    }

    /// <summary>
    /// A card of one of the ranks; with rarityScale 1 the madness chances may raise it to a rare,
    /// epic or legendary rank.
    /// </summary>
    private static CardItem RandomCard(List<int> rankList, float rarityScale)
    {
        float chance = RandomUtils.Value();
        var ranks = rankList;
        // Thresholds are checked from legendary down, and the first one the roll is under replaces
        // the rank list; rarityScale multiplies each threshold, so 0 sets them all to 0.
        if (chance < Constants.MADNESS_LEGENDARY_CARD_CHANCE * rarityScale) ranks = Constants.LEGENDARY_CARD_RANK_LIST;
        else if (chance < Constants.MADNESS_EPIC_CARD_CHANCE * rarityScale) ranks = Constants.EPIC_CARD_RANK_LIST;
        else if (chance < Constants.MADNESS_RARE_CARD_CHANCE * rarityScale) ranks = Constants.RARE_CARD_RANK_LIST;

        var cardDatas = new List<CardData>();
        // Ranks without database entries are skipped; if none of the chosen ranks has any card,
        // null is returned.
        foreach (int rank in ranks)
        {
            if (CardDatabase.ContainsRank(rank)) cardDatas.AddRange(CardDatabase.GetDatasByRank(rank));
        }
        if (cardDatas.Count <= 0)
        {
            return null;
        }
        return new CardItem(cardDatas[RandomUtils.Range(0, cardDatas.Count)]);
    }

    private static ConsumableItem DealConsumable(DealType dealType, int mapId)
    {
        var consumableType = (ConsumableType)RandomUtils.Range((int)ConsumableType.Repair, (int)ConsumableType.Meteor + 1);
        // Base and extra come from tables keyed first by deal type, then by consumable type; extra
        // is multiplied by the floor of mapId over the constant.
        int amount = Constants.MADNESS_CONSUMABLE_REWARD_DEAL_BASE_AMOUNT[dealType][consumableType]
                     + Constants.MADNESS_CONSUMABLE_REWARD_DEAL_EXTRA_AMOUNT[dealType][consumableType] * Mathf.FloorToInt(mapId / Constants.MADNESS_CONSUMABLE_REWARD_DEAL_CONSTANT);
        return new ConsumableItem(ConsumableDatabase.GetData(consumableType), amount);
    }

    private static ResourceItem DealResource(DealType dealType, int mapId)
    {
        var resourceType = DEAL_RESOURCE_TYPES[RandomUtils.Range(0, DEAL_RESOURCE_TYPES.Length)];
        // Same scheme as DealConsumable, with the tables keyed by resource type.
        int amount = Constants.MADNESS_RESOURCE_REWARD_DEAL_BASE_AMOUNT[dealType][resourceType]
                     + Constants.MADNESS_RESOURCE_REWARD_DEAL_EXTRA_AMOUNT[dealType][resourceType] * Mathf.FloorToInt(mapId / Constants.MADNESS_RESOURCE_REWARD_DEAL_CONSTANT);
        return new ResourceItem(ResourceDatabase.GetData(resourceType), amount);
    }

    private static ResourceItem RandomResource(int amount)
    {
        return new ResourceItem(ResourceDatabase.GetData(DEAL_RESOURCE_TYPES[RandomUtils.Range(0, DEAL_RESOURCE_TYPES.Length)]), amount);
    }
}
