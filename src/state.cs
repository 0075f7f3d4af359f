/// <summary>
/// The game's screens and states; None is zero and so the default value.
/// </summary>
public enum State
{
	None,
	Logo,
	Tutorial,
	MainMenu,
	Collection,
	CardMachine,
	Shop,
	PreGame,
	Game,
	EndGame,
	MessageBox,
	WorldSelection,
	Gadget,
	Dungeon,
	EnemyAlmanac
}
