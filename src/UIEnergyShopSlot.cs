/*
 * Fills one shop slot from a ShopItem: an amount label, an icon whose kind and size depend on the
 * reward type, and either a paid buy button or a rewarded-video button. Clicking the slot hands
 * the item to ShopManager.TryPurchase with two callbacks. Success shows a reward message whose
 * close actions depend on whether the game state is active. Failure opens a quick-shop message for
 * the missing cost.
 */
using UnityEngine;
using CalriRio;

public class UIEnergyShopSlot : UIBaseSlot
{
    /// <summary>
    /// Icon sizes in pixels. REGULAR is the default for every icon, and MEDIUM and LARGE apply only
    /// to energy sprites.
    /// </summary>
    static readonly Vector2 REGULAR_SIZE = new Vector2(70f, 70f);
    static readonly Vector2 MEDIUM_SIZE = new Vector2(100f, 100f);
    static readonly Vector2 LARGE_SIZE = new Vector2(150f, 150f);

    [SerializeField]
    private UISprite _iconSprite;

    /// <summary>
    /// Not serialized. SetIcon fetches it lazily from the sprite's own GameObject on first use.
    /// </summary>
    private UITexture _iconTexture;

    [SerializeField]
    private UILabel _amountLabel;

    [SerializeField]
    private UILabel _videoRewardLabel;

    [SerializeField]
    private UICostLabel _costLabel;

    [SerializeField]
    private GameObject _buyButtonGO;

    [SerializeField]
    private GameObject _watchVideoButtonGO;

    [SerializeField]
    private GameObject _lockMaskGO = null;

