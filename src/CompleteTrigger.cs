/// <summary>
/// Complete-trigger values with a meaning of their own for tutorial steps.
/// </summary>
public static class CompleteTrigger
{
    /// <summary>
    /// No trigger completes the step, so it completes by itself once shown.
    /// </summary>
    public const TutorialTrigger AUTO = TutorialTrigger.None;
}
