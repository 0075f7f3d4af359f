using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A fade request. Show hands it to the fadedToEvent listeners, such as UIFader.
/// </summary>
public class Fader
{
    public static  event UnityAction<Fader> fadedToEvent;

    public void Show()
    {
        if (fadedToEvent != null)
            fadedToEvent.Invoke(this);
    }

    public static void FadeToWhite(float durationSeconds = 1f)
    {
        // Fades from transparent to opaque white.
        new Fader() {duration = durationSeconds, fromAlpha = 0f, finalAlpha = 1f, color = Color.white}.Show();
    }
        
    public static void FadeFromBlack() 
    {
        FadeFromBlack(1f);
    }

    public static void FadeFromBlack(float durationSeconds)
    {
        // The field defaults fade from opaque black to transparent.
        new Fader() {duration = durationSeconds}.Show();
    }

    public static void FadeToBlack()
    {
        // Zero duration, so the screen turns black instantly.
        new Fader() {duration = 0f, finalAlpha = 1f}.Show();
    }


    public static void FadeTo(float durationSeconds, float fromAlphaValue, float finalAlphaValue, Color colorValue)
    {
        // Duration 0 applies the color instantly.
        new Fader() {duration = durationSeconds, fromAlpha = fromAlphaValue, finalAlpha = finalAlphaValue, color = colorValue}.Show();
    }

    /// <summary>
    /// Final black alpha value.
    /// </summary>
    public float                finalAlpha = 0f;

    /// <summary>
    /// Fade duration.
    /// 
    /// The default is 1.0F. Note that if you call FadeTo below using 0 duration, the fading instantly occurs.
    /// </summary>
    public float                duration = 1f;

    /// <summary>
    /// Starting black alpha value.
    /// 
    /// The default is 1.0F, you usually fade in from fully black.
    /// </summary>
    public float                fromAlpha = 1f;

    /// <summary>
    /// Gets or sets the fade color.
    /// </summary>
    /// <value>The fade color.</value>
    public Color                color = Color.black;

    public override string ToString()
    {
        return string.Format("[Fader - duration={0}, fromAlpha={1}, finalAlpha={2}, color={3}]", duration ,fromAlpha , finalAlpha , color );
    }
}
