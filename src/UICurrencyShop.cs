/*
 * Shows the currency shop as a stretchable list of item slots. The list is filled when the shop
 * manager raises its initialized event, and it opens or closes on the manager's currency-shop
 * toggle event. Init builds the slots and remembers where the first Gem item sits. When the shop
 * opens, Toggle starts a coroutine that waits a frame and then scrolls to that gem position if
 * gems were asked for. While the list is being dragged, orbit-camera rotation is turned off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Special InventoryManager that handles items with no inventory
/// </summary>
public class UICurrencyShop : UIStretchableGroupItemSlot {
	/// <summary>
	/// Height of one slot in scroll units. It turns a slot index into a scroll distance.
	/// </summary>
	const int SLOT_HEIGHT = 78;

	#region fields
	/// <summary>
	/// Index in the item list of the first Gem item. -1 means no gem has been found yet.
	/// </summary>
	int _firstGemSlotIndex = -1;
	#endregion

	#region Unity
	void Awake() {
		CalriRio.ShopManager.shopInitializedEvent += Init;
		CalriRio.ShopManager.currencyShopUIToggledEvent += Toggle;

		// Dragging the list would otherwise also be read as camera input. Rotation is turned off
		// for the length of each drag and turned back on when it ends.
		_scrollView.onDragStarted += DisableCameraRotation;
		_scrollView.onDragFinished += EnableCameraRotation;
    }

	void OnDestroy() {
		CalriRio.ShopManager.shopInitializedEvent -= Init;
		CalriRio.ShopManager.currencyShopUIToggledEvent -= Toggle;

		_scrollView.onDragStarted -= DisableCameraRotation;
		_scrollView.onDragFinished -= EnableCameraRotation;
    }
	#endregion

	#region UIStretchableGroupItemSlot
	/// <summary>
	/// The base class builds the slots. The gem index is searched for only while it is still -1, so
	/// later calls keep the index found by the first successful search.
	/// </summary>
	protected override void Init(List<BaseItem> items) {
		base.Init(items, true);

		if(_firstGemSlotIndex == -1) {
			for(int i = 0, count = items.Count; i < count; i++) {
				if(items[i].itemType == ItemType.Gem) {
					_firstGemSlotIndex = i;
					break;
				}
			}
		}
	}
	#endregion

	#region main
	/// <summary>
	/// The two-argument toggle comes from the shop manager's event. The second flag chooses whether
	/// to scroll to the gem section.
	/// </summary>
	void Toggle(bool doShow, bool isGem) {
		base.Toggle(doShow);

		if(doShow) {
			StartCoroutine(MoveScrollViewCoroutine(isGem));

			// If the shop opens while the card machine is active, the card shop UI is hidden.
			if(StateManager.Get() == State.CardMachine) {
				CalriRio.CardShopManager.ToggleUI(false);
			}
		}
	}

	//Update of ProceduralAnimation detects mouse drag and input
	//Need to disable it
	void DisableCameraRotation() {
		GE_OrbitCamera.SetEnabled(false);
	}

	void EnableCameraRotation() {
		GE_OrbitCamera.SetEnabled(true);
	}

	/// <summary>
	/// The slots are built by Init, so the scroll is applied one frame later, after they exist.
	/// </summary>
	IEnumerator MoveScrollViewCoroutine(bool isGem) {
		//Wait for the items to be init
		yield return null;

    	// Every opening starts from the top of the list. Because of this, a coin request never
    	// keeps an earlier gem offset.
    	_scrollView.ResetPosition();

    	// Example: if the first gem is at index 3, the list moves up 3 * 78 = 234 units. If no gem
    	// was found, the list stays at the top.
    	if(isGem && _firstGemSlotIndex != -1) {
    		//Panel is in left pivot
        	_scrollView.MoveRelative(Vector3.up * _firstGemSlotIndex * SLOT_HEIGHT);
    	}
	}
	#endregion

	#region UI overrides
	public override void OnBackClick() {
		CalriRio.ShopManager.ToggleCurrencyShop(false, false);
    }
	#endregion
}
