/// <summary>
/// Text term categories whose implicit values 0 to 29 match the trailing comments, so inserting or
/// reordering members renumbers every member after them.
/// </summary>
public enum TermCategory
{
	Default, // 0
	Tutorial, // 1
	Menu, // 2
	Game, // 3
	Ending, // 4
	Setting, // 5
	Message, // 6
	Notification, // 7
	Button, // 8
	Loading, // 9
	Shop, // 10
	Leaderboard, // 11
	Achievement, // 12
	Social, // 13
	Card, // 14
	Consumable, // 15
	Character, // 16
	Enemy, // 17
	Rank, // 18
	Cargo, // 19
	Hint, // 20
	Player, // 21
	Guild, // 22
	Resource, // 23
	World, // 24
	Technology,  // 25
	Mission,  // 26
	RedeemCode, // 27
	DailyLogin, // 28
	Dungeon, // 29
}
