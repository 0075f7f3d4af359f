/*
 * House add-on that, after attaching to the house, sets every weapon damage component under it,
 * including inactive ones, to the owned gadget's effect rounded down.
 */
using UnityEngine;

public class HouseWeaponAddOn : HouseAddOn, IGadgets {
    [SerializeField] private GadgetType _gadgetType;
    public override void Init() {
        if(!House.instanceExists) {
            return;
        }
        base.Init();
        // If the gadget is not owned, the add-on still attaches but damage is left unchanged.
        var item = GadgetManager.GetOwnedGadgetItemByType(_gadgetType);
        if(item == null) {
            return;
		}
        var weaponDamages = GetComponentsInChildren<IWeaponDamage<int>>(true);
        foreach(var weaponDamage in weaponDamages) {
            weaponDamage.SetDamage(Mathf.FloorToInt(item.effectAmount));
        }
    }
}
