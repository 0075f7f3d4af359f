using System;
using CalriRio;

/// <summary>
/// A plain description of an item (type, id, amount), as set in the inspector or read from data.
/// The id is what the type needs to find its data: a card id, a ConsumableType, a ResourceType...
/// </summary>
[Serializable]
public class Item
{
    public ItemType itemType = ItemType.None;
    public int id;
    public int amount = 1;

    public Item()
    {
    }

    public Item(ItemType itemType, int amount) : this(0, itemType, amount)
    {
    }

    public Item(int id, ItemType itemType, int amount)
    {
        this.id = id;
        this.itemType = itemType;
        this.amount = amount;
    }

    /// <summary>
    /// The owned-item form of this description, which knows how to be obtained.
    /// </summary>
    public BaseItem ToBaseItem()
    {
        switch (itemType)
        {
            case ItemType.Card:
                return new CardItem(CardDatabase.GetData(id), 1, amount);
            case ItemType.Coin:
            case ItemType.Gem:
            case ItemType.Money:
                return new CurrencyItem(itemType, amount);
            case ItemType.Consumable:
                return new ConsumableItem(ConsumableDatabase.GetData(id), amount);
            case ItemType.Resource:
                return new ResourceItem(ResourceDatabase.GetData((ResourceType)id), amount);
            case ItemType.Energy:
                return new EnergyItem(amount);
            case ItemType.Map:
                var mapItem = new MapItem();
                mapItem.SetAmount(amount);
                return mapItem;
            default:
                return new BaseItem(itemType, amount);
        }
    }

    public bool Obtain()
    {
        switch (itemType)
        {
            case ItemType.CardMachine:
                // A card machine draw that was bought is drawn at once; the id is the machine type.
                bool drawn = true;
                for (int i = 0; i < amount; i++)
                {
                    drawn &= CardMachineManager.DrawCard((CardMachineType)id);
                }
                return drawn;
            case ItemType.RemoveAds:
                AdsManager.RemoveAds();
                return true;
            default:
                return ToBaseItem().Obtain();
        }
    }

    public static bool TryObtain(ItemType itemType, int amount, int id = 0)
    {
        return new Item(id, itemType, amount).Obtain();
    }

    public override string ToString()
    {
        return string.Format("[Item: itemType={0}, id={1}, amount={2}]", itemType, id, amount);
    }
}
