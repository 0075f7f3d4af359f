/*
 * Pairs a GadgetData row with the player's owned flag and level, and derives values that depend on
 * the level. The effect grows linearly with the level. Coin and resource costs are scaled by
 * multiplier tables in Constants, indexed by the level.
 */
using System.Collections.Generic;
using CalriRio;

public class GadgetItem : DataItem {

    public GadgetData gadgetData { get { return (GadgetData)this.data; } }

    public int level { get; private set; }
    public bool isOwned { get; private set; }

    public string localizedDescription {
        get {
            var tempDescription = LocalizeUtils.Localize(TermCategory.Technology, gadgetData.description);
            return LocalizeUtils.LocalizeFormat(TermCategory.Technology, tempDescription, effectAmount);
        }
    }
    public string localizedNextLevelDescription {
        get {
            if(isMaxLevel) {
                return string.Empty;
            }
            var tempDescription = LocalizeUtils.Localize(TermCategory.Technology, gadgetData.description);
            // Previews the next level's effect. For example, with a base effect of 5 at level 2 it
            // formats 15.
            return LocalizeUtils.LocalizeFormat(TermCategory.Technology, tempDescription, (level + 1)*gadgetData.effectAmount);
        }
    }

    public CurrencyItem cost {
        get {
            var c = gadgetData.cost;
            // At max level the multiplier table is not indexed, and a fixed amount of 99990 is
            // returned.
            var amount = 99990;
            if (!isMaxLevel) {
                // The current level indexes the table, so the table needs an entry for every level
                // below maxLevel.
                amount = Constants.GADGET_UPGRADE_COIN_COST_MULTIPLIER[level] * c.amount;
            }
            return new CurrencyItem(c.itemType, amount);
        }
    }

    public float effectAmount            { get { return gadgetData.effectAmount * level; } }

    public bool isMaxLevel {
        get { return level >= gadgetData.maxLevel; }
    }

    public List<ResourceItem> resourceRequiredList {
        get {
            var resourceItemList = new List<ResourceItem>();
            for (var i = 0; i < gadgetData.resourceRequiredList.Count; i++) {
                // For multi-level gadgets, resource i appears only once the level reaches i. At
                // level 1, resources 0 and 1 are listed.
                if (i > level && gadgetData.maxLevel > 1) {
                    continue;
                }

                var tempResourceItem = gadgetData.resourceRequiredList[i];
                var tempAmount = tempResourceItem.amount;
                // The multiplier index is level minus i, so a later resource starts at index 0. At
                // level 2, resources 0, 1 and 2 use indexes 2, 1 and 0. Single-level gadgets list
                // every resource at index 0.
                var temp = gadgetData.maxLevel > 1 ? level - i : 0;

                tempAmount = Constants.GADGET_UPGRADE_RESOURCE_COST_MULTIPLIER[temp] * tempAmount;
                resourceItemList.Add(new ResourceItem(tempResourceItem.resourceData, tempAmount));
            }
            return resourceItemList;
        }
    }

    public GadgetItem() : base(null) { }
    public GadgetItem(Data data, bool isOwned, int level) : base(data) {
        ToggleOwned (isOwned);
        this.level = level;
    }

    public void ToggleOwned(bool isOwned) {
        this.isOwned = isOwned;
    }

    public void SetLevel(int level) {
        // Ignored once the item is at max level, or when the target is above max. Lower levels are
        // accepted.
        if(isMaxLevel || level > gadgetData.maxLevel) {
            return; 
        }
        this.level = level;
    }


    public override string ToString () {
		return string.Format ("[GadgetItem: data={0}, level={1}, isOwned={2}]", gadgetData, level, isOwned);
	}
}
