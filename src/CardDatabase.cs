/*
 * Answers static queries over the loaded cards and keeps the player's selected-card ids in
 * PlayerPrefs. After the base class reads the table, PostDatabaseRead groups cards by rank into a
 * static index used by the rank queries, while the id lookups scan the manager's full card list.
 * The selection methods all go through GetSelectedCards, which returns a map's fixed cards in
 * static-map mode and otherwise reads the stored array, seeding and saving a default when it is
 * empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CalriRio;


public class CardDatabase : Database<CardData> 
{
    public const string PREF_CARD_SELECTED = "CardSelected";
    public const string PREF_CARD_UNLOCKED = "CardUnlocked";

    /// <summary>
    /// Maps each rank to its cards and is filled only in PostDatabaseRead; the lists are only
    /// appended to, and nothing in this class clears them.
    /// </summary>
    static private Dictionary<int, List<CardData>> _rankedDataDict = new Dictionary<int, List<CardData>>();
    static private Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Added to the clock seed and incremented on each seeded pick, so two picks within the same
    /// tick still get seeds one apart.
    /// </summary>
    static private int _seedCounter = 0;

	protected override void PostDatabaseRead ()
	{
        foreach (CardData cardData in _dataDict.Values)
        {
            if (!_rankedDataDict.ContainsKey(cardData.rank))
            {
                _rankedDataDict.Add(cardData.rank, new List<CardData>());
            }

            _rankedDataDict[cardData.rank].Add(cardData);
        }
	}

    static public bool ContainsRank(int rank)
    {
        return _rankedDataDict.ContainsKey(rank);
    }

    /// <summary>
    /// Returns the index's own list, so a caller that adds or removes items changes what later rank
    /// queries see.
    /// </summary>
    static public List<CardData> GetDatasByRank(int rank)
    {
        if (_rankedDataDict.ContainsKey(rank))
        {
            return _rankedDataDict[rank];
        }
        else
        {
            Debug.LogErrorFormat("CardDatabase.GetItemsByRank - rank:{0} key does not exist in _rankedCardDict!", rank);
            return null;
        }
    }

    /// <summary>
    /// Keeps the order of idList and its duplicates, and silently drops ids with no card, so the
    /// result can be shorter than the input.
    /// </summary>
    static public List<CardData> GetData(List<int> idList)
    {
        List<CardData> dataList = new List<CardData>();

        for (int i = 0; i < idList.Count; i++)
        {
            CardData data = GetData(idList[i]);
            if (data == null)
            {
                continue;
            }

            dataList.Add(data);
        }

        return dataList;
    }

    /// <summary>
    /// Scans every card on each call and returns the first with a matching id; GetMaxRank in
    /// CardData calls this once per evolution step.
    /// </summary>
    static public CardData GetData(int id)
    {
        foreach (CardData cardData in DatabaseManager.GetDatas<CardData>())
        {
            if (cardData.id == id)
            {
                return cardData;
            }
        }
        return null;
    }

    /// <summary>
    /// With useSeed, Unity's global random state is reseeded from the clock ticks truncated to int plus a call counter,
    /// which affects every other user of UnityEngine.Random. Range with int bounds excludes the
    /// upper one, so the index is 0 to count minus 1. Returns null when no card has this rarity.
    /// </summary>
    static public CardData GetRandomCardDataByRarity(Rarity rarity, bool useSeed = true)
    {
        List<CardData> dataList = new List<CardData>();
        foreach (CardData cardData in DatabaseManager.GetDatas<CardData>())
        {
            if (cardData.rarity == rarity)
            {
                dataList.Add(cardData);
            }
        }

        CardData card = null;
        int counter = dataList.Count;
        if (counter > 0)
        {
            if (useSeed)
            {
                UnityEngine.Random.InitState((int)DateTime.Now.Ticks + _seedCounter++);
            }

            int index = UnityEngine.Random.Range(0, counter);
            card = dataList[index];
        }

        return card;
    }

    static public CardData GetRandomCardDataByRank(int rank, bool useSeed = true)
    {
        // An unknown rank logs an error inside GetDatasByRank, and this method returns null.
        List<CardData> rankedData = GetDatasByRank(rank);
        if (rankedData == null || rankedData.Count <= 0)
        {
            return null;
        }

        CardData card = null;
        int counter = rankedData.Count;
        if (counter > 0)
        {
            if (useSeed)
            {
                UnityEngine.Random.InitState((int)DateTime.Now.Ticks + _seedCounter++);
            }

            int index = UnityEngine.Random.Range(0, counter);
            card = rankedData[index];
        }

        return card;
    }

    /// <summary>
    /// In static-map mode the map's array is returned as is, and nothing is read or saved.
    /// Otherwise a missing or empty stored array is replaced by the ids 1 and 5 and saved, so the
    /// first call writes the preference.
    /// </summary>
    static public int[] GetSelectedCards()
    {
        if (WorldManager.currentWorldIsInStaticMap)
        {
            return WorldController.GetCurrentStaticMap().fixedSelectCards;
        }

        int[] ret = PlayerPrefsX.GetIntArray(PREF_CARD_SELECTED);
        if (ret == null || ret.Length == 0)
        {
            ret = new int[2];
            ret[0] = 1;
            ret[1] = 5;
            SaveSelectCards(ret);
        }

        return ret;
    }

    static public void SaveSelectCards(int[] cardsID)
    {
        PlayerPrefsX.SetIntArray(PREF_CARD_SELECTED, cardsID);
    }

    /// <summary>
    /// Appends without checking for an existing copy, so adding an already selected id stores it
    /// twice; e.g. [1, 5] plus 9 saves [1, 5, 9]. A list of exactly eight is left unchanged.
    /// </summary>
    static public void AddSelectedCard(int cardID)
    {
        int[] cards = GetSelectedCards();
        if (cards.Length == 8)
        {
            Debug.Log("Selected card size overload");
            return;
        }

        int[] newCards = new int[cards.Length + 1];
        Array.Copy(cards, newCards, cards.Length);
        newCards[newCards.Length - 1] = cardID;

        SaveSelectCards(newCards);
    }

    /// <summary>
    /// Drops every occurrence of the id and keeps the others in order. Removing the last selected
    /// card saves an empty array, which the next GetSelectedCards call replaces with the default 1
    /// and 5.
    /// </summary>
    static public void RemoveSelectedCard(int cardID)
    {
        if (!IsCardSelected(cardID))
        {
            return;
        }

        int[] cards = GetSelectedCards();
        List<int> newCards = new List<int>();
        for (int i = 0; i < cards.Length;i ++)
        {
            if (cards[i] != cardID)
            {
                newCards.Add(cards[i]);
            }
        }

        int[] retCards = newCards.ToArray();
        SaveSelectCards(retCards);
    }

    static public bool IsCardSelected(int cardID)
    {
        int[] cards = GetSelectedCards();
        if (cards != null)
        {
            for (int i = 0; i < cards.Length;i ++)
            {
                if (cards[i] == cardID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Unknown names log an error and return null rather than throwing.
    /// </summary>
    static public Texture2D GetTexture2DByName(string textureName)
    {
        if (!_textures.ContainsKey(textureName))
        {
            Debug.LogError(string.Format("CardDatabase.GetTexture2DByName - {0} textureName does not exist on the texture dictionary!", textureName));
            return null;
        }

        return _textures[textureName];
    }
}
