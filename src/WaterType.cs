/// <summary>
/// Kinds of water, None and Normal, valued 0 and 1 by declaration order.
/// </summary>
public enum WaterType
{
	None,
	Normal
}
