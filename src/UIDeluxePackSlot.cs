/*
 * Lays out the contents of a deluxe pack across two grids. The first few cards are shown full size
 * in the main grid. The remaining cards are grouped by rank into smaller slots in an extra grid,
 * each with a running count. Non-card items each get their own small slot in the extra grid.
 * Reposition and DestroySlots extend the base versions so the extra grid and the rank lookup stay
 * in step with the main one.
 */
using UnityEngine;
using System.Collections.Generic;

using CalriRio;

public class UIDeluxePackSlot : UIPackSlot {
	[SerializeField]
	GameObject _extraCardPrefabGO;

	[SerializeField]
	UIGrid _extraGrid;

	/// <summary>
	/// Number of cards, counted in list order, that get their own full-size slot before grouping
	/// starts.
	/// </summary>
	[SerializeField]
	int _numCardsToReveal = 1;

	/// <summary>
	/// Maps a card rank to its grouped slot in the extra grid, so later cards of the same rank add
	/// to that slot's count.
	/// </summary>
	protected Dictionary<int, UIBaseSlot> _extraCardDict = new Dictionary<int, UIBaseSlot>();
	/// <summary>
	/// Counts every card handled so far, whether it was revealed or grouped, not only the revealed
	/// ones.
	/// </summary>
	int _numCardsRevealed;
	GameObject _extraGridGO;

	/// <summary>
	/// Old slots are destroyed first and the reveal count is reset, so calling this again rebuilds
	/// the layout from scratch. Example with one card to reveal and card ranks 3, 2, 2, 3: the
	/// first rank 3 gets a full slot. Rank 2 gets a new extra slot, and the second rank 2 adds 1 to
	/// it. The last rank 3 gets its own extra slot, because revealed cards are never put in the
	/// lookup.
	/// </summary>
	protected override void Init(List<BaseItem> bItems, bool doReposition = true) {
		//Reset reveal count
		_numCardsRevealed = 0;

		//Destroy previous slots
		DestroySlots();

		//Cache the extra grid's GameObject
		if(_extraGridGO == null)
			_extraGridGO = _extraGrid.gameObject;

		//Use dictionary to combine identical costumes (trailings/bundles) reward
		Dictionary<int, float> framesDict = new Dictionary<int, float>();

		float extraValue = 0;
		int itemIndex = 0;
		foreach(BaseItem item in bItems) {
			GameObject slotGO = null;

			// Only cards are grouped by rank. Every other item type goes through the else branch
			// below.
			if(item is CardItem) {
				CardItem cardItem = (CardItem)item;
				int id = cardItem.rank;

				//Add to coin value
				if(!framesDict.ContainsKey(id))
					framesDict.Add(id, 0);

		    	framesDict[id] += ShopManager.GetRealMoneyValue(cardItem);

		    	//Show top cards
		    	//Merge the rest cards that have same frame into one slot
				if(_numCardsRevealed < _numCardsToReveal) {
		    		// Revealed cards use the card prefab at _cardScale in the main grid.
		    		slotGO = NGUITools.AddChild(_grid.gameObject, _cardSlotPrefab);
		    		UIBaseSlot itemSlot = slotGO.GetComponent<UIBaseSlot>();
		    		_itemSlots.Add(itemSlot);
		    		itemSlot.InitSlot(item);

		    		itemSlot.name = "PackSlot" + itemIndex;
		    		slotGO.transform.localScale = Vector3.one * _cardScale;
				}
				else if(_extraCardDict.ContainsKey(id)) {
					//Add to slot
		    		UIPackItemSlot packItemSlot = (UIPackItemSlot)_extraCardDict[id];

		    		// The grouped slot was created for an earlier card of this rank, so only its
		    		// count goes up.
		    		packItemSlot.AddAmount(1);
				}
				else {
					//Add new slot
		    		slotGO = NGUITools.AddChild(_extraGridGO, _extraCardPrefabGO);
		    		// The first card of this rank past the reveal limit. Its slot is shown at 0.8
		    		// scale and stored for later cards of the same rank.
		    		UIPackItemSlot packItemSlot = slotGO.GetComponent<UIPackItemSlot>();

		    		slotGO.transform.localScale = Vector3.one * 0.8f;

		    		if(packItemSlot != null)
		    			_extraCardDict.Add(id, packItemSlot);

		    		_itemSlots.Add(packItemSlot);
		    		packItemSlot.InitSlot(item);		    		
		    		packItemSlot.name = "PackSlot" + itemIndex;
				}

				// The count goes up for grouped cards too, so once the limit is reached every
				// later card goes to the extra grid.
				_numCardsRevealed++;
			}
			else {
				// Each non-card item gets its own extra-grid slot with no grouping, and its
				// real-money value is added to the running total.
				slotGO = NGUITools.AddChild(_extraGridGO, _extraCardPrefabGO);
				UIPackItemSlot itemSlot = slotGO.GetComponent<UIPackItemSlot>();
				_itemSlots.Add(itemSlot);

				slotGO.transform.localScale = Vector3.one * 0.8f;

				itemSlot.InitSlot(item);

				itemSlot.name = "PackSlot" + itemIndex;

				extraValue += ShopManager.GetRealMoneyValue(item);
			}

			itemIndex++;
		}

		if(doReposition) {
			Reposition();
		}
	}

	/// <summary>
	/// Both grids need repositioning because Init fills both.
	/// </summary>
	protected override void Reposition() {
		base.Reposition();

		_extraGrid.repositionNow = true;
	}

	/// <summary>
	/// Clearing the lookup together with the slots means a rebuild can't add counts to slots that
	/// have been destroyed.
	/// </summary>
	protected override void DestroySlots() {
		base.DestroySlots();

		_extraCardDict.Clear();
	}
}
