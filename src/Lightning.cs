/*
 * Sets up a lightning strike on each enable. It hides every bolt, scales bullet damage and
 * collider radius by the owned LightningMastery gadget, then reveals bolts up to the gadget level
 * one every 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lightning : MonoBehaviour {
	////// VARIABLES //////
	[SerializeField] private SphereCollider _sphereCollider;
	[SerializeField] private float _radiusIncrement = 0.5f;
	[SerializeField] private float _baseRadius = 3f;
	[SerializeField] private List<GameObject> _lightningGOList = new List<GameObject>();

	////// UNITY METHODS //////
	private void OnEnable() {
		// toggle off lightning
		var hideBolts = ToggleLightningBolts(_lightningGOList.Count, false);
		// Stepping the enumerator by hand runs the whole hide pass at once. The waits it yields
		// are returned but never waited on. Passing the list count as the index covers every bolt.
		while(hideBolts.MoveNext()) {}

		// get lightning mastery bonus
		var lightningMasteryGadget = GadgetManager.GetOwnedGadgetItemByType(GadgetType.LightningMastery);
		var bonusPercentage = lightningMasteryGadget != null ? lightningMasteryGadget.effectAmount / 100f : 0f;

		// adjust damage
		var baseDamage = Constants.CONSUMABLE_LIGHTNING_BASE_DAMAGE;
		// The bonus is rounded up: a base of 10 with a 15% effect gives CeilToInt(1.5) = 2 extra,
		// for 12 damage.
		var bonusDamage = Mathf.CeilToInt(baseDamage * bonusPercentage);
		var damage = baseDamage + bonusDamage;
		var bullet = GetComponentInChildren<Bullet>();
		if(bullet != null) bullet.SetDamage(damage);

		// adjust size+lightning bolts
		var lv = lightningMasteryGadget != null ? lightningMasteryGadget.level : 0;
		// Started as a coroutine, so bolts appear gradually, unlike the instant hide pass above.
		StartCoroutine(ToggleLightningBolts(lv, true));
		// With the defaults, level 2 gives a radius of 3 + 2 × 0.5 = 4; without the gadget the
		// radius is 3.
		_sphereCollider.radius = _baseRadius + lv * _radiusIncrement;
	}
	
	/////// PRIVATE METHODS //////
	private IEnumerator ToggleLightningBolts(int upToIndex, bool isShown) {
		var wait = new WaitForSeconds(0.2f);
		for(var i = 0; i < _lightningGOList.Count; i++) {
			var lightningGO = _lightningGOList[i];
			// Bolts with an index up to upToIndex are changed, so level 0 shows the first bolt and
			// level n shows n + 1. The wait still happens after every bolt, including untouched
			// ones.
			if(upToIndex >= i) lightningGO.SetActive(isShown); // show only additional level only
			yield return wait;
		}
	}
}