    public override void InitSlot(BaseItem item)
    {
        base.InitSlot(item);

        // Items that are not ShopItems keep only the base initialization.
        var energyItem = item as ShopItem;
        if (energyItem == null)
            return;

        var shopData = energyItem.shopData;
        var itemName = shopData.name;

        // An amount of 5 shows as "x5".
        _amountLabel.text = string.Format("x{0}",shopData.amount);

        SetIcon(shopData);

        var cost = shopData.cost;
        // Paid items show the cost and buy button and hide the lock. Rewarded-video items instead
        // show the video button, locked while no ad is available.
        if (cost.itemType != ItemType.RewardedVideo)
        {
            _costLabel.Set(shopData);
            _buyButtonGO.SetActive(true);
            _watchVideoButtonGO.SetActive(false);
            _lockMaskGO.SetActive(false);
        }
        else
        {
            _buyButtonGO.SetActive(false);
            _watchVideoButtonGO.SetActive(true);

            var isRewadedVideoAvailable = AdsManager.isRewardedVideoAvailable;
            // The label reads the localized "Free" when an ad is ready and "Ad Not Available"
            // otherwise.
            _videoRewardLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, isRewadedVideoAvailable ? "Free" : "Ad Not Available");

            _lockMaskGO.SetActive(!isRewadedVideoAvailable);
        }
    }

    void SetIcon(ShopData shopData)
    {
        if (_iconSprite == null)
            return;

        if (_iconTexture == null)
            _iconTexture = _iconSprite.GetComponent<UITexture>();

        // Both widgets are reset to 70x70 on every call, so a reused slot does not keep a larger
        // size from an earlier item.
        _iconTexture.width = (int)REGULAR_SIZE.x;
        _iconSprite.width = (int)REGULAR_SIZE.x;
        _iconTexture.height = (int)REGULAR_SIZE.y;
        _iconSprite.height = (int)REGULAR_SIZE.y;

        switch (shopData.itemType)
        {
            // Consumables use a texture from ConsumableDatabase looked up by rewardId, while the
            // other types use the sprite.
            case ItemType.Consumable:
                _iconTexture.enabled = true;
                _iconSprite.enabled = false;

                _iconTexture.mainTexture = ConsumableDatabase.GetData(shopData.rewardId).texture;

                break;
            case ItemType.Energy:
                _iconTexture.enabled = false;
                _iconSprite.enabled = true;

                // The equality check comes first, so an amount equal to buyEnergiesAmount gets
                // 100x100 even if it also reaches maxEnergy. Amounts at or above maxEnergy
                // otherwise get 150x150. Only the sprite is resized.
                if(_bItem.amount == EnergyManager.buyEnergiesAmount)
                {
                    _iconSprite.width = (int)MEDIUM_SIZE.x;
                    _iconSprite.height = (int)MEDIUM_SIZE.y;
                }
                else if(_bItem.amount >= EnergyManager.maxEnergy)
                {
                    _iconSprite.width = (int)LARGE_SIZE.x;
                    _iconSprite.height = (int)LARGE_SIZE.y;
                }

                _iconSprite.spriteName = "Coffee";

                break;
            default:
                _iconTexture.enabled = false;
                _iconSprite.enabled = true;

                // Types other than Coin and Gem keep whatever sprite name was set before.
                if (shopData.itemType == ItemType.Coin)
                {
                    _iconSprite.spriteName = "coin";
                }
                else if (shopData.itemType == ItemType.Gem)
                {
                    _iconSprite.spriteName = "diamond";
                }
                break;
        }
    }

    /// <summary>
    /// Lets other code lock or unlock the slot after initialization. It does nothing when no lock
    /// mask is assigned.
    /// </summary>
    public void ToggleLock(bool isLock = true)
    {
        if (_lockMaskGO == null)
            return;

        _lockMaskGO.SetActive(isLock);
    }

    void OnClick()
    {
        // Passes the stored item on as a ShopItem, which becomes null if the item is some other
        // type.
        ShopManager.TryPurchase(_bItem as ShopItem, OnPurchaseSucceed, OnPurchaseFailed);       
    }

    void OnPurchaseSucceed()
    {
        var shopItem = _bItem as ShopItem;
        if (shopItem == null)
            return;

        // Closes the last message before showing the reward message.
        MessageManager.CancelLastMessage();

        // Card machine purchases end here without a reward message.
        if (shopItem.itemType == ItemType.CardMachine)
            return;

        var shopData = shopItem.shopData;

        if (StateManager.Compare(State.Game))
        {
            // Coin and Gem rewards leave both callbacks null, so closing their message does not
            // call GameSpeedManager.Resume. Other rewards resume the game on either button.
            var shouldPause = shopItem.itemType == ItemType.Coin || shopItem.itemType == ItemType.Gem;

            UnityEngine.Events.UnityAction confirmCallback = GameSpeedManager.Resume;
            if (shouldPause)
                confirmCallback = null;

            UnityEngine.Events.UnityAction cancelCallback = GameSpeedManager.Resume;
            if (shouldPause)
                cancelCallback = null;

            var message = new Message()
            {
                format = MessageFormat.Reward,
                title = LocalizeUtils.Localize(TermCategory.Shop, shopData.cost.itemType != ItemType.RewardedVideo ? "Purchase Succeed" : "Thanks For Watching"),
                content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", shopData.rewardFullString),
                confirmCallback = confirmCallback,
                cancelCallback = cancelCallback,
            };
            message.Show();       
        }
        else
        {
            // Outside the Game state, either button also hides the energy shop UI.
            var message = new Message()
            {
                format = MessageFormat.Reward,
                title = LocalizeUtils.Localize(TermCategory.Shop, shopData.cost.itemType != ItemType.RewardedVideo ? "Purchase Succeed" : "Thanks For Watching"),
                content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Received {0}.", shopData.rewardFullString),
                confirmCallback = EnergyManager.HideShopUI,
                cancelCallback = EnergyManager.HideShopUI,
            };
            message.Show();
        }
       

    }

    void OnPurchaseFailed()
    {
        var shopItem = _bItem as ShopItem;
        // Without a ShopItem and its shop data and cost, no quick-shop message can be built, so
        // the failure is dropped silently.
        if (shopItem == null || shopItem.shopData == null || shopItem.shopData.cost == null)
            return;

        var quickShopMessage = new Message()
        {
            format = MessageFormat.QuickShop,
            cost = shopItem.shopData.cost,
        };
        quickShopMessage.Show();
    }
}
