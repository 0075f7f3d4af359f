/// <summary>
/// Pack tiers with explicit values, where None is zero and the default.
/// </summary>
public enum PackType
{
	None = 0,
	Balloon = 1,
	Starter = 2,
	Deluxe = 3,
	Ultimate = 4,
	Awesome = 5
}
