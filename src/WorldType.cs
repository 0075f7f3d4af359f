/// <summary>
/// Values are stored in saves (unlocked worlds) and WorldManager casts controller indexes to this
/// type, so Hometown stays 0 and Whale, the next shop world, 1.
/// </summary>
public enum WorldType
{
	Hometown,
	Whale,
	GoldRush,
	Endless,
	Dungeon,
	AR
}
