// Stand-in for LeanTween's LeanTweenType (LeanTween not available here): the ease curves and loop types.
public enum LeanTweenType
{
    notUsed,
    linear,
    easeOutCubic,
    easeInOutCubic,
    easeOutExpo,
    easeOutBack,
    easeOutElastic,
    pingPong,
}
