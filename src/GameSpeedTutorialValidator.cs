using UnityEngine;

public class GameSpeedTutorialValidator : StaticMapTutorialValidator {
	public override bool IsValidated() {
		// Shows only while the player has not yet changed the game speed.
		return base.IsValidated() && !GameSpeedManager.hasSpeedChanged;
	}
}
