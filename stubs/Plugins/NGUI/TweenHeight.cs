// Stand-in for NGUI's TweenHeight (NGUI not available here): tweens the height of the widget on its object.
using UnityEngine;

public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    UIWidget mWidget;

    public UIWidget cachedWidget { get { return Cached(ref mWidget); } }

    public int value { get { return cachedWidget.height; } set { cachedWidget.height = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }
}
