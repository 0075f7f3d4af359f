/*
 * Shows this slot group first, then refills it from the item list whenever CardManager raises its
 * show-all-owned-cards event.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRushDeck : UIGroupedBaseSlots
{
	private void Awake()
	{
		CardManager.showAllOwnedCardsEvent += Init;
	}

	private void OnDestroy()
	{
		CardManager.showAllOwnedCardsEvent -= Init;
	}

	protected override void Init(List<BaseItem> items)
	{
		Toggle();
		Init(items, true);
	}
}
