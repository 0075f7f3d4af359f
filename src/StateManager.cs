using UnityEngine.Events;

/// <summary>
/// Values are used as bit positions by StateManager.Compare(int), so reordering or inserting
/// members changes which states existing masks match.
/// </summary>
public enum State
{
	None = 0,
	Loading,
	Tutorial,
	Ad,
	Load,
	Game,
	LevelCardAppear,
	HeroingAnimation,
	WinLevel,
	NextLevel,
	NextWin,
	Lose,
	Menu,
	Collections,
	Shop,
	Quests,		
	CardCollected,
	Scoreboard,
	Settings,
	Upgrades,
	UI,
	Friends,
	SelectLevel,
	Links,
	Daily,
	DailyBonus,
	Scene2048,
	Scene2048Tutorial,
	Life,
	ChooseCard,
	ChooseSkin,	
	ChoosePerk,
	ChooseAvatar,
	GiftBox,
	EndScreen,
	NotEnoughItem,
	OnGameServiceAuth,
	Swipe,
	ExitApp,
	Sample_Settings,
	Sample_Tutorial,
	ChooseGift,
	ResourceObtained
};

public class StateManager
{
	public static event UnityAction<State> stateChangedEvent;

	private static State _currentState = State.None;
	public static State currentState {
		get { return _currentState; }
	}

	public static void Set(State newState)
	{
		// Setting the current state again raises no event, so listeners only see real changes.
		if (_currentState == newState)
			return;

		_currentState = newState;
		if (stateChangedEvent != null)
			stateChangedEvent(_currentState);
	}

	public static State Get()
	{
		return _currentState;
	}

	public static bool Compare(State checkState)
	{
		return (checkState == _currentState);
	}
	
	/// <summary>
	/// Bit n of the mask stands for the state with value n. For example, (1 &lt;&lt; 5) | (1
	/// &lt;&lt; 12) matches Game or Menu.
	/// </summary>
	public static bool Compare(int checkStateMask)
	{
		return ((checkStateMask & (1 << (int)_currentState)) != 0);
	}
}
