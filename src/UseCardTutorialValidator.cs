/*
 * Opens the card-use tutorial in the hometown, on map 5 or later, once at least
 * _requiredUnlockedCardCount cards are unlocked (5 by default).
 */
using UnityEngine;

public class UseCardTutorialValidator : TutorialValidator {
    /////// VARIABLES ///////
    [SerializeField] private int _requiredUnlockedCardCount = 5;

    //////// METHODS ////////
    public override bool IsValidated() {
        return (CardManager.unlockedCardCount >= _requiredUnlockedCardCount
        && HometownManager.currentMapId >= 5
        && WorldManager.currentWorldType == WorldType.Hometown);
    }

    /// <summary>
    /// A returning player with five or more unlocked maps counts as done, whatever their card
    /// count.
    /// </summary>
    public override bool IsCompletedForReturnPlayer() {
        return HometownManager.unlockedMapCount >= 5;
    }
}
