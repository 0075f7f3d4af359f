using System.Collections;
using UnityEngine;

/// <summary>
/// A card's experience bar; it can grow to the new value over a short time.
/// </summary>
public class ExpBar : FillBar
{
    [SerializeField] private float _animationSeconds = 0.5f;

    private int _shownValue;

    public override void SetFill(int rawValue, int maxValue)
    {
        _shownValue = rawValue;
        base.SetFill(rawValue, maxValue);
    }

    /// <summary>
    /// With animate the bar moves from the value it shows to rawValue, in unscaled time.
    /// </summary>
    public void SetFill(int rawValue, int maxValue, bool animate)
    {
        StopAllCoroutines();
        if (!animate || !gameObject.activeInHierarchy)
        {
            SetFill(rawValue, maxValue);
            return;
        }
        StartCoroutine(AnimateFillCoroutine(_shownValue, rawValue, maxValue));
    }

    private IEnumerator AnimateFillCoroutine(int from, int to, int maxValue)
    {
        for (float t = 0f; t < _animationSeconds; t += Time.unscaledDeltaTime)
        {
            SetFill(Mathf.RoundToInt(Mathf.Lerp(from, to, t / _animationSeconds)), maxValue);
            yield return null;
        }
        SetFill(to, maxValue);
    }
}
