/// <summary>
/// What starts a tutorial step: nothing, a call, a click, or a drag.
/// </summary>
public enum TutorialTrigger
{
	None,
	Call,
	OnClick,
	OnDrag
}
