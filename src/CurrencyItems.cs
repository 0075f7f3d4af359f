/// <summary>
/// Three CurrencyItem subclasses that fix the item type to Coin, Gem or Money; coins and gems take
/// an int amount, money a float amount.
/// </summary>
public class CoinItem : CurrencyItem
{
    public CoinItem()
        : base(ItemType.Coin)
    {
    }

    public CoinItem(int amount)
        : base(ItemType.Coin, amount)
    {
    }
}

public class GemItem : CurrencyItem
{
    public GemItem()
        : base(ItemType.Gem)
    {
    }

    public GemItem(int amount)
        : base(ItemType.Gem, amount)
    {
    }
}

public class MoneyItem : CurrencyItem
{
    public MoneyItem()
        : base(ItemType.Money)
    {
    }

    public MoneyItem(float floatAmount)
        : base(ItemType.Money, floatAmount)
    {
    }
}
