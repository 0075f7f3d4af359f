/*
 * Shows the equipped gadgets and consumables as a reusable list of slots. It refreshes whenever
 * the inventory manager or the consumable manager sends a new item list. Slots are kept between
 * refreshes: each refresh reuses them by index, creates more when needed, and hides any left over.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages gadget equipping slots
/// These slots are different from Inventory's because these slots don't have consumable stats
/// and are does not sell-able
/// </summary>
public class UIEquipment : UIGroupedBaseSlots {
	#region Unity
	void Awake() {
		InventoryManager.equipSlotsToggleEvent += Toggle;
		// Both the gadget-equip event and the consumable-update event rebuild the same list.
		InventoryManager.gadgetEquipInitEvent += Init;
		ConsumableManager.consumablesUpdatedEvent += Init;
    }

	void OnDestroy() {
		InventoryManager.equipSlotsToggleEvent -= Toggle;
		InventoryManager.gadgetEquipInitEvent -= Init;
		ConsumableManager.consumablesUpdatedEvent -= Init;
	}
	#endregion

	#region main
    /// <summary>
    /// Each call also opens the panel. Example: with 5 existing slots and 3 items, slots 0 to 2 get
    /// the items and slots 3 and 4 are hidden. With 7 items, 2 new slots are created.
    /// </summary>
    protected override void Init(List<BaseItem> items, bool resetView = true) {
    	Toggle(true);

    	int itemsCount = items.Count;
    	for(int i = 0; i < itemsCount; i++) {
    		UIBaseSlot slot = null;

    		// Slots are matched to items by position, so slot i always shows item i.
    		if(i < _itemSlots.Count) {
    			slot = _itemSlots[i];
    		}
    		else {
    			slot = GenerateNewSlot();
    		}

    		// A new slot is null when the prefab has no UIBaseSlot. That item is then skipped.
    		if(slot == null)
    			continue;

    		slot.Toggle(true);
    		slot.InitSlot(items[i]);
    	}

    	//Hide exceeding slots
    	for(int i = itemsCount; i < _itemSlots.Count; i++) {
    		_itemSlots[i].Toggle(false);
    	}

		if(!resetView)
			return;

		RepositionGrid();
		ResetScrollViewPosition();
	}

	/// <summary>
	/// The new slot is added to _itemSlots, so later refreshes reuse it.
	/// </summary>
	UIBaseSlot GenerateNewSlot() {
		GameObject slotGO = NGUITools.AddChild(_grid.gameObject, _slotPrefab);
    	UIBaseSlot slot = slotGO.GetComponent<UIBaseSlot>();

    	if(slot != null) {
    		_itemSlots.Add(slot);
    	}

    	return slot;
	}
	#endregion
}
