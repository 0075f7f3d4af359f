/// <summary>
/// Kinds of card machine; a shop offer's reward names one, kept as its number.
/// </summary>
public enum CardMachineType
{
	Regular,
	Advance,
	RewardVideoReward
}
