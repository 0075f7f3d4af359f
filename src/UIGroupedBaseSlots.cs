using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen listing items: one slot per item, made from the slot prefab under the grid.
/// </summary>
public class UIGroupedBaseSlots : UIScrollSlots
{
    protected List<UIBaseSlot> _itemSlots = new List<UIBaseSlot>();

    protected virtual void Init(List<BaseItem> items)
    {
        Init(items, true);
    }

    /// <summary>
    /// Existing slots are reused by index, new ones made when the list outgrows them, and slots
    /// past the end of the list removed.
    /// </summary>
    protected virtual void Init(List<BaseItem> items, bool resetView = true)
    {
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            UIBaseSlot slot = null;
            if (i < _itemSlots.Count)
            {
                slot = _itemSlots[i];
            }
            else
            {
                GameObject go = NGUITools.AddChild(_grid.gameObject, _slotPrefab);
                slot = go.GetComponent<UIBaseSlot>();
                if (null == slot)
                {
                    Destroy(go);
                    continue;
                }
                _itemSlots.Add(slot);
            }

            slot.name = string.Format("Item{0}", i.ToString("D2"));
            slot.InitSlot(items[i]);
            slot.Toggle(true);
        }

        for (int i = _itemSlots.Count - 1; i >= count; i--)
        {
            DestroySlotObject(_itemSlots[i]);
            _itemSlots.RemoveAt(i);
        }

        if (resetView)
        {
            Reposition();
        }
    }

    protected void Reposition()
    {
        RepositionGrid();
        ResetScrollViewPosition();
    }

    protected virtual void RepositionGrid()
    {
        ResetPosition(false);
    }

    protected virtual void ResetScrollViewPosition()
    {
        ResetScrollView();
    }

    protected void DestroySlots()
    {
        foreach (UIBaseSlot slot in _itemSlots)
        {
            DestroySlotObject(slot);
        }
        _itemSlots.Clear();
    }
}
