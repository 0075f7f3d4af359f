using UnityEngine;

/// <summary>
/// A short text that floats over the game for a while, such as "Cannot build here". Show logs it.
/// </summary>
public class FloatingText
{
    public string text;
    public FloatingTextPosition position = FloatingTextPosition.Middle;
    public float duration = 1.5f;
    public Color gradientTopColor = Color.white;

    public void Show()
    {
        Debug.LogFormat("FloatingText:Show - {0} ({1}, {2}s)", text, position, duration);
    }

    public void ShowOnTop()
    {
        position = FloatingTextPosition.Top;
        Show();
    }
}
