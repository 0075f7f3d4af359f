/*
 * Keeps the player's card collection in three dictionaries keyed by card id. The unlocked
 * dictionary holds owned cards, the locked dictionary holds every other card in the database, and
 * the deck holds the same item objects as the unlocked dictionary. Levels and amounts of unlocked
 * cards persist through GameSaveManager as two parallel int dictionaries, while deck ids persist
 * separately in PlayerPrefs. The static constructor loads cards before the deck, because AddToDeck
 * accepts only unlocked ids and depends on deckSize. Everything reloads on each game save update,
 * and the deck is kept. Unlocking and removing cards raise no events; UI lists arrive through the
 * Invoke methods, SwapToDeck and AddDeckSlot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public static class CardManager
{
    /// <summary>
    /// New saves start with this many deck slots. AddDeckSlot grows the size, and BuyCheckDeckSlot
    /// stops offering slots at MAX_DECK_SIZE.
    /// </summary>
    public const int DEFAULT_DECK_SIZE = 6;
    public const int MAX_DECK_SIZE = 8;
    
    private const string GS_OWNED_CARDS_LEVEL = "ownedCardsLevelDict";
    private const string GS_OWNED_CARDS_AMOUNT = "ownedCardsAmountDict";
    private const string GS_DECK_SIZE = "deckSize";
    private const string PREF_DECK = "CardDeck";

    private static Dictionary<int, BaseItem> _unlockedCardsDict = new Dictionary<int, BaseItem>();
    private static Dictionary<int, BaseItem> _lockedCardsDict = new Dictionary<int, BaseItem>();
    private static Dictionary<int, BaseItem> _deckCardsDict = new Dictionary<int, BaseItem>();
    /// <summary>
    /// Holds ids unlocked by UnlockAddNewCard until RemoveCardIsNew clears them. The list is held
    /// only in memory, and nothing here stores it across restarts.
    /// </summary>
    private static List<int> _newCardIdList = new List<int>();
    private static int _seedCounter = 0;

    public static int deckSize { get; private set; }
    public static int unlockedCardCount { get { return _unlockedCardsDict.Count; } }
    /// <summary>
    /// Uses &gt;= so that a deckSize smaller than the loaded deck still counts as full.
    /// </summary>
    public static bool isDeckFull { get { return _deckCardsDict.Count >= deckSize; } }
    /// <summary>
    /// Sums copies, not distinct cards: two cards with amounts 3 and 2 give 5.
    /// </summary>
    public static int totalCards
    {
        get
        {
            int total = 0;
            foreach (var cardItem in _unlockedCardsDict.Values)
            {
                total += cardItem.amount;
            }

            return total;
        }
    }

    public static event UnityAction<List<BaseItem>> collectionUpdatedEvent;
    public static event UnityAction<List<BaseItem>> deckUpdatedEvent;
    public static event UnityAction<List<BaseItem>> showAllOwnedCardsEvent;
    public static event UnityAction<List<BaseItem>> deckInGameSetEvent;

    static CardManager()
    {
        LoadCard();
        LoadDeck();
        GameSaveManager.gameSaveUpdatedEvent += ReloadCard;
    }

    /// <summary>
    /// Deck ids are captured before the clear and re-added without writing, so the deck stored in
    /// PlayerPrefs is left untouched. Ids that are no longer unlocked are silently not re-added.
    /// _newCardIdList is not cleared.
    /// </summary>
    private static void ReloadCard()
    {
        var deckCardIds = GetDeckCardIds();
        _unlockedCardsDict.Clear();
        _lockedCardsDict.Clear();
        _deckCardsDict.Clear();
        LoadCard();
        foreach (var deckCardId in deckCardIds)
        {
            if (!_deckCardsDict.ContainsKey(deckCardId))
            {
                AddToDeck(deckCardId, false);
            }
        }
    }

    private static void LoadCard()
    {
        deckSize = GameSaveManager.GetInt(GS_DECK_SIZE, DEFAULT_DECK_SIZE);

        var ownedCardsLevelDict = GameSaveManager.GetIntDictionary(GS_OWNED_CARDS_LEVEL);
        var ownedCardsAmountDict = GameSaveManager.GetIntDictionary(GS_OWNED_CARDS_AMOUNT);

        // An empty level dictionary triggers a corruption check on the server save, and then
        // everything is read again. If it is still empty, the player is treated as new below.
        if (ownedCardsLevelDict.Count <= 0)
        {
            ServerGameSave.instance.CheckCorrupted();
        
            deckSize = GameSaveManager.GetInt(GS_DECK_SIZE, DEFAULT_DECK_SIZE);
            ownedCardsLevelDict = GameSaveManager.GetIntDictionary(GS_OWNED_CARDS_LEVEL);
            ownedCardsAmountDict = GameSaveManager.GetIntDictionary(GS_OWNED_CARDS_AMOUNT);
        }
        
        // On a mismatch the method returns before filling anything, which leaves both the unlocked
        // and locked dictionaries empty.
        if (ownedCardsLevelDict.Count != ownedCardsAmountDict.Count)
        {
            Debug.LogErrorFormat("CardManager.Load - Failed to load because ownedCardsLevelDict.Count {0} does not match with ownedCardsAmountDict.Count {1}", ownedCardsLevelDict.Count, ownedCardsAmountDict.Count);
            return;
        }

        // Starting cards go only to a new player. They are unlocked in memory here and reach the
        // save only when Write runs.
        bool loadStartingCards = ownedCardsLevelDict == null || ownedCardsLevelDict.Count <= 0;
        foreach (var cardData in DatabaseManager.GetDatas<CardData>())
        {
            int cardId = cardData.id;
            if (ownedCardsLevelDict.ContainsKey(cardId) && ownedCardsAmountDict.ContainsKey(cardId))
            {
                // Skips a second database entry with the same id, so the first entry's stored
                // level and amount stay.
                if (_unlockedCardsDict.ContainsKey(cardId))
                {
                    continue;
                }

                int cardLevel = ownedCardsLevelDict[cardId];
                int cardAmount = ownedCardsAmountDict[cardId];
                _unlockedCardsDict.Add(cardId, new CardItem(cardData, cardLevel, cardAmount));
            }
            else if (loadStartingCards && Constants.STARTING_CARDS.Contains(cardId))
            {
                _unlockedCardsDict.Add(cardId, new CardItem(cardData, 1, 1));
            }
            else
            {
                // Every card that is neither owned nor granted is kept as a level-1, amount-1
                // entry, which InvokeCollectionUpdated lists after the owned cards.
                _lockedCardsDict.Add(cardId, new CardItem(cardData, 1, 1));
            }
        }
    }

    /// <summary>
    /// Fills in any missing starting card through the int overload. That overload leaves
    /// autoAddToDeck at its default of true, so each card also goes into the deck while there is
    /// room.
    /// </summary>
    public static void AddStartingCards()
    {
        foreach (var cardId in Constants.STARTING_CARDS)
        {
            if (_unlockedCardsDict.ContainsKey(cardId))
            {
                continue;
            }
            UnlockAddNewCard(cardId, 1, false);
        }
        Write();
    }

    public static bool UnlockAddNewCard(int cardId, int amount = 1, bool doShow = false)
    {
        CardData cardData = CardDatabase.GetData(cardId);
        if (cardData == null)
        {
            Debug.LogErrorFormat("CardManager:UnlockAddNewCard - Invalid cardId={0}", cardId);
            return false;
        }
        return UnlockAddNewCard(cardData, amount, doShow);
    }

    /// <summary>
    /// Returns false only for null data. An existing card gains amount copies and keeps its level.
    /// A new card is created at level 1, marked new, and put in the deck when allowed and there is
    /// room. Every success removes the id from the locked dictionary, reports to analytics, and
    /// writes the save.
    /// </summary>
    public static bool UnlockAddNewCard(CardData cardData, int amount = 1, bool doShow = false, bool autoAddToDeck = true)
    {
        if (cardData == null)
        {
            Debug.LogError("CardManager:UnlockAddNewCard - cardData=null");
            return false;
        }

        int cardId = cardData.id;
        BaseItem cardItem = null;

        // Raises a negative amount to 0, because Mathf.Clamp checks the minimum first; zero and
        // positive values pass unchanged. For example, -2 becomes 0 and 3 stays 3.
        amount = Mathf.Clamp(amount, 0, amount);

        if (_unlockedCardsDict.ContainsKey(cardId))
        {
            cardItem = _unlockedCardsDict[cardId];
            cardItem.AddAmount(amount);
        }
        else
        {
            cardItem = new CardItem(cardData, 1, amount);
            _unlockedCardsDict.Add(cardId, cardItem);

            if (!_newCardIdList.Contains(cardId))
            {
                _newCardIdList.Add(cardId);
            }

            if (!_deckCardsDict.ContainsKey(cardId) && !isDeckFull && autoAddToDeck)
            {
                AddToDeck(cardId, true);
            }
        }

        if (cardItem == null)
        {
            return false;
        }

        if (_lockedCardsDict.ContainsKey(cardId))
        {
            _lockedCardsDict.Remove(cardId);
        }

        var addedCard = (CardItem)cardItem;
        // Reports the card's total amount after the addition, not the number just added: owning 2
        // and adding 1 reports 3.
        GameAnalyticsManager.CardAcquired(cardItem.amount, addedCard.cardData.name);
        Write();

        if (doShow)
        {
            // Shown animated and without the upgrade button. Showing it also clears the new mark
            // set above.
            CardUIManager.ShowCardInfo(addedCard, true, false);
        }

        return true;
    }

    /// <summary>
    /// Moves the card to the locked dictionary, storing the passed item there when no locked entry
    /// exists, and resets it to amount 0, level 1. A deck entry is removed and the deck is saved
    /// right away, while the card save depends on write.
    /// </summary>
    public static void RemoveCard(CardItem cardItem, bool write = true)
    {
        if (cardItem == null)
        {
            return;
        }

        int cardId = cardItem.data.id;
        if (!_unlockedCardsDict.ContainsKey(cardId))
        {
            return;
        }

        _unlockedCardsDict.Remove(cardId);

        if (_deckCardsDict.ContainsKey(cardId))
        {
            RemoveFromDeck(cardId, true);
        }

        if (!_lockedCardsDict.ContainsKey(cardId))
        {
            _lockedCardsDict.Add(cardId, cardItem);
        }

        cardItem.SetAmount(0);
        cardItem.SetLevel(1);

        if (write)
        {
            Write();
        }
    }

    public static void RemoveCardIsNew(int cardId)
    {
        if (_newCardIdList.Contains(cardId))
        {
            _newCardIdList.Remove(cardId);
        }
    }

    /// <summary>
    /// Logs an error on a miss; IsCardIdUnlocked tests the same thing without logging.
    /// </summary>
    public static CardItem GetUnlockedCardItem(int id)
    {
        if (_unlockedCardsDict.ContainsKey(id))
        {
            return (CardItem)_unlockedCardsDict[id];
        }

        Debug.LogErrorFormat("CardManager:GetUnlockedCardItem - Invalid id={0}", id);
        return null;
    }

    public static CardItem GetLockedCardItem(int id)
    {
        if (_lockedCardsDict.ContainsKey(id))
        {
            return (CardItem)_lockedCardsDict[id];
        }

        Debug.LogErrorFormat("CardManager:GetLockedCardItem - Invalid id={0}", id);
        return null;
    }

    /// <summary>
    /// Picks uniformly among locked cards of exactly this rank. Returns null when nothing is locked
    /// or no card matches. Like GetRandomCard, it reseeds the shared UnityEngine.Random from the
    /// clock ticks plus a counter.
    /// </summary>
    public static CardData GetRandomLockCardDataByRank(int rank)
    {
        if (_lockedCardsDict == null || _lockedCardsDict.Count <= 0)
        {
            return null;
        }

        UnityEngine.Random.InitState((int)DateTime.Now.Ticks + _seedCounter++);

        List<CardData> cardDataList = new List<CardData>();
        foreach (var kvPair in _lockedCardsDict)
        {
            var cardItem = (CardItem)kvPair.Value;
            var cardData = cardItem.cardData;
            if (cardData.rank == rank)
            {
                cardDataList.Add(cardData);
            }
        }

        if (cardDataList.Count <= 0)
        {
            return null;
        }

        int randomIndex = UnityEngine.Random.Range(0, cardDataList.Count);
        return cardDataList[randomIndex];
    }

    public static bool IsCardIdUnlocked(int id)
    {
        return _unlockedCardsDict.ContainsKey(id);
    }

    public static bool IsCardNew(int cardId)
    {
        return _newCardIdList.Contains(cardId);
    }

    /// <summary>
    /// Only unlocked cards are stored; LoadCard rebuilds the locked ones from the database. Both
    /// dictionaries come from the same loop, so their counts always match, which LoadCard requires.
    /// </summary>
    public static void Write()
    {
        Dictionary<int, int> cardIdLevelDict = new Dictionary<int, int>();
        Dictionary<int, int> cardIdAmountDict = new Dictionary<int, int>();

        foreach (var kvPair in _unlockedCardsDict)
        {
            var cardItem = (CardItem)kvPair.Value;
            cardIdLevelDict.Add(cardItem.data.id, cardItem.level);
            cardIdAmountDict.Add(cardItem.data.id, cardItem.amount);
        }

        GameSaveManager.SetIntDictionary(GS_OWNED_CARDS_LEVEL, cardIdLevelDict, SyncBehaviour.NoSync);
        GameSaveManager.SetIntDictionary(GS_OWNED_CARDS_AMOUNT, cardIdAmountDict, SyncBehaviour.ForceSync);
    }

    public static int GetAverageRankOwnedCards()
    {
        int totalRank = 0;
        foreach (var kvPair in _unlockedCardsDict)
        {
            var cardItem = (CardItem)kvPair.Value;
            totalRank += cardItem.rank;
        }

        // Integer division truncates before FloorToInt sees the value: ranks 3, 4 and 4 sum to 11,
        // and 11 / 3 gives 3.
        int averageRank = Mathf.FloorToInt(totalRank / unlockedCardCount);
        
        return averageRank;
    }

    /// <summary>
    /// When a deck is stored, its ids are added up to deckSize, skipping duplicates and ids that
    /// are not unlocked. When none is stored, the unlocked starting cards go in and the deck is
    /// written, so later launches take the first branch.
    /// </summary>
    private static void LoadDeck()
    {
        if (PlayerPrefs.HasKey(PREF_DECK))
        {
            var cardIdList = PlayerPrefsX.GetIntArray(PREF_DECK);
            foreach (var cardId in cardIdList)
            {
                if (_deckCardsDict.Count >= deckSize)
                {
                    return;
                }

                if (!_deckCardsDict.ContainsKey(cardId))
                {
                    AddToDeck(cardId, false);
                }
            }
        }
        else
        {
            foreach (var cardId in Constants.STARTING_CARDS)
            {
                AddToDeck(cardId, false);
            }
            WriteDeck();
        }
    }

    public static List<int> GetDeckCardIds()
    {
        List<int> cardIds = new List<int>();
        foreach (var kvPair in _deckCardsDict)
        {
            var cardItem = (CardItem)kvPair.Value;
            cardIds.Add(cardItem.data.id);
        }
        return cardIds;
    }

    /// <summary>
    /// A static map with useStaticCards replaces the deck with fresh level-1, amount-1 items for
    /// the map's fixed cards, not the player's own items. If none of them resolve, the player's
    /// deck is sent instead.
    /// </summary>
    public static void SetInGameDeck() 
    {
        var inGameCardItems = new List<BaseItem>();
        if (StaticMap.activeStaticMap != null && StaticMap.activeStaticMap.useStaticCards == true)
        {
            var currentWorldStaticMap = WorldManager.GetCurrentWorldStaticMap(HometownManager.currentMapId);
            if (currentWorldStaticMap != null)
            {
                var fixedSelectCardIdList = currentWorldStaticMap.fixedSelectCards;
                foreach (var cardId in fixedSelectCardIdList) 
                {
                    var cardData = CardDatabase.GetData(cardId);
                    if (cardData != null)
                    {
                        inGameCardItems.Add(new CardItem(cardData, 1, 1));
                    }
                }
            }
        }
        deckInGameSetEvent?.Invoke(inGameCardItems.Count > 0 ? inGameCardItems : _deckCardsDict.Values.ToList());
        InGameHelperManager.CheckSubscriptionExtraCard();
    }
    
    public static void SetAllCardsInGameDeck() 
    {
        // Sends every unlocked card, whether or not it is in the deck.
        showAllOwnedCardsEvent?.Invoke(_unlockedCardsDict.Values.ToList());
    }
    
    /// <summary>
    /// The list is built only when someone listens: unlocked cards not in the deck come first, then
    /// every locked card.
    /// </summary>
    public static void InvokeCollectionUpdated()
    {
        if (collectionUpdatedEvent != null)
        {
            var collectionItems = new List<BaseItem>();
            foreach (var kvPair in _unlockedCardsDict)
            {
                if (_deckCardsDict.ContainsKey(kvPair.Key))
                {
                    continue;
                }

                collectionItems.Add(kvPair.Value);
            }

            collectionItems.AddRange(_lockedCardsDict.Values);
            collectionUpdatedEvent.Invoke(collectionItems);
        }
    }
    
    public static void InvokeDeckUpdated()
    {
        if (deckUpdatedEvent != null)
        {
            deckUpdatedEvent.Invoke(new List<BaseItem>(_deckCardsDict.Values));
        }
    }

    /// <summary>
    /// A cardIdToCollection of 0 means no card leaves the deck, and a negative id shows a localized
    /// message and changes nothing. The removal runs without writing and AddToDeck writes once, so
    /// the stored deck never holds the in-between state. For example, SwapToDeck(12, 7) drops 7,
    /// adds 12 and saves. With a full deck and 0, the add is refused, but both events still fire.
    /// </summary>
    public static void SwapToDeck(int cardIdToDeck, int cardIdToCollection = 0)
    {
        if (cardIdToCollection < 0)
        {
            new Message
            { 
                title = LocalizeUtils.Localize(TermCategory.Message, "Invalid Operation"), 
                content = LocalizeUtils.Localize(TermCategory.Message, "Swap cards that are only on the deck.")
            }.Show();
            
            return;
        }

        if (cardIdToCollection > 0)
        {
            RemoveFromDeck(cardIdToCollection, false);
        }

        AddToDeck(cardIdToDeck, true);

        InvokeCollectionUpdated();
        InvokeDeckUpdated();
    }

    /// <summary>
    /// Adds the unlocked item object itself, so level or amount changes show up in the deck too. An
    /// id that is not unlocked is skipped without a log, though write still rewrites the deck.
    /// </summary>
    private static void AddToDeck(int cardId, bool write)
    {
        if (isDeckFull)
        {
            Debug.LogErrorFormat("CardManager.AddToDeck - Max deck size reached:{0}! Cannot add cardId:{1} to deck", deckSize, cardId);
            return;
        }

        if (_deckCardsDict.ContainsKey(cardId))
        {
            Debug.LogErrorFormat("CardManager.AddToDeck - cardId:{0} has already been added to _deckCardsDict!", cardId);
            return;
        }

        if (_unlockedCardsDict.ContainsKey(cardId))
        {
            _deckCardsDict.Add(cardId, _unlockedCardsDict[cardId]);
        }

        if (write)
        {
            WriteDeck();
        }
    }

    /// <summary>
    /// At MAX_DECK_SIZE it returns without calling either callback. Otherwise it prices a blank
    /// ItemType.None shop entry at cost and lets ShopManager run the purchase. The slot itself is
    /// added only by AddDeckSlot.
    /// </summary>
    public static void BuyCheckDeckSlot(CurrencyItem cost, UnityAction onSuccessCallBack, UnityAction onFailureCallBack)
    {
        if (deckSize >= MAX_DECK_SIZE)
        {
            return;
        }

        var shopData = new ShopData();
        shopData.SetItemType(ItemType.None);
        shopData.SetCost(cost);

        var shopItem = new ShopItem(shopData);

        ShopManager.TryPurchase(shopItem, onSuccessCallBack, onFailureCallBack);
    }

    public static void AddDeckSlot()
    {
        // There is no max check here. The new size is saved with AutoSync, and the deck event lets
        // the UI show the extra slot.
        deckSize++;
        GameSaveManager.SetInt(GS_DECK_SIZE, deckSize, SyncBehaviour.AutoSync);
        InvokeDeckUpdated();
    }

    private static void RemoveFromDeck(int cardId, bool write)
    {
        if (!_deckCardsDict.ContainsKey(cardId))
        {
            Debug.LogErrorFormat("CardManager.RemoveFromDeck - cardId:{0} is not found on the _unlockedCardsDict!", cardId);
            return;
        }

        _deckCardsDict.Remove(cardId);

        if (write)
        {
            WriteDeck();
        }
    }

    public static void WriteDeck()
    {
        List<int> cardIds = new List<int>();
        foreach (var kvPair in _deckCardsDict)
        {
            var cardItem = (CardItem)kvPair.Value;
            cardIds.Add(cardItem.data.id);
        }
        // Stores ids in the dictionary's enumeration order, and LoadDeck reads them back in that
        // order up to deckSize.
        PlayerPrefsX.SetIntArray(PREF_DECK, cardIds.ToArray());
    }

    public static bool IsOnDeck(int cardId)
    {
        return _deckCardsDict.ContainsKey(cardId);
    }

    /// <summary>
    /// Counts the result for every deck card. A starCount outside 0 to 3 bumps no star counter but
    /// still raises gameCount. These counters are not part of what Write stores.
    /// </summary>
    public static void SetDeckStats(GameResult gameResult)
    {
        foreach (var kvPair in _deckCardsDict)
        {
            var cardItem = (CardItem)kvPair.Value;
            switch (gameResult.starCount)
            {
                case 0:
                    cardItem.zeroStarCount++;
                    break;

                case 1:
                    cardItem.oneStarCount++;
                    break;

                case 2:
                    cardItem.twoStarsCount++;
                    break;

                case 3:
                    cardItem.threeStarsCount++;
                    break;
            }

            // Uses pre-increment, so analytics receives a count that includes this game.
            GameAnalyticsManager.CardStats(cardItem.cardData.name, ++cardItem.gameCount, 
                cardItem.zeroStarCount, cardItem.oneStarCount, 
                cardItem.twoStarsCount, cardItem.threeStarsCount);

            GameAnalyticsManager.CardResult(cardItem.cardData.name, gameResult.isVictory);
        }
    }
}
