/// <summary>
/// Sets the global state to Tutorial when the tutorial starts; completion does nothing.
/// </summary>
public class FirstMatchTutorialValidator : TutorialValidator
{
	public override void OnTutorialStart()
	{
		StateManager.Set(State.Tutorial);
	}

	public override void OnTutorialComplete()
	{
	}
}
