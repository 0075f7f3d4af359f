using UnityEngine;

/// <summary>
/// Base of every list item: keeps the item it shows, and shows or hides its own object.
/// </summary>
public class UIBaseSlot : MonoBehaviour, ISlottable
{
    protected BaseItem _bItem;

    public virtual void InitSlot(BaseItem item)
    {
        _bItem = item;
    }

    public virtual void Toggle(bool doShow = true)
    {
        gameObject.SetActive(doShow);
    }
}
