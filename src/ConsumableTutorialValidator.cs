/*
 * Makes sure the player holds at least one Meteor consumable when the tutorial starts, granting
 * exactly one if they have none.
 */
using UnityEngine;
using UnityEngine.Serialization;
using CalriRio;

public class ConsumableTutorialValidator : StaticMapTutorialValidator {
	public override void OnTutorialStart() {
        var item = ConsumableManager.GetConsumableItem(ConsumableType.Meteor);
        // With no Meteor entry, a new item with amount 0 is built, so the amount check below
        // treats it as empty and the grant still happens.
        if(item == null) item = new ConsumableItem(ConsumableDatabase.GetData((int)ConsumableType.Meteor), 0);
        if(item.amount > 0) return;
        ConsumableManager.AddConsumable(item.consumableData.consumableType, 1);
    }
}
