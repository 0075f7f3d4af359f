/// <summary>
/// Consumables numbered from one, so a zero default is no named member.
/// </summary>
public enum ConsumableType
{
	Repair = 1,
	Lightning = 2,
	Meteor = 3,
}
