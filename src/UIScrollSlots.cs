using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen with a scrolling list of rows: GetSlot makes rows from the slot prefab under the
/// grid as they are asked for, RemoveUnusedSlots drops the rest.
/// </summary>
public class UIScrollSlots : UIBase
{
    [SerializeField]
    protected UIGrid _grid;
    [SerializeField]
    protected UIScrollView _scrollView;
    [SerializeField]
    protected GameObject _slotPrefab;
    [SerializeField]
    protected GameObject _refreshingGO;

    protected List<UISlot> _slots = new List<UISlot>();

    /// <summary>
    /// One row per item, extra rows removed, and the list moved back to its start.
    /// </summary>
    protected virtual void Set(List<Item> items)
    {
        for (int i = 0, count = items.Count; i < count; i++)
        {
            GetSlot(i).Set(items[i]);
        }
        RemoveUnusedSlots(items.Count);
        ResetPosition(true);
    }

    /// <summary>
    /// The row at index, made (with the rows before it) when missing.
    /// </summary>
    protected UISlot GetSlot(int index)
    {
        while (_slots.Count <= index)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, _slotPrefab);
            go.name = string.Format("Slot{0}", _slots.Count.ToString("D3"));
            _slots.Add(go.GetComponent<UISlot>());
        }
        return _slots[index];
    }

    protected void RemoveSlot(UISlot slot)
    {
        _slots.Remove(slot);
        DestroySlotObject(slot);
    }

    /// <summary>
    /// The slot leaves the grid at once, so a reposition in the same frame skips it.
    /// </summary>
    protected static void DestroySlotObject(Component slot)
    {
        if (null != slot)
        {
            slot.transform.parent = null;
            Destroy(slot.gameObject);
        }
    }

    /// <summary>
    /// Keeps the first count rows.
    /// </summary>
    protected void RemoveUnusedSlots(int count)
    {
        for (int i = _slots.Count - 1; i >= count; i--)
        {
            RemoveSlot(_slots[i]);
        }
    }

    protected void RemoveAllSlots()
    {
        RemoveUnusedSlots(0);
    }

    /// <summary>
    /// Lays the rows out again and, with resetScrollView, scrolls back to the start.
    /// </summary>
    protected void ResetPosition(bool resetScrollView)
    {
        if (null != _grid)
        {
            _grid.Reposition();
        }
        if (resetScrollView)
        {
            ResetScrollView();
        }
    }

    protected void ResetScrollView()
    {
        if (null != _scrollView)
        {
            _scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Centres the list on the slot one frame later, once the grid has been laid out.
    /// </summary>
    protected void WaitAndCenterSlot(UISlot slot)
    {
        if (null != slot && gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndCenterSlotCoroutine(slot));
        }
    }

    private IEnumerator WaitAndCenterSlotCoroutine(UISlot slot)
    {
        yield return null;

        if (null == slot || null == _scrollView)
        {
            yield break;
        }
        // From the start, the view moves opposite to the slot's place in it.
        Vector3 slotPosition = slot.transform.localPosition + _grid.transform.localPosition;
        _scrollView.ResetPosition();
        _scrollView.MoveRelative(new Vector3(-slotPosition.x, -slotPosition.y, 0f));
    }

    protected void ToggleRefreshing(bool doShow)
    {
        if (null != _refreshingGO)
        {
            _refreshingGO.SetActive(doShow);
        }
    }

    /// <summary>
    /// Asks for fresh rows; subclasses say where from.
    /// </summary>
    protected virtual void Refresh()
    {
    }
}
