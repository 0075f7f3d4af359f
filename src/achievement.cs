/// <summary>
/// Achievement categories, used to group progress for towers, maps, spells, repairs, kills and
/// gadgets.
/// </summary>
public enum Achievement
{
	Towers,
	Maps,
	Meteor,
	Lightning,
	Repair,
	Kills,
	Gadgets
}
