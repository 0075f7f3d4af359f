using System.Collections.Generic;
using UnityEngine.Events;
using CalriRio;

/// <summary>
/// Evolves cards: with expRequired copies and the evolve cost, a card turns one copy of its
/// evolveToId card. The stats that changed are announced for the upgrade screen.
/// </summary>
public static class UpgradeManager
{
    public enum UpgradeType
    {
        Damage,
        HP,
        Range,
        IncrementalCost
    }

    /// <summary>
    /// One stat before and after; IncrementalCost is a fraction and addedValue is its decrease.
    /// </summary>
    public class UpgradeData
    {
        public UpgradeType upgradeType;
        public float oldValue;
        public float newValue;
        public float addedValue;

        public UpgradeData(UpgradeType upgradeType, float oldValue, float newValue, float addedValue)
        {
            this.upgradeType = upgradeType;
            this.oldValue = oldValue;
            this.newValue = newValue;
            this.addedValue = addedValue;
        }
    }

    public static event UnityAction<CardData, List<UpgradeData>> cardUpgradeEvent;
    public static event UnityAction cardUpgradeSuccessEvent;

    /// <summary>
    /// Does nothing for a card that cannot evolve or whose cost the player cannot pay.
    /// </summary>
    public static void EvolveCard(CardItem cardItem)
    {
        if (null == cardItem || !cardItem.isEvolvable)
        {
            return;
        }
        CardData evolveToData = CardDatabase.GetData(cardItem.cardData.evolveToId);
        if (null == evolveToData)
        {
            return;
        }
        CurrencyManager.SpendCurrency(cardItem.evolveCost, () => Evolve(cardItem, evolveToData));
    }

    private static void Evolve(CardItem cardItem, CardData evolveToData)
    {
        CardData cardData = cardItem.cardData;
        cardItem.AddAmount(-cardItem.expRequired);
        // Saves every unlocked card, the evolved one with its copies taken.
        CardManager.UnlockAddNewCard(evolveToData, 1, false, false);

        // The evolved card takes the old one's place in the deck.
        if (CardManager.IsOnDeck(cardData.id) && !CardManager.IsOnDeck(evolveToData.id))
        {
            CardManager.SwapToDeck(evolveToData.id, cardData.id);
        }
        if (cardItem.amount <= 0 && !CardManager.IsOnDeck(cardData.id))
        {
            CardManager.RemoveCard(cardItem);
        }
        CardManager.InvokeCollectionUpdated();
        CardManager.InvokeDeckUpdated();

        if (cardUpgradeEvent != null) cardUpgradeEvent(evolveToData, GetUpgradeDatas(cardData, evolveToData));
        if (cardUpgradeSuccessEvent != null) cardUpgradeSuccessEvent();
    }

    private static List<UpgradeData> GetUpgradeDatas(CardData from, CardData to)
    {
        var upgradeDatas = new List<UpgradeData>();
        Add(upgradeDatas, UpgradeType.Damage, from.damage, to.damage);
        Add(upgradeDatas, UpgradeType.HP, from.hp, to.hp);
        Add(upgradeDatas, UpgradeType.Range, from.range, to.range);
        if (from.buildGoldsIncrement != to.buildGoldsIncrement)
        {
            upgradeDatas.Add(new UpgradeData(UpgradeType.IncrementalCost, from.buildGoldsIncrement, to.buildGoldsIncrement,
                                             from.buildGoldsIncrement - to.buildGoldsIncrement));
        }
        return upgradeDatas;
    }

    private static void Add(List<UpgradeData> upgradeDatas, UpgradeType upgradeType, float oldValue, float newValue)
    {
        if (oldValue != newValue)
        {
            upgradeDatas.Add(new UpgradeData(upgradeType, oldValue, newValue, newValue - oldValue));
        }
    }
}
