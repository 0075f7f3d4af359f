/*
 * Static hub for the gadget upgrade tree. On first use it builds a GadgetItem for every gadget
 * row, marking ownership and level from the saved type-to-level dictionary, and it rebuilds
 * whenever the save changes. Init, run two frames later as a coroutine, announces the list, raises
 * unlock events, selects the wooden fence, instantiates owned prefabs and applies the energy buff.
 * A purchase goes from PurchaseSelectedGadget's confirm dialog to PurchaseGadgetCheck, which
 * checks prerequisites, resources and currency, spends them, and calls AddGadget. AddGadget raises
 * the level, saves, and creates or refreshes the prefab.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using CalriRio;
using UnityEngine;

public static class GadgetManager {
    public static event UnityAction<bool> uiToggledEvent;
    public static event UnityAction<List<GadgetItem>> gadgetInitializedEvent;
    public static event UnityAction<GadgetType> gadgetUnlockedEvent;
    public static event UnityAction<GadgetItem> gadgetSelectedEvent;
    public static event UnityAction<GadgetItem> gadgetUpgradedEvent;

	/// <summary>
	/// Fence gadgets whose effect amounts are added together into the HP buff.
	/// </summary>
	private static readonly List<GadgetType> GADGET_BUFF_HP_LIST = new List<GadgetType>() { GadgetType.WoodenFence, GadgetType.StoneFence, GadgetType.SpikeFence };

    /// <summary>
    /// Gadgets skipped by ResetGadgets in the whale world; the lure is also hidden there.
    /// </summary>
    private static readonly List<GadgetType> WHALE_MAP_BANNED_GADGETS = new List<GadgetType>() { GadgetType.ShipLure, GadgetType.FloatingLand2x, GadgetType.FloatingLand4x, GadgetType.FloatingLandLine, GadgetType.FloatingLandLine2x };

    private const string DIR_RESOURCES_GADGETS = "Gadgets/";

    /// <summary>
    /// Save key for a dictionary from the int gadget type to its level. A key that is present means
    /// the gadget is owned.
    /// </summary>
    private const string GS_GADGETS = "ownedGadgetsDict";

    /// <summary> All Gadgets </summary>
	private static Dictionary<GadgetType, GadgetItem> _gadgetItemDict = new Dictionary<GadgetType, GadgetItem>();
    /// <summary> Owned Gadgets </summary>
    private static Dictionary<GadgetType, GadgetItem> _ownedGadgetItemDict = new Dictionary<GadgetType, GadgetItem>();
    /// <summary>
    /// One instantiated scene object per gadget type. Reload does not clear it, so existing
    /// instances are reused.
    /// </summary>
    private static Dictionary<GadgetType, GameObject> _equippedGadgetItemDict = new Dictionary<GadgetType, GameObject>();
    public static GadgetItem selectedGadget = null;

    /// <summary>
    /// Sum of all levels, sent to analytics. Load rebuilds it, and each AddGadget adds one.
    /// </summary>
    private static int _totalGadgetLevel;

    /// <summary>
    /// Load runs before anything else, so the dictionaries are filled before any member is used. It
    /// then subscribes to resource changes and save reloads.
    /// </summary>
    static GadgetManager () {
	    Load ();

        ResourceManager.resourceUpdatedEvent += ResourceUpdate;
        GameSaveManager.gameSaveUpdatedEvent += Reload;
	}

	private static void Load () {
        _totalGadgetLevel= 0;
        // Ownership is the presence of the type's key, and the level is the stored value; unowned
        // gadgets get level 0.
        var ownedGadgetLevelDict = GameSaveManager.GetIntDictionary (GS_GADGETS);
        var gDatas = DatabaseManager.GetDatas<GadgetData>();
		for (var i = 0; i < gDatas.Count; i++) {
			var data = gDatas[i];
			if (data == null) {
				continue;
			}
			var type        = data.type;
            var key         = (int)type;
			var isOwned     = ownedGadgetLevelDict.ContainsKey(key);
            var level       = isOwned ? ownedGadgetLevelDict[key] : 0;
			var gadgetItem  = new GadgetItem(data, isOwned, level);
			// A later row with the same type replaces the earlier item here.
			_gadgetItemDict[type] = gadgetItem;

            if (isOwned) {
                _ownedGadgetItemDict.Add(type, gadgetItem);
            }

            _totalGadgetLevel += level;
		}
	}

	private static void Reload () {
        // Only the item dictionaries are cleared. Equipped objects survive and are reused by the
        // Init that follows.
        _gadgetItemDict.Clear();
        _ownedGadgetItemDict.Clear();
		Load ();
        Init();
	}

    public static void Init() {
        TimeManager.Start(InitCoroutine());
    }

    static IEnumerator InitCoroutine() {
        // Events fire only after two frames have passed since Init was called.
        yield return null;
        yield return null;

        if (gadgetInitializedEvent != null) {
            gadgetInitializedEvent(_gadgetItemDict.Values.ToList());
        }

        foreach(var gadgetItem in _gadgetItemDict.Values) {
            if(gadgetItem.isOwned) {
                InvokeGadgetUnlocked(gadgetItem.gadgetData.type);
            }
        }

        // Assumes a WoodenFence row exists, because the indexer throws for a missing key.
        SelectGadget(_gadgetItemDict[GadgetType.WoodenFence]);
        GenerateGadgets();

        EnergyManager.SetMaxEnergyIncrement(GetBuffEnergy());
    }

    

    /// <summary>
    /// Selecting the same gadget again raises gadgetSelectedEvent, so listeners refresh against the
    /// new resource amounts. The argument is unused.
    /// </summary>
    private static void ResourceUpdate(ResourceItem dump) {
        if (selectedGadget == null) {
            return;
        }
        SelectGadget(selectedGadget);
    }

    public static void SelectGadget(GadgetItem gi) {
        // The event fires before the field is assigned, so during the callback selectedGadget
        // still holds the previous selection.
        if(gadgetSelectedEvent != null) {
            gadgetSelectedEvent(gi);
        }
        selectedGadget = gi;
    }

    public static void PurchaseSelectedGadget() {
        if(selectedGadget == null || selectedGadget.isMaxLevel) {
            return;
        }
        // Only shows a confirmation with the current resource cost; nothing is checked or spent
        // here.
        ResourceManager.ShowConfirm(LocalizeUtils.Localize(TermCategory.Menu, "Technology"), selectedGadget, selectedGadget.resourceRequiredList);
    }

    public static void PurchaseGadgetCheck(GadgetItem gadgetItem) {
        if(gadgetItem.isMaxLevel) {
            return;
        }
        var gadgetData = gadgetItem.gadgetData;
        if(!IsPrerequisiteUnlocked(gadgetData.type)) {
            return;
        }

        // All resources are checked before currency, and nothing is spent unless every check
        // passes. The first short resource is named in the message.
        var costList = gadgetItem.resourceRequiredList;
        var count = costList.Count;
        for (var i= 0; i < count; i++) {
            var cost = costList[i];
            if (!ResourceManager.CheckResource (cost.resourceType, cost.amount)) {
                new Message(){title = LocalizeUtils.Localize(TermCategory.Resource, "Resources"), content = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "Not Enough {0}!", LocalizeUtils.LocalizePlural(TermCategory.Resource, cost.resourceType, cost.amount))}.Show ();
                return;
            }
            
        }

        // A shortfall in currency opens the quick shop with the needed cost instead of a plain
        // message.
        var itemCost = gadgetItem.cost;
        if (!CurrencyManager.CheckCurrency (itemCost)) {
            new CalriRio.Message(){format = MessageFormat.QuickShop, cost = itemCost}.Show();
            return;
        }

        // Removal happens only after every check has passed. Only the last removal passes true as
        // its final flag.
        for (var i = 0; i < count; i++) {
            var cost = costList[i];
            ResourceManager.Remove (cost.resourceType, cost.amount, i == count -1 );
        }
        CurrencyManager.SpendCurrency(itemCost);
        GameAnalyticsManager.CurrencySpent(itemCost.amount, itemCost.itemType.ToString().ToLower(), "unlock_map");
        ResourceManager.ToggleConfirm(false);

        AddGadget(gadgetData.type);
        SelectGadget(gadgetItem);
    }

    /// <summary>
    /// None entries are skipped, and a requirement missing from the dictionary counts as locked. An
    /// empty list is unlocked.
    /// </summary>
    public static bool IsPrerequisiteUnlocked(GadgetType gadgetType) {
        if (!_gadgetItemDict.ContainsKey(gadgetType)) {
            Debug.LogErrorFormat("GadgetManager:IsPrerequisiteUnlocked - Inavlid gadgetType={0}", gadgetType);
            return false;
        }
        var gadgetItem = _gadgetItemDict[gadgetType];
        var requirementList = gadgetItem.gadgetData.requirementList;
        var tempUnlocked = true;
        for (var i = 0; i < requirementList.Count; i++) {
            var requirement = requirementList[i];
            if (requirement == GadgetType.None) {
                continue;
            }
            if (!_gadgetItemDict.ContainsKey(requirement) || !_gadgetItemDict[requirement].isOwned) {
                tempUnlocked = false;
                break;
            }
        }
        return tempUnlocked;
    }

    public static bool IsReadyForPurchase(GadgetType gadgetType) {
        // The indexer throws for a type with no item, unlike the item overload, which handles
        // null.
        return IsReadyForPurchase(_gadgetItemDict[gadgetType]);
    }

    public static bool IsReadyForPurchase(GadgetItem gadgetItem) {
        if (gadgetItem == null) {
            return false;
        }
        var gadgetData = gadgetItem.gadgetData;
        var requirementCheck = IsPrerequisiteUnlocked(gadgetData.type);
        if(!requirementCheck) {
            return false;
        }

        var costList = gadgetItem.resourceRequiredList;
        // Runs the same checks as PurchaseGadgetCheck, but without messages or spending.
        for (int i = costList.Count, j = 0; j < i; j++) {
            var cost = costList[j];
            if (!ResourceManager.CheckResource (cost.resourceType, cost.amount)) {
                return false;
            }

        }

        return (CurrencyManager.CheckCurrency (gadgetItem.cost));
    }

    public static void AddGadget(GadgetType gadgetType) {
        if(!_gadgetItemDict.ContainsKey(gadgetType)) {
            return;
        }

        var gadgetItem = _gadgetItemDict[gadgetType];
        if (gadgetItem == null) {
            return;
        }
        // The wording is chosen before ownership is set: the first purchase says "obtained" and
        // later ones say "upgraded".
        new Message(){format = MessageFormat.Reward, title = LocalizeUtils.Localize(TermCategory.Menu, "Technology"), content = LocalizeUtils.LocalizeFormat(gadgetItem.isOwned ? "{0} upgraded!" : "{0} obtained!", gadgetItem.gadgetData.localizedName)}.Show();
        if (!gadgetItem.isOwned) {
            gadgetItem.ToggleOwned (true);
            _ownedGadgetItemDict.Add (gadgetType, gadgetItem);
            AchievementManager.Report(Achievement.Gadgets, _ownedGadgetItemDict.Count);
            InvokeGadgetUnlocked(gadgetType);
        }

        // A first purchase moves the level from 0 to 1. The level is saved and the prefab
        // refreshed only after it changes.
        gadgetItem.SetLevel(gadgetItem.level + 1);
        InvokeGadgetUpgraded(gadgetItem);
        WriteGadgets ();
        GenerateGadget(gadgetItem.gadgetData);

        House.InitInstance();
        EnergyManager.SetMaxEnergyIncrement(GetBuffEnergy());

        _totalGadgetLevel++;
        GameAnalyticsManager.UpgradeGadget(gadgetItem.gadgetData.name, gadgetItem.level, _totalGadgetLevel);
    }

    private static void InvokeGadgetUnlocked(GadgetType gadgetType) {
		if (gadgetUnlockedEvent != null) {
			gadgetUnlockedEvent(gadgetType);
		}
	}

	private static void InvokeGadgetUpgraded(GadgetItem gadgetItem) {
		if (gadgetUpgradedEvent != null) {
			gadgetUpgradedEvent(gadgetItem);
		}
	}

	private static void WriteGadgets() {
        var tempDict = new Dictionary<int, int>();
        foreach(var gadgetItem in _ownedGadgetItemDict.Values) {
            // Only owned gadgets are written, so an unowned gadget has no key and loads as level
            // 0.
            tempDict.Add((int)gadgetItem.gadgetData.type, gadgetItem.level);
        }
        GameSaveManager.SetIntDictionary (GS_GADGETS, tempDict, SyncBehaviour.AutoSync);
    }
    public static void ToggleUI(bool doShow = true) {
        // The state switch comes before the event, so listeners see the new state.
        StateManager.Set(doShow ? State.Gadget : State.MainMenu);

		if (uiToggledEvent != null) {
			uiToggledEvent(doShow);
		}
    }

    public static bool IsGadgetUnlocked(GadgetType type) {
        // None counts as unlocked so that empty requirements pass.
        if (type == GadgetType.None) {
            return true;
        }
        return _ownedGadgetItemDict.ContainsKey(type);
    }

    public static GadgetItem GetOwnedGadgetItemByType(GadgetType type) {
        if(_ownedGadgetItemDict.ContainsKey(type)) {
            return _ownedGadgetItemDict[type];
        }
        return null;
    }

	/// <summary>
	/// Each fence's effect is truncated before adding. Effects of 2.5 and 3.7 give 2 + 3 = 5.
	/// </summary>
	public static int GetBuffHP () {
		var tempSum = 0;
		for (var i = 0; i < GADGET_BUFF_HP_LIST.Count; i++) {
            var itemData = GetOwnedGadgetItemByType (GADGET_BUFF_HP_LIST[i]);
            if (itemData != null) {
                tempSum += (int)itemData.effectAmount;
            }
		}
		return tempSum;
	}

    public static int GetBuffStartingCoin () {
        var item = GetOwnedGadgetItemByType (GadgetType.StartingCoin);
        if (item != null) {
            // Casting truncates the float effect toward zero.
            return (int)item.effectAmount;
        }
        return 0;
    }

    private static int GetBuffEnergy () {
        var item = GetOwnedGadgetItemByType(GadgetType.EnergyBoost);
        if(item != null) {
            return (int)item.effectAmount;
        }
        return 0;
    }

    private static void GenerateGadgets () {
        foreach(var gadgetItem in _ownedGadgetItemDict.Values) {
            GenerateGadget(gadgetItem.gadgetData);
        }
    }

    private static void GenerateGadget(GadgetData gadgetData) {
        // An empty prefab name means the gadget has no scene object.
        if(gadgetData.prefabName == string.Empty) {
            return;
        }
        var gadgetType = gadgetData.type;

        // The GameObject comparison uses Unity's null check, so a destroyed instance is recreated
        // as well as a missing one.
        if (!_equippedGadgetItemDict.ContainsKey(gadgetType) || _equippedGadgetItemDict[gadgetType] == null) {
            var prefab = Resources.Load(DIR_RESOURCES_GADGETS + gadgetData.prefabName);
            var go = Object.Instantiate(prefab);
            if (go != null) {
                _equippedGadgetItemDict[gadgetType] = (GameObject)go;
                // Every IGadgets component is initialised right after it is instantiated.
                var gadgetScript = ((GameObject)go).GetComponent<IGadgets>();
                if (gadgetScript != null) {
                    gadgetScript.Init();
                }
            }
            return;
        }
        // On later upgrades, the existing object is re-initialised only when it is a HouseAddOn.
        var houseAddOn = _equippedGadgetItemDict[gadgetType].GetComponent<HouseAddOn>();
        if (houseAddOn != null) {
            houseAddOn.Init();
        }
    }

    private static void GenerateGadget(GadgetType gadgetType) {
        GenerateGadget(GadgetDatabase.GetDataByType(gadgetType));
    }

    public static void ResetGadgets() {
        GadgetGenerator.DespawnAll();

        // The keys are copied first because GenerateGadget can assign into the dictionary, and
        // changing it while enumerating would throw.
        var gadgetsKeys = new List<GadgetType>(_equippedGadgetItemDict.Keys);
        foreach (var gadget in gadgetsKeys) {
            
            // Banned gadgets are not re-initialised on the whale map; the lure is also switched
            // off.
            if (WorldManager.currentWorldType == WorldType.Whale && WHALE_MAP_BANNED_GADGETS.Contains(gadget)) {
                if (gadget == GadgetType.ShipLure) {
                    ShipLure.Toggle(false);
                }
                continue;
            }
            // A destroyed instance is rebuilt; a live one just has Init run again.
            if (_equippedGadgetItemDict[gadget] == null) {
                GenerateGadget(gadget);
            } else {
                var gadgetPrefab = _equippedGadgetItemDict[gadget].GetComponent<IGadgets>();
                if (gadgetPrefab != null) {
                    gadgetPrefab.Init();
                }
            }
        }
    }
}
