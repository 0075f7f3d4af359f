using System;

/// <summary>
/// Base of every item the player can own, buy or be rewarded: a type and an amount.
/// </summary>
public class BaseItem
{
    /// <summary>
    /// A subclass named after its type (CardItem, GadgetItem, MapItem, PackItem...) gets that
    /// ItemType; any other class starts as None.
    /// </summary>
    public BaseItem()
    {
        ItemType type;
        itemType = Enum.TryParse(GetType().Name.Replace("Item", string.Empty), out type) ? type : ItemType.None;
    }

    public BaseItem(ItemType itemType, int amount = 1)
    {
        this.itemType = itemType;
        this.amount = amount;
    }

    public virtual ItemType itemType { get; protected set; }

    public virtual int amount { get; protected set; }

    public void SetAmount(int amount)
    {
        this.amount = amount;
    }

    public void AddAmount(int amount)
    {
        this.amount += amount;
    }

    /// <summary>
    /// Gives the item to the player. Plain items have nothing to give and return false.
    /// </summary>
    public virtual bool Obtain()
    {
        return false;
    }

    /// <summary>
    /// Worth of the item in USD, used to show pack values.
    /// </summary>
    public virtual float GetRealMoneyValue()
    {
        return 0f;
    }

    public override string ToString()
    {
        return string.Format("[{0}: itemType={1}, amount={2}]", GetType().Name, itemType, amount);
    }
}
