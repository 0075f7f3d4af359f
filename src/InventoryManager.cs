/*
 * Keeps the owned and equipped consumables and gadgets in static collections and raises UI events.
 * EquipItem toggles gadgets on and off. Re-selecting an equipped gadget empties its slot, while a
 * new gadget is appended until the list holds the maximum. After that, a new gadget fills the
 * first empty slot or replaces the oldest equipped gadget. Each gadget change writes the equipped
 * gadget ids to PlayerPrefs. Lookups by type name return owned items or check their amounts.
 */
using System;
using System.Collections.Generic;
using CalriRio;
using UnityEngine.Events;

public static class InventoryManager
{
    private const string GS_GADGETS = "ownedGadgetsDict";

    private const string PREF_EQUIPPED_GADGETS = "EquippedGadgets";

    private static List<ConsumableItem> _equippedConsumableList = new List<ConsumableItem>();

    private static List<GadgetItem> _equippedGadgetList = new List<GadgetItem>();

    private static Dictionary<ConsumableType, ConsumableItem> _ownedConsumableDict = new Dictionary<ConsumableType, ConsumableItem>();

    private static Dictionary<GadgetType, GadgetItem> _ownedGadgetDict = new Dictionary<GadgetType, GadgetItem>();

    public static event UnityAction<bool> equipSlotsToggleEvent;

    public static event UnityAction<BaseItem> itemUsageEvent;

    public static event UnityAction<List<BaseItem>> gadgetEquipInitEvent;

    /// <summary>
    /// Gadgets in the order they were equipped, oldest at index 0. The replace branch of EquipItem
    /// uses it to choose which gadget to swap out.
    /// </summary>
    static List<BaseItem> _equippedGadgetOrderedList = new List<BaseItem>();

    public static void EquipItem(BaseItem item)
    {
        if (null == item)
        {
            return;
        }

        if (item is GadgetItem)
        {
            GadgetItem gi = (GadgetItem) item;

            // Unequipping sets the slot to null instead of removing it, so the other gadgets keep
            // their slot positions and the list length does not change.
            if (null != gi && _equippedGadgetList.Contains(gi))
            { // remove
                if (_equippedGadgetOrderedList.Contains(item))
                {
                    _equippedGadgetOrderedList.Remove(item);
                }
                
                _equippedGadgetList[_equippedGadgetList.IndexOf(gi)] = null;
            }
            else if (_equippedGadgetList.Count < Constants.MAX_EQUIPPED_GADGETS)
            { // add
                if (null != gi && !_equippedGadgetOrderedList.Contains(gi))
                {
                    _equippedGadgetOrderedList.Add(gi);
                }

                _equippedGadgetList.Add(gi);
            }
            else if (null != gi)
            { // replace 
                int emptyIdx = -1;

                // find the empty item in the _equippedGadgetList
                for (int i = 0; i < _equippedGadgetList.Count; i++)
                {
                    if (null == _equippedGadgetList[i])
                    {
                        emptyIdx = i;
                        break;
                    }
                }

                if (emptyIdx >= 0)
                { // get a empty slot
                    if (!_equippedGadgetOrderedList.Contains(gi))
                    {
                        _equippedGadgetOrderedList.Add(gi);
                    }

                    _equippedGadgetList[emptyIdx] = gi;
                }
                else
                { // replace 
                    // The oldest gadget's slot is reused and the new gadget becomes the newest.
                    // For example, with a limit of 3, A, B and C are equipped; equipping D puts D
                    // in A's slot and the order becomes B, C, D.
                    GadgetItem replacedGadget = (GadgetItem) _equippedGadgetOrderedList[0];
                    _equippedGadgetList[_equippedGadgetList.IndexOf(replacedGadget)] = gi;
                    _equippedGadgetOrderedList.Remove(replacedGadget);
                    _equippedGadgetOrderedList.Add(gi);
                }
            }

            WriteEquippedGadgets();
        }
    }

