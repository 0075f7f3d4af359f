/*
 * Fills a grid of consumable slots from the manager's list, reusing existing slots and adding new
 * ones as needed. It toggles the unlimited-map markers and raises the panel when a game starts.
 * Start asks the manager to broadcast the list, because the subscription is made in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIConsumables : UIGroupedBaseSlots {
	[SerializeField] GameObject _unlimitedGO;
	[SerializeField] GameObject _unlimitedRimGO;

	/// <summary>
	/// Becomes true the first time the panel is shown and never goes back to false, even after a
	/// hide.
	/// </summary>
	bool _isShownAndInitialized;

	void Awake() {
		ConsumableManager.consumablesUpdatedEvent += Init;
		ConsumableManager.uiToggledEvent += Toggle;
		GameManager.gameStartedEvent += this.SetPanelInGamePosition;
	}

	void Start() {
		ConsumableManager.FireConsumsablesUpdatedEvent();
	}

	void OnDestroy() {
		ConsumableManager.consumablesUpdatedEvent -= Init;
		ConsumableManager.uiToggledEvent -= Toggle;
		GameManager.gameStartedEvent -= this.SetPanelInGamePosition;
	}

	protected override void Toggle(bool doShow) {
		base.Toggle(doShow);

		if (doShow) {
			ConsumableManager.FireConsumsablesUpdatedEvent();
		}

		_isShownAndInitialized |= doShow;
	}

	/// <summary>
	/// Null items are skipped without using a slot. Slots are filled in order and any left past the
	/// last item are hidden. The rim and reposition are applied only when resetView is true, but
	/// the unlimited marker is always updated.
	/// </summary>
	protected override void Init(List<BaseItem> items, bool resetView = true) {
		_unlimitedGO.SetActive(ConsumableManager.isUnlimitedConsumableMap);

		int count = items.Count;
		int index = 0;
		for (int i = 0; i < count; i++) {
			var item = items[i];
			if (item == null) {
				continue;
			}
			
			UIBaseSlot slot = null;

			if (index < _itemSlots.Count) {
				slot = _itemSlots[index];
			} else {
				slot = this.GenerateNewSlot();
			}
			index++;

			if (slot == null) {
				continue;
			}

			var consumableItem = (ConsumableItem)item;
			slot.name = consumableItem.consumableData.name;
			slot.InitSlot(item);
			slot.Toggle(true);
		}

		for (int i = index; i < _itemSlots.Count; i++) {
			_itemSlots[i].Toggle(false);
		}

		if (!resetView) {
			return;
		}
		this.Reposition();
		ToggleUnlimitedRim(ConsumableManager.isUnlimitedConsumableMap);
	}

	/// <summary>
	/// Slides the panel to local y 20 over 0.25 seconds, only if it has been shown at least once.
	/// </summary>
	void SetPanelInGamePosition() {
		if (_isShownAndInitialized) {
			LeanTween.moveLocalY(_panelGO, 20.0f, 0.25f);
		}
	}

	private void ToggleUnlimitedRim(bool doShow = true) {
		_unlimitedRimGO.SetActive(doShow);
	}

	private UIBaseSlot GenerateNewSlot() {
		var itemSlotGO =  NGUITools.AddChild(_grid.gameObject, _slotPrefab);
		var slot = itemSlotGO.GetComponent<UIBaseSlot>();
		if (slot != null) {
			_itemSlots.Add(slot);
		}
		return slot;
	}
}
