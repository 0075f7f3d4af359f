using UnityEngine.Events;
using CalriRio;

/// <summary>
/// An amount of a currency: coins, gems, real money (a price in USD) or a rewarded video.
/// The amount is kept as a float so prices like 4.99 survive; amount is its whole part.
/// </summary>
public class CurrencyItem : BaseItem
{
    public CurrencyItem(ItemType itemType) : this(itemType, 0f)
    {
    }

    public CurrencyItem(ItemType itemType, int amount) : this(itemType, (float)amount)
    {
    }

    public CurrencyItem(ItemType itemType, float floatAmount)
    {
        this.itemType = itemType;
        this.floatAmount = floatAmount;
    }

    public float floatAmount { get; private set; }

    public override int amount
    {
        get { return (int)floatAmount; }
        protected set { floatAmount = value; }
    }

    /// <summary>
    /// The amount alone, e.g. "1,500" coins or "USD $4.99".
    /// </summary>
    public string amountString
    {
        get
        {
            if (itemType == ItemType.Money)
            {
                return BillingManager.USDToLocalizedCurrencyString(floatAmount);
            }
            return amount.ToString("N0");
        }
    }

    /// <summary>
    /// The currency's name, e.g. "Coins".
    /// </summary>
    public string typeLocalizedString
    {
        get
        {
            switch (itemType)
            {
                case ItemType.Coin:
                    return LocalizeUtils.Localize(TermCategory.Shop, "Coins");
                case ItemType.Gem:
                    return LocalizeUtils.Localize(TermCategory.Shop, "Gems");
                case ItemType.RewardedVideo:
                    return LocalizeUtils.Localize(TermCategory.Shop, "Videos");
                default:
                    return LocalizeUtils.Localize(TermCategory.Shop, itemType.ToString());
            }
        }
    }

    /// <summary>
    /// The amount with its currency, e.g. "1,500 Coins"; a price alone for real money.
    /// </summary>
    public string amountFullString
    {
        get { return itemType == ItemType.Money ? amountString : string.Format("{0} {1}", amountString, typeLocalizedString); }
    }

    /// <summary>
    /// Pays this cost: onSucceed runs once it is paid, onFailed when the player is short.
    /// </summary>
    public void Spend(UnityAction onSucceed, UnityAction onFailed = null)
    {
        CurrencyManager.SpendCurrency(this, onSucceed, onFailed);
    }

    public override bool Obtain()
    {
        return CurrencyManager.AddCurrency(this);
    }

    public override float GetRealMoneyValue()
    {
        switch (itemType)
        {
            case ItemType.Coin:
                return floatAmount / ShopManager.CONVERSION_REAL_MONEY_TO_COIN;
            case ItemType.Gem:
                return floatAmount / ShopManager.CONVERSION_REAL_MONEY_TO_GEM;
            case ItemType.Money:
                return floatAmount;
            default:
                return 0f;
        }
    }

    public override string ToString()
    {
        return string.Format("[CurrencyItem: itemType={0}, floatAmount={1}]", itemType, floatAmount);
    }
}
