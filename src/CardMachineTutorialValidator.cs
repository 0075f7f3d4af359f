/*
 * Opens the card machine tutorial in the hometown, on map 5 or later, once the player has at least
 * 25 gems and the daily-login screen is not shown.
 */
using UnityEngine;

public class CardMachineTutorialValidator : TutorialValidator {
    public override bool IsValidated() {
        return CurrencyManager.gemCount >= 25
        && HometownManager.currentMapId >= 5
        && WorldManager.currentWorldType == WorldType.Hometown 
        && !UIBase.IsUIShown<UIDailyLogins>();
    }
    
    /// <summary>
    /// A returning player with five or more unlocked maps counts as having finished it.
    /// </summary>
    public override bool IsCompletedForReturnPlayer() {
        return HometownManager.unlockedMapCount >= 5;
    }
}
