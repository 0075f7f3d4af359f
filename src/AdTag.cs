/// <summary>
/// Names the tags that the ad code can attach to an ad request.
/// </summary>
public enum AdTag
{
	Default,
	HelperBalloon,
	DailyCardShop,
	FreeCoins,
	FreeGems,
	MapUnlock,
	PrizeDeal,
	EndGameInterstitial,
	DoubleReward,
	FreeGift
}
