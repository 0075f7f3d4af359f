/*
 * Blocks normal click handling from the start until the hint is clicked. It then replays that
 * click, re-enables clicks and completes the tutorial through the base handler.
 */
using UnityEngine;

public class PlaceTowerTutorialHintController : TutorialHintController {
    /////// UNITY METHODS ///////
	private void Start() {
		// disable click
		UIClickDetection.isEnabled = false;
		// The pan position is reset so the hint lines up with the view.
		TwoTouchPan.ResetPanPosition();
	}
	
    /////// PUBLIC METHODS ///////
	public override void OnHintClick(Vector3 mousePos) {
        // During a consumable action the stored click position is set; otherwise the click at
        // mousePos is replayed as a normal click.
        if(UIClickDetection.isDoingConsumable) UIClickDetection.SetClickPosition();
        else UIClickDetection.TriggerClick(mousePos);
        
        // enable click
		UIClickDetection.isEnabled = true;
		
		base.OnHintClick(mousePos);
    }
}
