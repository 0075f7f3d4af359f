/*
 * When enabled, heals the house and every tower by a share of their max HP, spawning effects at
 * each one a tenth of a second apart. The share is the base repair amount plus the RepairMastery
 * gadget's effect percentage. The house is healed once, before the loop, through
 * House.HealInstance. It is then skipped for healing inside the loop, but it still gets its
 * effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heal the towers and the house.
/// </summary>
public class FortifyTowers : MonoBehaviour {
    /////// VARIABLES ///////
    // Local variables.
    public Transform vfxParticles;

	/////// MONOBEHAVIOUR METHODS ///////
    private void OnEnable() {
        StartCoroutine(HealingCoroutine());
    }

	/////// PRIVATE METHODS ///////
	private IEnumerator HealingCoroutine() {
        // get towers
        var towers = new List<Tower>();
        towers.AddRange(Tower.towerList);
        towers.Add(House.instance);
        
        // get repair mastery bonus
        var repairAllGadget = GadgetManager.GetOwnedGadgetItemByType(GadgetType.RepairMastery);
        // effectAmount is a percentage, so an effect of 10 adds 0.1 to the base fraction; without
        // the gadget nothing is added.
        var extraHealingPercentage = repairAllGadget != null ? repairAllGadget.effectAmount / 100f : 0f;
        
        // heal
        var healingPercentage = Constants.REPAIR_ALL_BASE_AMOUNT + extraHealingPercentage; // base 25% + extra %
        // Rounded up: with a share of 0.35, a house with 1001 max HP gets CeilToInt(350.35) = 351.
        var healAmount = Mathf.CeilToInt(House.instanceMaxHp * healingPercentage);
        House.HealInstance(healAmount);
        
        // A single wait object is reused for every step. After the last step, DespawnLots is
        // called on this object's transform.
        var wait = new WaitForSeconds(0.1f);
        for(var i = 0; i < towers.Count; i++) {
            var tower = towers[i];
            
            // heal
            healAmount = Mathf.CeilToInt(tower.maxHp * healingPercentage);
            // The house was already healed before the loop, so here it only receives its effect.
            if(tower != House.instance) tower.Heal(healAmount);

            // vfx
            ObjectsGenerator.SpawnLots(vfxParticles, towers[i].transform.position);
            yield return wait;
        }
        
        // despawn vfx
        ObjectsGenerator.DespawnLots(transform);
    }
}
