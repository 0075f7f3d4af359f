/// <summary>
/// Rarity levels ordered from Common, which is zero, up to Legendary, which is three.
/// </summary>
public enum Rarity
{
	Common,
	Rare,
	Epic,
	Legendary
}
