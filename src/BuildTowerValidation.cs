/// <summary>
/// Passes only when the base static-map check passes and fewer towers than triggerCount have been
/// built so far; the base check clears its flag whether or not the tower count allows a pass.
/// </summary>
public class BuildTowerValidation : StaticMapTutorialValidator {
	/////// VARIABLES ///////
	[UnityEngine.SerializeField] private int triggerCount;

	/////// METHODS ///////
	public override bool IsValidated() {
        return base.IsValidated() && TowerConstructor.builtTowerCount < triggerCount;
	}
}
