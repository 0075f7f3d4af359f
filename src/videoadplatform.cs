/// <summary>
/// Video ad providers numbered from one, so zero is not a named member.
/// </summary>
public enum VideoAdPlatform
{
	UnityAd = 1,
	Chartboost = 2
}
