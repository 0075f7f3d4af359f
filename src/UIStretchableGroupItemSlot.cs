/*
 * Fills a table of item slots from a list of items, reusing slots it already holds and creating
 * new ones from the prefab when the list is longer. Slots past the end of the list are hidden, not
 * destroyed, so they can be reused later. Unless repositioning is turned off, the table is laid
 * out again and the scroll view is reset one frame later.
 */
using CalriRio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIStretchableGroupItemSlot : UIGroupedBaseSlots
{
	[SerializeField]
	protected UITableCustom _table;

	protected override void Init(List<BaseItem> items, bool doReposition = true)
	{
		int count = items.Count;

		for (int i = 0; i < count; i ++)
		{
			UIBaseSlot itemSlot = null;

			if (i < _itemSlots.Count)
			{
				itemSlot = _itemSlots[i];
			}
			else
			{
				itemSlot = GenerateNewSlot();
			}

			// A null slot, which happens when the prefab has no UIBaseSlot, is skipped, and that
			// item gets no slot.
			if (itemSlot == null)
			{
				continue;
			}
			
			// Names use two digits, so item 7 becomes "Item07".
			itemSlot.name = string.Format("Item{0}", i.ToString("D2"));

			itemSlot.InitSlot(items[i]);
			itemSlot.Toggle(true);
		}

		// Surplus slots are only hidden, so _itemSlots.Count never shrinks.
		for (int i = count; i < _itemSlots.Count; i ++)
		{
			_itemSlots[i].Toggle(false);
		}

		if (!doReposition)
		{
			return;
		}

		RepositionGrid();
		ResetScrollViewPosition();
	}


    // for drag scroll view
    protected override void ResetScrollViewPosition()
    {
        if(_scrollView == null)
        {
            return;
        }
        StartCoroutine(ResetScrollViewCoroutine());
    }

    /// <summary>
    /// Waits one frame before resetting the scroll view position.
    /// </summary>
    IEnumerator ResetScrollViewCoroutine()
    {
        yield return null;
        _scrollView.ResetPosition();
    }

    protected virtual UIBaseSlot GenerateNewSlot()
	{
		GameObject itemSlotGO = NGUITools.AddChild(_table.gameObject, _slotPrefab);
		UIBaseSlot itemSlot = itemSlotGO.GetComponent<UIBaseSlot>();
		if (itemSlot != null)
		{
			// Only slots that carry a UIBaseSlot are kept, so the list never holds null entries.
			_itemSlots.Add(itemSlot);
		}

		return itemSlot;
	}

	protected override void RepositionGrid()
	{
		// The _grid null check gates the layout, but it is _table that is repositioned.
		if (_grid == null)
		{
			return;
		}

		_table.Reposition();
	}
}
