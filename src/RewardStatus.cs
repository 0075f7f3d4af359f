/// <summary>
/// The reward states Idle, Locked, Open and Taken; Idle is the default.
/// </summary>
public enum RewardStatus
{
	Idle,
	Locked,
	Open,
	Taken
}
