/*
 * Shows this UI while a consumable waits for a target click and hides it when the use ends.
 */
using UnityEngine;
using CalriRio;

public class UIConsumableHint : UIBase {
	void Start() {
		ConsumableManager.consumableActivatedEvent += Show;
		ConsumableManager.consumableCompletedEvent += Hide;
	}

	void OnDestroy() {
		ConsumableManager.consumableActivatedEvent -= Show;
		ConsumableManager.consumableCompletedEvent -= Hide;
	}
}
