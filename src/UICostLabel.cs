/*
 * Shows a cost on a label with a coin, gem or no icon, and tints the text red when the player
 * cannot afford a coin or gem cost. Coin and gem change events are subscribed only while the
 * component is enabled, and each re-checks affordability only for its matching currency type.
 */
using CalriRio;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UICostLabel : UIIconLabel
{
    private ShopData _shopData;
    private CurrencyItem _currency;
    [SerializeField] private int _coinSpriteWidth = 46;
    [SerializeField] private int _gemSpriteWidth = 52;

    /// <summary>
    /// Holds the label's starting colour, captured once in Init, so a cost that becomes affordable
    /// returns to that colour rather than white.
    /// </summary>
    private Color _labelColor = Color.white;

    private void OnEnable()
    {
        CurrencyManager.coinsChangedEvent += CheckCoins;
        CurrencyManager.gemsChangedEvent += CheckGems;

        CheckLabelColorRed();
    }

    private void OnDisable()
    {
        CurrencyManager.coinsChangedEvent -= CheckCoins;
        CurrencyManager.gemsChangedEvent -= CheckGems;
    }

    protected override void Init()
    {
        if (_label == null)
        {
            _label = GetComponent<UILabel>();
            _labelColor = _label.color;
        }
    }

    private void CheckCoins(int dump)
    {
        if (_currency != null && _currency.itemType == ItemType.Coin)
        {
            CheckLabelColorRed();
        }
    }

    private void CheckGems(int dump)
    {
        if (_currency != null && _currency.itemType == ItemType.Gem)
        {
            CheckLabelColorRed();
        }
    }

    public void Set(CurrencyItem currency)
    {
        _currency = currency;

        Set();
    }

    /// <summary>
    /// Keeps the ShopData so that a money cost shows its full cost string instead of the bare
    /// amount.
    /// </summary>
    public void Set(ShopData shopData)
    {
        _shopData = shopData;
        _currency = shopData.cost;

        Set();
    }
    
    protected override void Set()
    {
        base.Set();

        if (_currency == null)
        {
            return;
        }

        switch (_currency.itemType)
        {
            case ItemType.Coin:
                SetLabel(_currency.amountString);
                SetIcon("coin");
                _iconSprite.width = _coinSpriteWidth;
                break;
            case ItemType.Gem:
                SetLabel(_currency.amountString);
                SetIcon("diamond");
                _iconSprite.width = _gemSpriteWidth;
                break;
            default:
                if (_shopData != null)
                {
                    SetLabel(_shopData.costFullString);
                }
                else
                {
                    SetLabel(_currency.amountString);
                }
                SetIcon(string.Empty);
                break;
        }
        
        CheckLabelColorRed();
    }

    private void CheckLabelColorRed()
    {
        if (_currency != null)
        {
            // Money costs are never tinted; coin and gem costs turn red whenever
            // CurrencyManager.CheckCurrency reports the player cannot cover them.
            _label.color = (_currency.itemType != ItemType.Money && !CurrencyManager.CheckCurrency(_currency)) ? Color.red : _labelColor;
        }
    }
}
