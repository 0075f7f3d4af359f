/*
 * Carries out Fader requests on a widget by tweening its color between the start and final alpha.
 * It remembers when the last fade ends, so a request that arrives mid-fade starts from the
 * widget's current alpha.
 */
using UnityEngine;

public class UIFader : UIBase
{
    [SerializeField]    private UIWidget    _widget     =   null;
    [SerializeField]    private TweenColor  _tweenColor =   null;

    void Awake()
    {
        Fader.fadedToEvent  +=  FadeTo;
    }

    void OnDestroy()
    {
        Fader.fadedToEvent  -=  FadeTo;
    }

    float   _lastFadeCompleteTime   = 0;
    Color   _lastFadeColor          = Color.black;
    float   _finalAlpha             = 0;
    public void FadeTo(Fader fader)
    {
        // A future completion time means a fade is still running. For example, if a black fade has
        // 0.6 s left, a new 0.3 s black fade is stretched to 0.6 s.
        if(Time.unscaledTime    <   _lastFadeCompleteTime)
        {
            // it's fading

            fader.fromAlpha     =   _widget.color.a;

            // if the last fade + current fade has the same fade color, we should calculate the correct total fade duration.
            if(fader.color  ==  _lastFadeColor)
                fader.duration  =   Mathf.Max(_lastFadeCompleteTime - Time.unscaledTime, fader.duration);        
        }
        Show();
        if(fader.duration   ==  0)
        {
            // The color is applied at once with its own alpha, and the tween is disabled so a
            // running fade cannot overwrite it.
            _widget.color   =   fader.color;
            _tweenColor.enabled =   false;
        }
        else
        {
            _tweenColor.enabled =   false;
            _tweenColor.duration=   fader.duration;
            // fader.color is reused here: its alpha is set to fromAlpha for from, then to
            // finalAlpha for to. That final color is what _lastFadeColor stores and later
            // compares.
            fader.color.a       =   fader.fromAlpha;
            _tweenColor.from    =   fader.color;
            fader.color.a       =   fader.finalAlpha;
            _tweenColor.to      =   fader.color;
            _tweenColor.enabled =   true;
            // The tween is disabled, reconfigured and re-enabled before the reset, so it restarts
            // from the new from color.
            _tweenColor.ResetToBeginning();
            _tweenColor.PlayForward();

            _finalAlpha         =   fader.finalAlpha;
        }

        _lastFadeColor          =   fader.color;
        _lastFadeCompleteTime   =   Time.unscaledTime + fader.duration;
    }

    public void OnTweenComplete()
    {
        // The widget is hidden only if the most recent tweened fade targeted alpha 0.
        if(_finalAlpha == 0)
            Hide();
    }
}
