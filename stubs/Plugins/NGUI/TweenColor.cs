// Stand-in for NGUI's TweenColor (NGUI not available here): tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    public Color value
    {
        get { return null != Widget ? Widget.color : Color.white; }
        set { if (null != Widget) Widget.color = value; }
    }

    UIWidget Widget { get { return Cached(ref mWidget); } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }
}
