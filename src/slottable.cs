/*
 * Slot views are filled from a BaseItem and can be toggled, while a child can be given a parent
 * that it notifies by index.
 */
using UnityEngine;

public interface ISlottable
{
	void InitSlot(BaseItem item);
    void Toggle(bool doShow = true);
}

public interface INeedParent
{
	void SetParent(IChanged parent, object index);
}
