/*
 * Callback an item calls on its parent when the item at a given index changes.
 */
using UnityEngine;

public interface IChanged
{
	void Changed(object index);
}
