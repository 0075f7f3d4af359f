/*
 * Shows one gadget or consumable in the equip panel. It looks up the item's icon through the shop
 * database using the item type's name, and shows a count for consumables. A click asks the
 * inventory manager to equip the item, except during gameplay.
 */
using UnityEngine;

/// <summary>
/// Equip slot that is used in InventoryManager for equipping Gadgets
/// </summary>
public class UIEquipSlot : UIBaseSlot {
	[SerializeField]
	UITexture _iconTexture;

	[SerializeField]
	UILabel _amountLabel;

	#region UIBaseSlot
	public override void InitSlot(BaseItem bItem) {
		base.InitSlot(bItem);

		// The count label is hidden by default and shown again only for consumables.
		_amountLabel.gameObject.SetActive(false);

		// An empty slot clears the icon and stops there.
		if(_bItem == null) {
			_iconTexture.mainTexture = null;
			return;
		}

		CalriRio.ShopData shopData = null;
		if(_bItem is ConsumableItem) {
			ConsumableItem consumableItem = (ConsumableItem)_bItem;
			if(consumableItem != null) {
				// The shop entry is found by the consumable type's enum name as a string.
				shopData = CalriRio.ShopDatabase.GetDataByRewardString(consumableItem.consumableData.consumableType.ToString());

				_amountLabel.gameObject.SetActive(true);
				// Negative amounts are shown as 0. For example, -2 shows "0".
				_amountLabel.text = string.Format("{0}", consumableItem.amount >= 0 ? consumableItem.amount : 0);
			}
		}
		else if(_bItem is GadgetItem) {
			GadgetItem gadgetItem = (GadgetItem)_bItem;
			if(gadgetItem != null) {
				// Gadgets are looked up the same way, by the name of their gadget type.
				shopData = CalriRio.ShopDatabase.GetDataByRewardString(gadgetItem.gadgetData.type.ToString());
			}
		}

		// If no shop entry is found, the icon is left as it was.
		if(shopData != null)
			SetIcon(shopData);
	}
	#endregion

	#region main
	void SetIcon(CalriRio.ShopData shopData) {
		if(_iconTexture == null)
			return;

		if(shopData == null) {
			_iconTexture.mainTexture = null;
			return;
		}

		//Show Icon if exists
		if(!string.IsNullOrEmpty(shopData.iconName) && shopData.iconTexture != null) {
			// The icon is shown only when the shop entry has both an icon name and a loaded
			// texture. Otherwise the icon object is hidden.
			_iconTexture.gameObject.SetActive(true);
			_iconTexture.mainTexture = shopData.iconTexture;
		}
		else {
			_iconTexture.gameObject.SetActive(false);
		}
	}

	public void OnClick() {
		// Equipping is blocked while the game state is Game.
		if(StateManager.Compare(State.Game))
			return;

		InventoryManager.EquipItem(_bItem);
	}
	#endregion
}
