/*
 * Fills a grid of slots with the equipped items whenever the inventory raises its gadget-equip
 * init event. Init reuses existing slots in order, creates new ones from the prefab when needed
 * and hides leftovers. It then repositions the grid and scroll view unless resetView is false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIInGameGadgets : UIGroupedBaseSlots
{

    void Awake()
    {
        InventoryManager.gadgetEquipInitEvent += Init;
    }

    void OnDestroy()
    {
        InventoryManager.gadgetEquipInitEvent -= Init;
    }

    protected override void Init(List<BaseItem> items, bool resetView = true)
    {
        Toggle(true);

        int itemCount = items.Count;
        int showedSlots = 0;
        for (int i = 0; i < itemCount; i++)
        {
            BaseItem item = items[i];
            // Null entries are skipped. Existing slots are reused in order of shown items, and extra ones
            // are created when the list runs out.
            if(item == null)
                continue;
            
            UIBaseSlot slot = null;
            if(showedSlots < _itemSlots.Count)
            {
                slot = _itemSlots[showedSlots];
            }
            else
            {
                slot = GenerateNewSlot();
            }

            showedSlots++;

            // showedSlots is counted before this check, so a slot that failed to generate still
            // takes a position, and the next item tries to generate again.
            if(slot == null) continue;
            // Names use the list index, not the slot position, so items [A, null, B] give slots
            // Item0 and Item2.
            slot.name = string.Format("Item{0}", i);
            slot.InitSlot(item);
            slot.Toggle(true);
        }

        // Extra slots are hidden, not destroyed, so a later Init can reuse them.
        for(int i = showedSlots; i < _itemSlots.Count; i++)
        {
            _itemSlots[i].Toggle(false);
        }

        if(!resetView) return;

        RepositionGrid();
        ResetScrollViewPosition();
    }



    UIBaseSlot GenerateNewSlot()
    {
        GameObject go = NGUITools.AddChild(_grid.gameObject, _slotPrefab);
        UIBaseSlot comp = go.GetComponent<UIBaseSlot>();

        // A clone without a UIBaseSlot is not tracked, and null is returned.
        if (comp != null)
            _itemSlots.Add(comp);

        return comp;
    }
}
