// Stand-in for NGUI's TweenAlpha (NGUI not available here): tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    public float value
    {
        get { return null != Rect ? Rect.alpha : 1f; }
        set { if (null != Rect) Rect.alpha = value; }
    }

    UIRect Rect { get { return Cached(ref mRect); } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
