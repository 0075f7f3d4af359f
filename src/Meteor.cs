/*
 * On each enable, scales the child bullet's damage and the holder's size by the owned
 * MeteorMastery gadget.
 */
using UnityEngine;

public class Meteor : MonoBehaviour {
    //// VARIABLES ////
    [SerializeField] private Transform _holderTF;
    [SerializeField] private float _radiusIncrement = 0.2f;
    [SerializeField] private float _baseRadius = 0.4f;
    
    /////// UNITY METHODS //////
    private void OnEnable() {
        // get meteor mastery bonus
        var meteorMasteryGadget = GadgetManager.GetOwnedGadgetItemByType(GadgetType.MeteorMastery);
        var bonusPercentage = meteorMasteryGadget != null ? meteorMasteryGadget.effectAmount / 100f : 0f;

        // adjust damage
        var baseDamage = Constants.CONSUMABLE_METEOR_BASE_DAMAGE;
        // The bonus is rounded up: a base of 100 with a 12.5% effect gives CeilToInt(12.5) = 13
        // extra, for 113.
        var bonusDamage = Mathf.CeilToInt(baseDamage * bonusPercentage);
        var damage = baseDamage + bonusDamage;
        var bullet = GetComponentInChildren<Bullet>();
        if(bullet != null) bullet.SetDamage(damage);

        // adjust size
        var lv = meteorMasteryGadget != null ? meteorMasteryGadget.level : 0;
        // With the defaults, level 3 gives a uniform scale of 0.4 + 3 × 0.2 = 1.0; without the
        // gadget the scale is 0.4.
        var s = _baseRadius + lv * _radiusIncrement;
        _holderTF.localScale = Vector3.one * s;
    }
}
