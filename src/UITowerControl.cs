/*
 * Drives the in-game tray of card slots used to build towers, and a remove button shown when a
 * placed tower is selected. Card lists from CardManager rebuild the slots, from either the regular
 * deck or the gold-rush deck. InGameHelperManager appends extra slots, and click and tutorial
 * events filter which slots can build by placement type. The tray is shown or hidden by tweening
 * _panelGO between two heights and raising slotsToggledEvent. One instance is kept in a static
 * field for the static helpers. selectedTower holds the tower picked for removal between the
 * selection and the destroy click. The loops cast every tracked slot to UICardInGameSlot.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using CalriRio;

public class UITowerControl : UIGroupedBaseSlots {
	#region Fields
	/// <summary>
	/// Local Y targets of the panel tween when shown and when hidden.
	/// </summary>
	const float SHOW_HEIGHT = 90;
	const float HIDE_HEIGHT = -10;
	/// <summary>
	/// Set in Awake. DoHideBaseCards checks it for null, but DestroySlot requires it to be set.
	/// </summary>
	private static UITowerControl _instance;
	[SerializeField]
	private GameObject _goldrushSlotPrefab;
	[SerializeField]
	private GameObject _extraSlotPrefab;
	[SerializeField]
	private GameObject _removeButtonGO;
	#endregion
	#region Events
	/// <summary>
	/// Raised with the show flag every time the panel tweens.
	/// </summary>
	public static event UnityAction<bool> slotsToggledEvent;
	#endregion
	#region Properties
	/// <summary>
	/// Set by ShowConfirmRemoveTower and cleared by OnDestroyTowerClick after the despawn.
	/// </summary>
	public static Tower selectedTower {get; private set; }
	#endregion
	#region MonoBehaviors
	// Use this for initialization
	private void Awake () {
		_instance = this;
		// Camera orbiting is switched off while the scroll view is dragged and switched back on
		// when the drag ends.
		_scrollView.onDragStarted += DisableCameraRotation;
		_scrollView.onDragFinished += EnableCameraRotation;
		CardManager.deckInGameSetEvent += Init;
		CardManager.showAllOwnedCardsEvent += InitRushDeck;
		CardUIManager.inGameDeckHidEvent += HideAllSlots;
		UICardInGameSlot.confirmBuiltEvent += OnTowerBuilt;
		TutorialDeckSlotEnabler.cardSlotsToggleEvent += SetCanBuildCards;
		UIClickDetection.cardSlotsToggleEvent += SetCanBuildCards;
		UIClickDetection.towerSelectedEvent += ShowConfirmRemoveTower;
		InGameHelperManager.inGameExtraHelpeEvent += AddExtraItem;
	}

	private void OnDestroy() {
		_scrollView.onDragStarted -= DisableCameraRotation;
		_scrollView.onDragFinished -= EnableCameraRotation;
		CardManager.deckInGameSetEvent -= Init;
		CardManager.showAllOwnedCardsEvent -= InitRushDeck;
		CardUIManager.inGameDeckHidEvent -= HideAllSlots;
		UICardInGameSlot.confirmBuiltEvent -= OnTowerBuilt;
		TutorialDeckSlotEnabler.cardSlotsToggleEvent -= SetCanBuildCards;
		UIClickDetection.cardSlotsToggleEvent -= SetCanBuildCards;
		UIClickDetection.towerSelectedEvent -= ShowConfirmRemoveTower;
		InGameHelperManager.inGameExtraHelpeEvent -= AddExtraItem;
	}

	private void DisableCameraRotation() {
		GE_OrbitCamera.SetEnabled(false);
	}

	private void EnableCameraRotation() {
		GE_OrbitCamera.SetEnabled(true);
	}
	#endregion
	#region My Methods
	/// <summary>
	/// Rebuilds every slot from the list in order, named CardButtons0, CardButtons1 and so on. A
	/// created object without a UIBaseSlot stays in the grid but is not tracked. With resetView,
	/// ToggleBaseCards(false) ends with zero available slots, so the slots exist but the tray stays
	/// hidden until a build request.
	/// </summary>
	protected override void Init(List<BaseItem> items, bool resetView = true) {
		DestroySlots();

		for (int i = 0; i < items.Count; i++) {
			var item = items[i];
			GameObject go = AddSlot(_slotPrefab);
			go.name = "CardButtons" + i;
			var slot = go.GetComponent<UIBaseSlot>();
			if (slot == null) {
				continue;
			}
			slot.InitSlot(item);
			_itemSlots.Add(slot);
		}

		if (resetView) {
			RepositionGrid();
			ResetScrollViewPosition();
			ToggleBaseCards(false);
		}
	}

	/// <summary>
	/// Only cards whose owned amount exceeds their gold-rush usage get a slot. With amount 2 and
	/// usage 2 the card is skipped; with amount 3 and usage 2 it is shown. Names use the index in
	/// the full list, so they can skip numbers.
	/// </summary>
	private void InitRushDeck(List<BaseItem> items) {
		DestroySlots();

		for (int i = 0; i < items.Count; i++) {
			var item = items[i];
			CardItem card = (CardItem)item;
			if (card.amount <= GoldRushManager.GetTowerUsage(card.data.id)) {
				continue;
			}
			GameObject go = AddSlot(_goldrushSlotPrefab);
			go.name = "CardRushButtons" + i;
			var slot = go.GetComponent<UIBaseSlot>();
			if (slot == null) {
				continue;
			}
			slot.InitSlot(item);
			_itemSlots.Add(slot);
		}

		RepositionGrid();
		ResetScrollViewPosition();
		ToggleBaseCards(false);
	}

	/// <summary>
	/// Appends one slot without clearing the others, then lays out the grid and hides the tray like
	/// Init.
	/// </summary>
	private void AddExtraItem(BaseItem item) {
		GameObject go = AddSlot(_extraSlotPrefab);
		go.name = "ExtraCardButtons";
		var slot = go.GetComponent<UIBaseSlot>();
		slot.InitSlot(item);
		_itemSlots.Add(slot);
		RepositionGrid();
		ResetScrollViewPosition();
		ToggleBaseCards(false);
	}

	private GameObject AddSlot(GameObject prefabSlotGO) {
		return NGUITools.AddChild(_grid.gameObject, prefabSlotGO);
	}

	public static void DoHideBaseCards() {
		if (_instance != null) {
			_instance.ToggleBaseCards(false);
		}
	}

	/// <summary>
	/// Restores the card tray after remove mode. It does nothing during gold rush.
	/// </summary>
	private void ShowGameCards() {
		if (GoldRushManager.isOn) {
			return;
		}

		ToggleRemoveButton(false);
		Toggle(false);

		// The grid is inactive while slots are toggled and moved, and is reactivated before it is
		// laid out.
		_grid.gameObject.SetActive(false);
		for (int i = 0; i < _itemSlots.Count; i++) {
			var itemSlot = (UICardInGameSlot)_itemSlots[i];
			if (itemSlot.cardItem == null) {
				itemSlot.Toggle(false);
				continue;
			}

			bool hasTower = false;
			CardData data = itemSlot.cardItem.cardData;
			if (GoldRushManager.isOn) {
				hasTower = !data.allowedInGoldRush;
			}

			if (!hasTower) {
				Transform trans = itemSlot.transform;
				Vector3 position = trans.localPosition;
				position.y = -100;
				trans.localPosition = position;
				itemSlot.Toggle(true);
			} else {
				itemSlot.Toggle(false);
			}
		}
		_grid.gameObject.SetActive(true);
		StartCoroutine(ResetPositionCoroutine());
		Toggle();
		ToggleTweenPanel(true);
	}

	public void OnTowerBuilt(int cardId, int cardUsage) {
		SetCanBuildCards(false);
	}

	/// <summary>
	/// The placement rule: a Path request matches only Path cards. Any other request matches cards
	/// of the same type or AnyBlock cards, and an AnyBlock request matches every card. For example,
	/// a request for a non-Path type X lights X and AnyBlock cards and hides the rest. With
	/// canBuild false every slot is shown and lit but cannot build, except that gold rush simply
	/// hides the tray.
	/// </summary>
	private void SetCanBuildCards(bool canBuild = true, CardData.PlacementType placementType = CardData.PlacementType.AnyBlock) {
		if (GoldRushManager.isOn && !canBuild) {
			Toggle(false);
			return;
		}

		// If the remove button is open, it is closed and the cards are restored before filtering.
		if(_removeButtonGO.gameObject.activeSelf) {
			ToggleRemoveButton(false);
			ShowGameCards();
		}

		Toggle(false);
		_grid.gameObject.SetActive(false);

		for (int i = 0; i < _itemSlots.Count; i++) {
			var itemSlot = (UICardInGameSlot)_itemSlots[i];
			if (canBuild) {
				if (itemSlot.cardItem == null) {
					itemSlot.Toggle(false);
					continue;
				}
				CardData data = itemSlot.cardItem.cardData;
				CardData.PlacementType itemPlacementType = data.placement;

				bool success = false;
				if (placementType == CardData.PlacementType.Path && itemPlacementType == placementType) {
					success = true;
				} else if (placementType != CardData.PlacementType.Path) {
					success = itemPlacementType == placementType
						|| itemPlacementType == CardData.PlacementType.AnyBlock
						|| placementType == CardData.PlacementType.AnyBlock;
				}

				itemSlot.Toggle(success);
				itemSlot.SetCanBuild(success);
				itemSlot.ToggleLightUp(success);
			} else {
				itemSlot.Toggle(true);
				itemSlot.SetCanBuild(false);
				itemSlot.ToggleLightUp(true);
			}

			// SetAvailable runs for every slot in both branches, including hidden ones.
			itemSlot.SetAvailable();
		}
		_grid.gameObject.SetActive(true);
		StartCoroutine(ResetPositionCoroutine());
		Toggle();
		ToggleTweenPanel(true);
	}

	/// <summary>
	/// Uses the same placement rule, and during gold rush it also rules out cards not allowed in
	/// gold rush. Only matching slots with doShow true count as available. The grid is reactivated
	/// and the UI shown only when at least one is available; otherwise the panel tweens hidden.
	/// With doShow false the count is always zero, so callers use it to hide the tray.
	/// </summary>
	private void ToggleBaseCards(bool doShow = true, CardData.PlacementType placementType = CardData.PlacementType.AnyBlock) {
		if (doShow) {
			ToggleRemoveButton(false);
		}
		Toggle(false);
		_grid.gameObject.SetActive(false);

		int availableSlots = 0;
		for (int i = 0; i < _itemSlots.Count; i++) {
			var itemSlot = (UICardInGameSlot)_itemSlots[i];
			if (itemSlot.cardItem == null) {
				itemSlot.Toggle(false);
				continue;
			}

			bool success = false;
			bool hasTower = false;
			CardData data = itemSlot.cardItem.cardData;
			if (GoldRushManager.isOn) {
				hasTower = !data.allowedInGoldRush;
			}

			CardData.PlacementType itemPlacementType = data.placement;
			if (placementType == CardData.PlacementType.Path && itemPlacementType == placementType) {
				success = true;
			} else if (placementType != CardData.PlacementType.Path) {
				success = itemPlacementType == placementType
					|| itemPlacementType == CardData.PlacementType.AnyBlock
					|| placementType == CardData.PlacementType.AnyBlock;
			}

			if (!hasTower && success && doShow) {
				Transform trans = itemSlot.transform;
				Vector3 position = trans.localPosition;
				position.y = -100;
				trans.localPosition = position;
				itemSlot.Toggle(true);
				availableSlots++;
			} else {
				itemSlot.Toggle(true);
				itemSlot.SetCanBuild(false);
			}
		}

		bool showTray = availableSlots > 0;
		if (showTray) {
			_grid.gameObject.SetActive(true);
			if (doShow) {
				StartCoroutine(ResetPositionCoroutine());
			}
			Toggle();
		}
		ToggleTweenPanel(showTray);
	}

	/// <summary>
	/// Lays out the grid now and resets the scroll view one frame later.
	/// </summary>
	private IEnumerator ResetPositionCoroutine() {
		RepositionGrid();
		yield return null;
		ResetScrollViewPosition();
	}

	/// <summary>
	/// Hides every card slot and then opens the remove button for this tower.
	/// </summary>
	private void ShowConfirmRemoveTower(Tower towerToModify) {
		HideAllSlots();

		selectedTower = towerToModify;

		ToggleRemoveButton(true);
	}

	/// <summary>
	/// Toggle(true) runs for both values, so closing the remove button still leaves the base UI
	/// shown. Only the panel tween and the button follow doShow.
	/// </summary>
	private void ToggleRemoveButton(bool doShow = true) {
		Toggle(true);
		ToggleTweenPanel(doShow);
		_removeButtonGO.SetActive(doShow);
		if (doShow) {
			StartCoroutine(ResetPositionCoroutine());
		}
	}

	private void ToggleTweenPanel(bool doShow) {
		// Cancels any running tween on the panel so that two moves do not overlap.
		// setIgnoreTimeScale lets the move run while time is scaled or paused.
		LeanTween.cancel(_panelGO);
		LeanTween.moveLocalY(_panelGO, doShow ? SHOW_HEIGHT : HIDE_HEIGHT, 0.3f).setEase(LeanTweenType.easeOutCubic).setIgnoreTimeScale(true);

		if (slotsToggledEvent != null) {
			slotsToggledEvent(doShow);
		}
	}

	private void HideAllSlots() {
		foreach (var itemSlot in _itemSlots) {
			((UICardInGameSlot)itemSlot).Toggle(false);
		}
		ToggleRemoveButton(false);
	}

	/// <summary>
	/// Removes the slot from tracking, destroys its object if one is given, and lays out the
	/// remaining slots.
	/// </summary>
	public static void DestroySlot(UICardInGameSlot slot) {
		if (_instance._itemSlots.Contains(slot)) {
			_instance._itemSlots.Remove(slot);
		}

		if (slot != null) {
			Destroy(slot.gameObject);
		}
		_instance.RepositionGrid();
	}

	/// <summary>
	/// Does nothing without a selected tower. Otherwise it despawns the tower, clears the
	/// selection, closes the remove button and tells TowerConstructor, then restores the card tray.
	/// </summary>
	public void OnDestroyTowerClick() {
		if (selectedTower != null) {
			selectedTower.Despawn(true);
			selectedTower = null;
			ToggleRemoveButton(false);
			TowerConstructor.DestroyCurrentTower();
			ShowGameCards();
		}
	}
	#endregion
}
