/*
 * Keeps the player's consumable counts, persists them to the game save, and runs the use flow. The
 * use flow checks the amount, either opens a quick-shop prompt or selects the item, spawns its
 * prefab (at once or after a click) and decrements the count. The static constructor loads counts
 * and reloads them whenever the save changes, and any state change cancels a pending selection. UI
 * classes follow progress through the static events: activated, completed, used, amount changed
 * and list updated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using CalriRio;

public static class ConsumableManager {
	private const string GS_CONSUMABLES = "ownedConsumableDict";

	/// <summary>
	/// On hometown maps whose id leaves remainder 10 when divided by this value (for example maps
	/// 10, 27 and 44), consumables cost nothing and are not counted.
	/// </summary>
	private const int UNLIMITED_CONSUMABLE_EVERY_MAP = 17;

	public static event UnityAction<bool> uiToggledEvent;
	public static event UnityAction<List<BaseItem>> consumablesUpdatedEvent;
	public static event UnityAction consumableActivatedEvent;
	public static event UnityAction consumableCompletedEvent;
	public static event UnityAction<BaseItem> consumableUsedEvent;
	public static event UnityAction<BaseItem> consumableAmountChangedEvent;

	private static Dictionary<ConsumableType, BaseItem> _ownedConsumableDict = new Dictionary<ConsumableType, BaseItem>();

	/// <summary>
	/// Set only between a successful UseConsumable and the spawn or cancel that follows; null means
	/// no use is pending.
	/// </summary>
	private static ConsumableItem _selectedConsumableItem = null;

	static ConsumableManager() {
		Load();
		GameSaveManager.gameSaveUpdatedEvent += Reload;
		StateManager.stateChangedEvent += StateChangeCheck;
	}

	public static bool isUnlimitedConsumableMap {
		get {
			return !BossManager.shouldSpawnDragon
						 && WorldManager.currentWorldType == WorldType.Hometown
						 && WorldManager.currentMapId % UNLIMITED_CONSUMABLE_EVERY_MAP == 10;
		}
	}

	/// <summary>
	/// Builds one item per defined consumable type, with its saved amount or 0. The save is keyed
	/// by id, and WriteConsumables stores the type's numeric value, which is the same number. Types
	/// already in the dictionary are left alone.
	/// </summary>
	private static void Load() {
		var consumableDataList = DatabaseManager.GetDatas<ConsumableData>();

		var consumableDictionary = GameSaveManager.GetIntDictionary(GS_CONSUMABLES, 0);

		foreach (var consumableData in consumableDataList) {
			if (_ownedConsumableDict.ContainsKey(consumableData.consumableType)) {
				continue;
			}

			int amount = 0;
			if (consumableDictionary.ContainsKey(consumableData.id)) {
				amount = consumableDictionary[consumableData.id];
			}

			var consumableItem = new ConsumableItem(consumableData, amount);
			_ownedConsumableDict.Add(consumableData.consumableType, consumableItem);
		}
	}

	private static void Reload() {
		_ownedConsumableDict.Clear();
		Load();
	}

	public static void FireConsumsablesUpdatedEvent() {
		if (consumablesUpdatedEvent != null) {
			consumablesUpdatedEvent(_ownedConsumableDict.Values.ToList<BaseItem>());
		}
	}

	/// <summary>
	/// In limited mode, using the item out of game, or with none left, opens a quick shop instead.
	/// Otherwise the call stops while the slot is cooling down or outside the game. Selection-type
	/// items then wait for a click, and Instant items spawn at once at the zero vector.
	/// </summary>
	public static void UseConsumable(ConsumableItem consumableItem, bool onCooldown = false) {
		if (consumableItem == null) {
			return;
		}

		bool isInGame = StateManager.Compare(State.Game);
		if (!isUnlimitedConsumableMap) {
			if (!isInGame || consumableItem.amount <= 0) {
				string message = isInGame ? "Not Enough {0}!" : "Buy {0}";
				if (StateManager.Compare(State.Game)) {
					// The game pauses while the shop prompt is open; CheckResumeGame resumes it on
					// cancel.
					GameSpeedManager.Pause();
				}

				var consumableName = LocalizeUtils.Localize(TermCategory.Consumable, consumableItem.consumableData.consumableType);
				new Message {
					format = MessageFormat.QuickShop,
					title = LocalizeUtils.LocalizeFormat(TermCategory.Shop, message, consumableName),
					buyingItemType = ItemType.Consumable,
					buyingShopDatas = consumableItem.consumableData.shopDataList,
					cancelCallback = CheckResumeGame
				}.Show();

				return;
			}
		}

		if (onCooldown || !isInGame) {
			return;
		}

		// Must be set before spawning, because GenerateConsumable and ConsumeConsumable read this
		// field rather than a parameter.
		_selectedConsumableItem = consumableItem;
		UIClickDetection.ResetClick();
		if (consumableItem.consumableData.activationType == ConsumableData.ActivationType.Selection) {
			WaitForUserInput();
		} else {
			GenerateConsumable();
		}
	}

	/// <summary>
	/// Resumes only when no other UIMessage is still open, so a second popup keeps the game paused.
	/// </summary>
	static void CheckResumeGame() {
		if (!UIBase.IsUIShown<UIMessage>()) {
			GameSpeedManager.Resume();
		}
	}

	public static void WaitForUserInput() {
		if (consumableActivatedEvent != null) {
			consumableActivatedEvent();
		}

		// The click handler receives GenerateConsumable; the hint UI is shown through
		// consumableActivatedEvent before this.
		UIClickDetection.SetConsumableClick(GenerateConsumable);
	}

	static void GenerateConsumable() {
		GenerateConsumable(default(Vector3));
	}

	/// <summary>
	/// Does nothing if the selection was cleared in the meantime, for example by a state change.
	/// Otherwise it spawns, consumes, then fires the completed event.
	/// </summary>
	static void GenerateConsumable(Vector3 position = default(Vector3)) {
		if (_selectedConsumableItem == null) {
			return;
		}
		ObjectsGenerator.SpawnLots(_selectedConsumableItem.consumableData.prefab.transform, position);

		ConsumeConsumable();
		EndConsumableUse();
	}

	/// <summary>
	/// Any state transition drops a pending selection, so an item waiting for a target is never
	/// spent after leaving the game.
	/// </summary>
	static void StateChangeCheck(State dump) {
		EndConsumableUse();
	}

	public static void EndConsumableUse() {
		_selectedConsumableItem = null;
		if (consumableCompletedEvent != null) {
			consumableCompletedEvent();
		}
	}

	/// <summary>
	/// Reports the matching achievement for three types; other types report nothing. The amount is
	/// decremented and saved only outside unlimited maps, but consumableUsedEvent is fired in both
	/// cases so slots start their cooldown.
	/// </summary>
	private static void ConsumeConsumable() {
		if (_selectedConsumableItem == null) {
			return;
		}

		switch (_selectedConsumableItem.consumableData.consumableType) {
			case ConsumableType.Meteor:
				AchievementManager.Report(Achievement.Meteor, 1);
				break;
			case ConsumableType.Lightning:
				AchievementManager.Report(Achievement.Lightning, 1);
				break;
			case ConsumableType.Repair:
				AchievementManager.Report(Achievement.Repair, 1);
				break;
		}

		if (!isUnlimitedConsumableMap) {
			_selectedConsumableItem.SetAmount(_selectedConsumableItem.amount - 1);
			GameAnalyticsManager.ConsumableSpend(_selectedConsumableItem.amount, _selectedConsumableItem.consumableData.name);
			WriteConsumables();
		}
		UseItemBroadCast(_selectedConsumableItem);
		_selectedConsumableItem = null;
	}

	public static void UseItemBroadCast(BaseItem item) {
		if (consumableUsedEvent != null) {
			consumableUsedEvent(item);
		}
	}

	/// <summary>
	/// A new type is created with the given amount and triggers a full list refresh; an existing
	/// one only gets its amount raised and fires the amount-changed event. Both paths save, and the
	/// method fails only when no definition exists for the type.
	/// </summary>
	public static bool AddConsumable(ConsumableType consumableType, int amount = 1) {
		if (!_ownedConsumableDict.ContainsKey(consumableType)) {
			var consumableData = ConsumableDatabase.GetData(consumableType);
			if (consumableData == null) {
				return false;
			}
			var consumableItem = new ConsumableItem(consumableData, amount);
			_ownedConsumableDict.Add(consumableType, consumableItem);
			FireConsumsablesUpdatedEvent();
		} else {
			_ownedConsumableDict[consumableType].AddAmount(amount);
			if (consumableAmountChangedEvent != null) {
				consumableAmountChangedEvent(_ownedConsumableDict[consumableType]);
			}
		}
		WriteConsumables();
		return true;
	}

	/// <summary>
	/// Rewrites the whole saved dictionary from current amounts, keyed by the type's numeric value.
	/// </summary>
	static void WriteConsumables() {
		var consumableDictionary = new Dictionary<int, int>();
		foreach (ConsumableItem consumableItem in _ownedConsumableDict.Values) {
			consumableDictionary.Add((int)consumableItem.consumableData.consumableType, consumableItem.amount);
		}

		CalriRio.GameSaveManager.SetIntDictionary(GS_CONSUMABLES, consumableDictionary);
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for a type that was never loaded or
	/// added.
	/// </summary>
	public static ConsumableItem GetConsumableItem(ConsumableType consumableType) {
		return (ConsumableItem)_ownedConsumableDict[consumableType];
	}

	public static void ToggleUI(bool doShow) {
		// Showing is refused until enough maps are unlocked; hiding always goes through.
		if (doShow && HometownManager.unlockedMapCount < Constants.UNLOCK_CONSUMABLE_AT) {
			return;
		}

		if (uiToggledEvent != null) {
			uiToggledEvent(doShow);
		}
	}
}