    /// <summary>
    /// Matches by consumable or gadget type rather than by instance, so any item of an equipped
    /// type counts as equipped.
    /// </summary>
    public static bool IsItemEquipped(BaseItem bItem)
    {
        if (bItem is ConsumableItem)
        {
            ConsumableItem ci = (ConsumableItem) bItem;

            if (ci != null)
            {
                foreach (ConsumableItem ec in _equippedConsumableList)
                {
                    if (ec != null && ci.consumableData.consumableType == ec.consumableData.consumableType)
                    {
                        return true;
                    }
                }
            }
        }
        else if (bItem is GadgetItem)
        {
            GadgetItem gi = (GadgetItem) bItem;

            if (gi != null)
            {
                foreach (GadgetItem eg in _equippedGadgetList)
                {
                    if (eg != null && gi.gadgetData.type == eg.gadgetData.type)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null when the name is not a defined enum member, when the item type is not handled,
    /// or when no item of that type is owned.
    /// </summary>
    public static BaseItem GetOwnedItem(ItemType itemType, string typeString)
    {
        switch (itemType)
        {
            case ItemType.Consumable:
                if (EnumUtils.IsDefined<ConsumableType>(typeString))
                {
                    ConsumableType cType = EnumUtils.Parse<ConsumableType>(typeString);

                    if (_ownedConsumableDict.ContainsKey(cType))
                    {
                        return _ownedConsumableDict[cType];
                    }
                }

                break;
            case ItemType.Gadget:
                if (EnumUtils.IsDefined<GadgetType>(typeString))
                {
                    GadgetType gType = EnumUtils.Parse<GadgetType>(typeString);

                    if (_ownedGadgetDict.ContainsKey(gType))
                    {
                        return _ownedGadgetDict[gType];
                    }
                }

                break;
        }

        return null;
    }

    /// <summary>
    /// Saves owned gadgets as a map from the integer gadget type to the amount owned.
    /// </summary>
    private static void WriteGadgets()
    {
        Dictionary<int, int> gadgetDictionary = new Dictionary<int, int>();

        foreach (GadgetItem gItem in _ownedGadgetDict.Values)
        {
            gadgetDictionary.Add((int) gItem.gadgetData.type, gItem.amount);
        }

        GameSaveManager.SetIntDictionary(GS_GADGETS, gadgetDictionary);
    }

    /// <summary>
    /// Null slots are skipped, so the saved array keeps only the order of the gadgets, not their
    /// slot positions. It stores gadgetData.id, not the gadget type.
    /// </summary>
    private static void WriteEquippedGadgets()
    {
        List<int> equippedGadgetIDs = new List<int>();

        foreach (GadgetItem eg in _equippedGadgetList)
        {
            if (null == eg)
            {
                continue;
            }

            equippedGadgetIDs.Add(eg.gadgetData.id);
        }

        PlayerPrefsX.SetIntArray(PREF_EQUIPPED_GADGETS, equippedGadgetIDs.ToArray());
    }

    public static bool IsItemInInventory(ItemType itemType, string strType)
    {
        switch (itemType)
        {
            case ItemType.Consumable:
                // Enum.Parse ignores case here but throws for a name that is not defined, unlike
                // the IsDefined check in GetOwnedItem.
                ConsumableType cType = (ConsumableType) Enum.Parse(typeof (ConsumableType), strType, true);

                if (_ownedConsumableDict.ContainsKey(cType))
                {
                    return _ownedConsumableDict[cType].amount > 0;
                }

                break;
            case ItemType.Gadget:
                GadgetType gType = (GadgetType) Enum.Parse(typeof (GadgetType), strType, true);

                if (_ownedGadgetDict.ContainsKey(gType))
                {
                    return _ownedGadgetDict[gType].amount > 0;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Counts distinct owned gadget types, not the total amount.
    /// </summary>
    public static int GetOwnedGadgetCount()
    {
        return _ownedGadgetDict.Values.Count;
    }

    public static void ToggleEquipSlot(bool show = true)
    {
        if (equipSlotsToggleEvent != null)
        {
            equipSlotsToggleEvent(show);
        }
    }

    public static void UseItemBroadCast(BaseItem item)
    {
        if (itemUsageEvent != null)
        {
            itemUsageEvent(item);
        }
    }
}
