/*
 * Offers the player reward packs and grants their contents. Init fills a lookup of pack shop
 * records keyed by PackType, which every pack builder reads through GetPackDataByType.
 * CheckShowPack picks a pack tier from the stored tier (plus a random roll), GenerateTierPackItem
 * builds the pack, and packShownEvent hands it out; DoBalloonPack does the same for a balloon pack
 * built from the last used in-game helper. ReceivePack grants the items, moves the stored tier up,
 * restarts the next-show timer and closes the popup. The tier and the next-show time are both kept
 * in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalriRio;
using UnityEngine;
using UnityEngine.Events;


public static class PackManager
{
    public const int SHOW_PACK_CONSECUTIVE_LOSE_COUNT = 2;

    private const string PREF_PACK_TIER = "PackTier";
    private const string PREF_SHOW_NEXT_PACK_DATE_TIME = "ShowNextPackDateTime";
    private const int SHOW_NEXT_PACK_HOURS = 10;
    private const int BALLOON_RESOURCE_AMOUNT = 20;
    private const int BALLOON_ENERGY_AMOUNT = 20;
    /// <summary>
    /// Extra item amounts by type, indexed by pack tier: index 0 is used by T3 packs, 1 by T2 and 2
    /// by T1. For example, a T2 pack for a player short on gems adds 400 gems.
    /// </summary>
    private static readonly Dictionary<ItemType, List<int>> EXTRA_ITEM_AMOUNT =
        new Dictionary<ItemType, List<int>>
            {
                {ItemType.Energy, new List<int> {10, BALLOON_ENERGY_AMOUNT, 50}},
                {ItemType.Gem, new List<int> {80, 400, 1500}},
                {ItemType.Coin, new List<int> {1000, 2500, 100000}}
            };

    private static DateTime _nextPackShowDateTime;
    private static Dictionary<PackType, ShopData> _packDataDict = new Dictionary<PackType, ShopData>();


    static PackManager()
    {
        _nextPackShowDateTime = DateTimeUtils.GetFutureHoursPlayerPrefs(PREF_SHOW_NEXT_PACK_DATE_TIME, SHOW_NEXT_PACK_HOURS);
    }


    public static event UnityAction<PackItem> packShownEvent;
    public static event UnityAction<bool> packPopupToggledEvent;
    public static event UnityAction<List<CardItem>> packCardsShownEvent;

    public static bool shouldShowPackNow
    {
        // True once the stored next-show time has passed; ReceivePack pushes that time 10 hours
        // ahead.
        get { return DateTimeUtils.IsPast(_nextPackShowDateTime); }
    }

    public static Tier tier
    {
        // The tier is stored as its enum name and parsed back, falling back to Starter when the
        // key is absent.
        get { return EnumUtils.Parse<Tier>(PlayerPrefs.GetString(PREF_PACK_TIER, Tier.Starter.ToString()), true); }
        set { PlayerPrefs.SetString(PREF_PACK_TIER, value.ToString()); }
    }


    // Public

    public static void Init()
    {
        List<ShopData> packDatas = ShopDatabase.GetDatasByItemType(ItemType.Pack);
        for (int i = 0; i < packDatas.Count; i++)
        {
            ShopData packData = packDatas[i];
            if (packData == null)
            {
                continue;
            }

            // The record's rewardId is read as the PackType; if two records share a type, the
            // first one is kept and later ones are ignored.
            var packType = (PackType)packData.rewardId;
            if (!_packDataDict.ContainsKey(packType))
            {
                _packDataDict.Add(packType, packData);
            }
        }

        // On first run the key does not exist yet, so it is stamped with the current time.
        if (!PlayerPrefs.HasKey(PREF_SHOW_NEXT_PACK_DATE_TIME))
        {
            _nextPackShowDateTime = DateTimeUtils.SetPlayerPrefsToNow(PREF_SHOW_NEXT_PACK_DATE_TIME);
        }
    }


    public static void CheckShowPack()
    {
        var tierToShow = Tier.T1;
        Tier tier = PackManager.tier;
        // A player still on Starter with at most 15 unlocked maps always gets the Starter pack,
        // with no random roll.
        if (tier == Tier.Starter && HometownManager.worldItem.unlockedMapCount <= 15)
        {
            tierToShow = Tier.Starter;
        }
        else
        {
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
            switch (tier)
            {
                case Tier.Starter:
                    // Starter roll: up to 0.15 gives T1 (15%), up to 0.3 gives T2 (15%), up to 0.6
                    // gives T3 (30%), otherwise Starter (40%); e.g. 0.25 gives T2.
                    var randomValue = UnityEngine.Random.value;
                    if (randomValue <= 0.15f)
                    {
                        tierToShow = Tier.T1;
                    }
                    else if (randomValue <= 0.3f)
                    {
                        tierToShow = Tier.T2;
                    }
                    else if (randomValue <= 0.6f)
                    {
                        tierToShow = Tier.T3;
                    }
                    else
                    {
                        tierToShow = Tier.Starter;
                    }
                    break;
                case Tier.T3:
                    // T3 roll: 20% T1, 20% T2, 60% T3. A stored tier of T1 matches no case and
                    // keeps the T1 default.
                    randomValue = UnityEngine.Random.value;
                    if (randomValue <= 0.2f)
                    {
                        tierToShow = Tier.T1;
                    }
                    else if (randomValue <= 0.4f)
                    {
                        tierToShow = Tier.T2;
                    }
                    else
                    {
                        tierToShow = Tier.T3;
                    }
                    break;
                case Tier.T2:
                    // T2 roll: 40% T1, otherwise T2.
                    randomValue = UnityEngine.Random.value;
                    if (randomValue <= 0.4f)
                    {
                        tierToShow = Tier.T1;
                    }
                    else
                    {
                        tierToShow = Tier.T2;
                    }
                    break;
            }
        }

		// The builder returns null when the pack's shop record is missing, and no event is raised
		// then.
		PackItem packItem = GenerateTierPackItem(tierToShow);
		if (packShownEvent != null && packItem != null)
		{
			packShownEvent(packItem);
		}
	}
	

    public static PackItem GenerateTierPackItem(Tier tier)
    {
        var items = new List<BaseItem>();
        // The Starter record is the default; each tier case below replaces it with its own record
        // (T3 Deluxe, T2 Ultimate, T1 Awesome).
        ShopData packData = GetPackDataByType(PackType.Starter);

        var hasLowGemCount = CurrencyManager.gemCount < 40;
        var hasLowCoinCount = CurrencyManager.coinCount < 200;
        var hasLowEnergyCount = EnergyManager.energyCount < 10;
        // Energy is chosen when energy is below 10; otherwise gems if below 40, then coins if
        // below 200, else energy. For example, energy 15, gems 100 and coins 150 gives Coin.
        var extraItemType = ItemType.Energy;
        if (!hasLowEnergyCount)
        {
            if (hasLowGemCount)
            {
                extraItemType = ItemType.Gem;
            }
            else if (hasLowCoinCount)
            {
                extraItemType = ItemType.Coin;
            }
        }
		switch (tier)
		{
		case Tier.Starter:
			// The Starter pack holds five fixed cards and no extra item or feather.
			items.Add(new CardItem(CardDatabase.GetData(13), 1, 1));
			items.Add(new CardItem(CardDatabase.GetData(3), 1, 1));
			items.Add(new CardItem(CardDatabase.GetData(21), 1, 1));
			items.Add(new CardItem(CardDatabase.GetData(25), 1, 1));
			items.Add(new CardItem(CardDatabase.GetData(90), 1, 1));
			break;
		case Tier.T3:
            packData = GetPackDataByType(PackType.Deluxe);
			// Card counts are upper bounds, since the helper can return fewer cards when the rank
			// runs out of choices.
			items.AddRange(GetRandomCardDataListByRank(5, 1));
			items.AddRange(GetRandomCardDataListByRank(4, 4));
			items.Add(new Item(extraItemType, EXTRA_ITEM_AMOUNT[extraItemType][0]).ToBaseItem());
			items.Add(new ResourceItem(ResourceDatabase.GetData(ResourceType.Feather), 1));
			break;
		case Tier.T2:
            packData = GetPackDataByType(PackType.Ultimate);
			items.AddRange(GetRandomCardDataListByRank(6, 1));
			items.AddRange(GetRandomCardDataListByRank(5, 4));
			items.Add(new Item(extraItemType, EXTRA_ITEM_AMOUNT[extraItemType][1]).ToBaseItem());
			items.Add(new ResourceItem(ResourceDatabase.GetData(ResourceType.Feather), 1));
			break;
		case Tier.T1:
            packData = GetPackDataByType(PackType.Awesome);
			items.AddRange(GetRandomCardDataListByRank(7, 2));
			items.AddRange(GetRandomCardDataListByRank(5, 5));
			items.Add(new Item(extraItemType, EXTRA_ITEM_AMOUNT[extraItemType][2]).ToBaseItem());
			items.Add(new ResourceItem(ResourceDatabase.GetData(ResourceType.Feather), 1));
			break;
		}

		// Null is returned when the shop record is absent, for example if Init has not run, or
		// when no case added items.
		if (packData == null || items == null || items.Count <= 0)
		{
			return null;
		}
		var packItem = new PackItem(packData, items);
		return packItem;
	}


    // Private

    private static List<BaseItem> GetRandomCardDataListByRank(int rank, int count)
    {
        // The result is keyed by card id, so a card is meant to appear at most once in each
        // result.
        var dataMap = new Dictionary<int, BaseItem>();

        var tempCardDatas = new List<CardData>();
        // Every card of the rank, used as a fallback pool.
        tempCardDatas.AddRange(CardDatabase.GetDatasByRank(rank));

        for (int i = 0; i < count; i++)
        {
            // A random locked card of the rank is tried first; if there is none, or it was already
            // picked, a random card from the pool is used instead.
            CardData cardData = CardManager.GetRandomLockCardDataByRank(rank);
            if (cardData == null || dataMap.ContainsKey(cardData.id))
            {
                // With an empty pool the slot is skipped, so the list can be shorter than count.
                if (tempCardDatas == null || tempCardDatas.Count <= 0)
                {
                    continue;
                }
                int randomInt = RandomUtils.Range(0, tempCardDatas.Count);
                cardData = tempCardDatas[randomInt];
            }
            // The chosen card is taken out of the pool so later fallback picks choose other cards.
            if (tempCardDatas.Contains(cardData))
            {
                tempCardDatas.Remove(cardData);
            }
            
            if (cardData != null)
            {
                dataMap.Add(cardData.id, new CardItem(cardData, 1, 1));
            }
        }

        return dataMap.Values.ToList();
    }


    public static void DoBalloonPack()
    {
        // Nothing happens until some in-game helper has been used.
        InGameHelperItem inGameHelperItem = InGameHelperManager.lastUsedInGameHelperItem;
        if (inGameHelperItem == null)
        {
            return;
        }

        // The helper's reward must be a CardItem, or this cast throws.
        var unlockedCardItem = (CardItem)inGameHelperItem.rewardItem;
        PackItem packItem = GenerateBalloonPackItem(unlockedCardItem.data.id);
        if (packShownEvent != null && packItem != null)
        {
            packShownEvent.Invoke(packItem);
        }
    }


    public static PackItem GenerateBalloonPackItem(int cardId)
    {
        CardData cardData = CardDatabase.GetData(cardId);
        if (cardData == null)
        {
            return null;
        }
        // Walks the evolution chain at most four steps while the current card is unlocked and
        // evolves further. For example, if card A is unlocked and evolves to a locked card B, the
        // pack gives B.
        for (int i = 0; i < 4; i++)
        {
            if (!CardManager.IsCardIdUnlocked(cardData.id) || cardData.evolveToId <= 0)
            {
                break;
            }
            cardData = CardDatabase.GetData(cardData.evolveToId);
        }

        // A balloon pack holds the card, 20 energy, one feather and 20 of a random basic resource.
        var items = new List<BaseItem>
			{
				new CardItem(cardData, 1, 1),
				new EnergyItem(BALLOON_ENERGY_AMOUNT),
				new ResourceItem(ResourceDatabase.GetData(ResourceType.Feather), 1),
				GetRandomResource(BALLOON_RESOURCE_AMOUNT)
			};
        ShopData shopData = GetPackDataByType(PackType.Balloon);
        if (shopData == null)
        {
            return null;
        }
        var packItem = new PackItem(shopData, items);

        return packItem;
    }

    private static BaseItem GetRandomResource(int amount)
    {
        var types = new List<ResourceType>
			{
				ResourceType.Metal,
				ResourceType.Stone,
				ResourceType.Wood,
			};

        // Picks one of the three listed resource types at random.
        return new ResourceItem(ResourceDatabase.GetData(types[RandomUtils.Range(0, types.Count)]), amount);
    }


    public static void ReceivePack(PackItem packItem)
    {
        if (packItem == null || packItem.items.Count <= 0)
        {
            return;
        }

		// Receiving a pack of the stored tier moves one step up (Starter to T3, T3 to T2, T2 to
		// T1), and a pack whose tier compares greater sets the stored tier to it. For example,
		// stored T3 plus a T3 pack gives T2. A stored T1 has no case and stays.
		var tier = PackManager.tier;
		switch (tier)
		{
		case Tier.Starter:
			if (packItem.tier == Tier.Starter)
			{
				PackManager.tier = Tier.T3;
			}
			else if (packItem.tier > Tier.Starter)
			{
				PackManager.tier = packItem.tier;
			}
			break;
		case Tier.T3:
			if (packItem.tier == Tier.T3)
			{
				PackManager.tier = Tier.T2;
			}
			else if (packItem.tier > Tier.T3)
			{
				PackManager.tier = packItem.tier;
			}
			break;
		case Tier.T2:
			if (packItem.tier == Tier.T2)
			{
				PackManager.tier = Tier.T1;
			}
			else if (packItem.tier > Tier.T2)
			{
				PackManager.tier = packItem.tier;
			}
			break;
		}

        var cardItems = new List<CardItem>();
        // Cards are obtained with a false flag and gathered for packCardsShownEvent; every other
        // item is obtained normally.
        foreach (BaseItem baseItem in packItem.items)
        {
            var cardItem = baseItem as CardItem;
            if (cardItem != null)
            {
                cardItems.Add(cardItem);
                cardItem.Obtain(false);
            }
            else
            {
                baseItem.Obtain();
            }
        }
        if (cardItems.Count > 0 && packCardsShownEvent != null)
        {
            packCardsShownEvent.Invoke(cardItems);
        }

        // Restarts the 10-hour wait before the next pack, then closes the popup and calls
        // AdsManager.RemoveAds.
        _nextPackShowDateTime = DateTimeUtils.SetPlayerPrefsHoursFromNow(PREF_SHOW_NEXT_PACK_DATE_TIME, SHOW_NEXT_PACK_HOURS);
        TogglePackPopup(false);
        AdsManager.RemoveAds();
    }


    public static ShopData GetPackDataByType(PackType packType)
    {
        if (!_packDataDict.ContainsKey(packType))
        {
            // Logs and returns null for any type missing from the lookup, which covers every type
            // before Init runs.
            Debug.LogFormat("PackManager.GetPackDataByType - PackType:{0} key does not exist on _packItemDict!", packType);
            return null;
        }
        return _packDataDict[packType];
    }


    // Events

    public static void TogglePackPopup(bool isShown = true)
    {
        if (packPopupToggledEvent != null)
        {
            packPopupToggledEvent(isShown);
        }
    }
}
