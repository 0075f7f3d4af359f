using UnityEngine.Events;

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
	/// Bit n of the mask stands for the state with value n. For example, (1 &lt;&lt; 8) | (1
	/// &lt;&lt; 3) matches Game or MainMenu.
	/// </summary>
	public static bool Compare(int checkStateMask)
	{
		return ((checkStateMask & (1 << (int)_currentState)) != 0);
	}
}
