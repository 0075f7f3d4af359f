using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A short text that floats over the game for a while, such as "Cannot build here". Show hands it
/// to the in-game UI through shownEvent, and logs it.
/// </summary>
public class FloatingText
{
    public static event UnityAction<FloatingText> shownEvent;

    public string text;
    public FloatingTextPosition position = FloatingTextPosition.Middle;
    public float duration = 1.5f;
    public Color gradientTopColor = Color.white;

    public void Show()
    {
        Debug.LogFormat("FloatingText:Show - {0} ({1}, {2}s)", text, position, duration);
        if (shownEvent != null)
        {
            shownEvent(this);
        }
    }

    public void ShowOnTop()
    {
        position = FloatingTextPosition.Top;
        Show();
    }
}
