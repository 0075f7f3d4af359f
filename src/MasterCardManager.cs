/*
 * Maps a card group to the gadget type named after the group plus "Master", and returns that owned
 * gadget's effect amount.
 */
using UnityEngine;

public static class MasterCardManager {
    public static float GetBuffAmount(CardData.Group cardGroup) {
        // A group named X looks up the gadget type XMaster. A group with no such enum member, or
        // an unowned gadget, gives 0.
        var temp = string.Format("{0}Master", cardGroup.ToString());
        if (!EnumUtils.IsDefined<GadgetType>(temp)) {
            return 0f;
        }

        var gadgetType = EnumUtils.Parse<GadgetType>(temp);
        var gadgetItem = GadgetManager.GetOwnedGadgetItemByType(gadgetType);
        if (gadgetItem != null && gadgetType != GadgetType.None) {
            return gadgetItem.effectAmount;
        }
        return 0f;
    }
}
