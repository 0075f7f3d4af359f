/// <summary>
/// How a deal is paid for: regular currency, gems, or watching a video.
/// </summary>
public enum DealType
{
	Regular,
	Gem,
	VideoReward
}
