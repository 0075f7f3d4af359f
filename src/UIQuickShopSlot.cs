using UnityEngine;
using CalriRio;

/// <summary>
/// One offer of the quick shop shown in a message when the player lacks coins or gems: the
/// reward, its icon and its price. A click buys it and closes the message.
/// </summary>
public class UIQuickShopSlot : UIBaseSlot
{
    [SerializeField] private UISprite _iconSprite;
    [SerializeField] private UILabel _amountLabel;
    [SerializeField] private UICostLabel _costLabel;

    public override void InitSlot(BaseItem item)
    {
        base.InitSlot(item);

        ShopItem shopItem = item as ShopItem;
        if (null == shopItem)
        {
            return;
        }

        ShopData shopData = shopItem.shopData;
        _amountLabel.text = shopData.rewardFullString;
        _iconSprite.spriteName = shopData.itemType == ItemType.Gem ? "diamond" : "coin";
        _costLabel.Set(shopData);
    }

    /// <summary>
    /// NGUI sends OnClick to the clicked object.
    /// </summary>
    public void OnClick()
    {
        ShopManager.TryPurchase(_bItem as ShopItem, OnPurchaseSucceed);
    }

    private void OnPurchaseSucceed()
    {
        MessageManager.CancelLastMessage();
    }
}
