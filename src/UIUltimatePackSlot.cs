/*
 * Lays out a pack's contents in two grids. The first _numCardsToReveal card items get full card
 * slots in the main grid. Later cards are grouped by rank, with one smaller slot per rank in the
 * extra grid. Every non-card item gets its own small slot there. _extraCardDict maps a rank to its
 * slot so that a repeated rank adds to that slot's amount, and it is cleared with the slots on
 * each rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIUltimatePackSlot : UIPackSlot {
	#region Fields
	[SerializeField]
	private GameObject _extraCardPrefabGO;
	[SerializeField]
	private UIGrid _extraGrid;
	[SerializeField]
	private int _numCardsToReveal = 1;
	private Dictionary<int, UIBaseSlot> _extraCardDict = new Dictionary<int, UIBaseSlot>();
	private int _numCardsRevealed;
	private GameObject _extraGridGO;
	#endregion
	#region My Methods
	protected override void Init(List<BaseItem> bItems, bool doReposition = true) {
		_numCardsRevealed = 0;
		DestroySlots();

		if (_extraGridGO == null) {
			_extraGridGO = _extraGrid.gameObject;
		}

		Dictionary<int, float> rankTotalValueDict = new Dictionary<int, float>();
		float extraAmount = 0;
		int count = 0;
		foreach (BaseItem item in bItems) {
			GameObject go = null;
			if (item is CardItem) {
				CardItem cardItem = (CardItem)item;
				int rank = cardItem.rank;

				if (!rankTotalValueDict.ContainsKey(rank)) {
					rankTotalValueDict.Add(rank, 0);
				}
				rankTotalValueDict[rank] += ShopManager.GetRealMoneyValue(cardItem);

				// Counts card items only. With _numCardsToReveal 1 and cards of rank 2, 3, 3: the
				// rank 2 card gets a full slot, the first rank 3 card creates an extra slot, and
				// the second calls AddAmount(1) on it.
				if (_numCardsRevealed < _numCardsToReveal) {
					go = NGUITools.AddChild(_grid.gameObject, _cardSlotPrefab);
					UIBaseSlot slot = go.GetComponent<UIBaseSlot>();
					_itemSlots.Add(slot);
					slot.InitSlot(item);
					go.transform.localScale = Vector3.one * _cardScale;
					slot.name = "PackSlot" + count;
				} else if (_extraCardDict.ContainsKey(rank)) {
					UIPackItemSlot extraItemSlot = (UIPackItemSlot)_extraCardDict[rank];
					extraItemSlot.AddAmount(1);
				} else {
					go = NGUITools.AddChild(_extraGridGO, _extraCardPrefabGO);
					UIPackItemSlot extraItemSlot = go.GetComponent<UIPackItemSlot>();
					if (extraItemSlot != null) {
						_extraCardDict.Add(rank, extraItemSlot);
					}
					// Extra slots are drawn at 0.8 scale, while revealed cards use _cardScale.
					go.transform.localScale = Vector3.one * 0.8f;
					_itemSlots.Add(extraItemSlot);
					extraItemSlot.InitSlot(item);
					extraItemSlot.name = "PackSlot" + count;
				}

				_numCardsRevealed++;
			} else {
				go = NGUITools.AddChild(_extraGridGO, _extraCardPrefabGO);
				UIPackItemSlot itemSlot = go.GetComponent<UIPackItemSlot>();
				_itemSlots.Add(itemSlot);
				itemSlot.InitSlot(item);
				itemSlot.name = "PackSlot" + count;
				go.transform.localScale = Vector3.one * 0.8f;

				extraAmount += ShopManager.GetRealMoneyValue(item);
			}
			count++;
		}

		if (doReposition) {
			Reposition();
		}
	}

	protected override void Reposition() {
		base.Reposition();

		// The extra grid is only flagged here, so NGUI lays it out on its next update.
		_extraGrid.repositionNow = true;
	}

	protected override void DestroySlots() {
		base.DestroySlots();

		// Clearing stops rank keys from the previous pack pointing at destroyed slots.
		_extraCardDict.Clear();
	}
	#endregion
}
