/*
 * Shows an item's icon in an in-game slot by looking up its shop entry with the consumable or
 * gadget type name. SetIcon prefers an atlas sprite and falls back to a UITexture on the same
 * object; both get width 57 for gadgets and 90 otherwise.
 */
using UnityEngine;

using CalriRio;

public class UIInGameGadgetSlot : UIBaseSlot
{
    [SerializeField] UISprite _iconSprite = null;
    UITexture _iconTexture;

    public override void InitSlot(BaseItem item)
    {
        base.InitSlot(item);

        // When the base leaves no item, the icon object is hidden and no lookup runs.
        if (_bItem == null)
        {
            _iconSprite.gameObject.SetActive(false);
            return;
        }

        ShopData shopData = null;
        if (_bItem is ConsumableItem)
        {
            ConsumableItem cItem = (ConsumableItem)_bItem;
            // The enum name is the lookup key; with no match shopData stays null and the icon is
            // left as it was.
            shopData = ShopDatabase.GetDataByRewardString(cItem.consumableData.consumableType.ToString());
        }
        else if (_bItem is GadgetItem)
        {
            GadgetItem gItem = (GadgetItem)_bItem;
            shopData = ShopDatabase.GetDataByRewardString(gItem.gadgetData.type.ToString());
        }


        if (shopData != null)
        {
            SetIcon(shopData);
        }
    }
    
    void SetIcon(ShopData shopData)
    {
        if (_iconSprite == null) return;

        // The texture is fetched once from the sprite's object and cached.
        if (_iconTexture == null)
            _iconTexture = _iconSprite.GetComponent<UITexture>();

        if (shopData == null)
        {
            _iconTexture.enabled = false;
            _iconSprite.enabled = false;
            return;
        }

        _iconSprite.gameObject.SetActive(true);

        if (!string.IsNullOrEmpty(shopData.iconName))
        {
            // A name missing from the atlas falls back to the shop texture; with neither, both
            // components keep their previous state.
            if(_iconSprite.atlas.GetSprite(shopData.iconName) != null)
            {
                _iconTexture.enabled = false;
                _iconSprite.enabled = true;
                _iconSprite.spriteName = shopData.iconName;
                _iconSprite.width = _bItem is GadgetItem ? 57 : 90;
            }
            else if(shopData.iconTexture != null)
            {
                _iconTexture.enabled = true;
                _iconSprite.enabled = false;
                _iconTexture.mainTexture = shopData.iconTexture;
                _iconTexture.width = _bItem is GadgetItem ? 57 : 90;
            }
        }
    }
}
