/// <summary>
/// Interstitial ad providers numbered from one, so zero is not a named member.
/// </summary>
public enum InterstitialAdPlatform
{
	Admob = 1,
	Chartboost = 2
}
