using UnityEngine;

/// <summary>
/// One row of a scroll list (UIScrollSlots). Subclasses show what they are given.
/// </summary>
public class UISlot : MonoBehaviour
{
    public virtual void Set(Item item)
    {
    }
}
