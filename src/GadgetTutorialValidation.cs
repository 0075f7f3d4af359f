/*
 * Opens the gadget tutorial while SpellCaster is still locked. It needs the player on the map
 * where gadgets become available, in the hometown main menu, with neither the daily-login nor the
 * card machine screen open. Returning players who have unlocked SpellCaster count as done. On
 * start it tops up currency and each required resource so SpellCaster is affordable, then hides
 * the side buttons and initializes the gadget manager.
 */
using UnityEngine;
using CalriRio;

public class GadgetTutorialValidation : TutorialValidator {
    /////// VARIABLES ///////
    private GadgetType _spellCaster = GadgetType.SpellCaster;

    //////// METHODS ////////
    public override bool IsValidated() {
        // An unlocked SpellCaster blocks the tutorial whatever the other conditions are.
        if(GadgetManager.IsGadgetUnlocked(_spellCaster)) return false;
        return HometownManager.currentMapId == Constants.UNLOCK_GADGET_AVAILABLE_MAP_ID
        && WorldManager.currentWorldType == WorldType.Hometown
        && StateManager.Compare(State.MainMenu)
        && !UIBase.IsUIShown<UIDailyLogins>()
        && !UIBase.IsUIShown<UICardMachine>();
    }

    public override bool IsCompletedForReturnPlayer() {
        return GadgetManager.IsGadgetUnlocked(_spellCaster);
    }

    public override void OnTutorialStart() {
        var gadgetData = GadgetDatabase.GetData((int)_spellCaster);
        // Each top-up adds the full requirement rather than the shortfall, so a short player ends
        // with at least the required amount. Null entries in the resource list are skipped, and a
        // missing gadget record skips the top-up entirely.
        if(gadgetData != null) {
            // make sure the player can afford the gadget
            if(!CurrencyManager.CheckCurrency(gadgetData.cost)) CurrencyManager.AddCurrency(gadgetData.cost);
            foreach(var resourceItem in gadgetData.resourceRequiredList) {
                if(resourceItem == null) continue;
                if(!ResourceManager.CheckResource(resourceItem.resourceType, resourceItem.amount)) ResourceManager.Add(resourceItem.resourceType, resourceItem.amount, true);
            }
        }

        UIMainMenu.DoToggleSideButtons(false);
        GadgetManager.Init();
    }
}
