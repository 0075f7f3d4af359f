/// <summary>
/// Notifies GameAnalyticsManager when its tutorial starts, and again when that tutorial completes.
/// </summary>
public class BallistaTutorialValidator : StaticMapTutorialValidator {
	public override void OnTutorialStart() {
		GameAnalyticsManager.FirstUserAgency();
	}
	
	public override void OnTutorialComplete() {
		GameAnalyticsManager.FirstUserPlay();
	}
}
