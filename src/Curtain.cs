using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Entrance for showing/hiding the curtain.
/// </summary>
public static class Curtain
{
    /// <summary>
    /// UICurtain subscribes to this. With no subscriber, Show and Hide do nothing.
    /// </summary>
    public static event UnityAction<bool> toogledEvent;

    /// <summary>
    /// Toggle specified value.
    /// </summary>
    /// <param name="doShow">If set to <c>true</c> do show, otherwise set to '<c>false</c> do hide.</param>
    public static void Toggle(bool doShow = true)
    {
        // Reads the event once, then raises it with the requested state.
        if (toogledEvent != null)
            toogledEvent(doShow);
    }

    /// <summary>
    /// Shows this curtain.
    /// </summary>
    public static void Show()
    {
        Toggle(true);
    }
    /// <summary>
    /// Hides this curtain.
    /// </summary>
    public static void Hide()
    {
        Toggle(false);
    }
}
