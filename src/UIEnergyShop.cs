using System.Collections.Generic;
using CalriRio;

/// <summary>
/// The energy shop: shown when a game start finds no energy (EnergyManager.ToggleShopUI), it lists
/// the Energy offers of the shop data. Back, or closing a purchase's reward message, hides it.
/// </summary>
public class UIEnergyShop : UIGroupedBaseSlots
{
    private void Awake()
    {
        EnergyManager.shopUIToggledEvent += Toggle;
    }

    private void OnDestroy()
    {
        EnergyManager.shopUIToggledEvent -= Toggle;
    }

    protected override void Toggle(bool doShow = true)
    {
        base.Toggle(doShow);

        if (doShow)
        {
            Init(ShopDatabase.GetDatasByItemType(ItemType.Energy).ConvertAll<BaseItem>(data => new ShopItem(data)));
        }
    }

    public override void OnBackClick()
    {
        EnergyManager.HideShopUI();
    }
}
