// Stand-in for LeanTween's LTDescr (LeanTween not available here): one running tween and its chained settings.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Move,
        MoveLocal,
        MoveLocalX,
        MoveLocalY,
        MoveY,
        MoveSpline,
        RotateLocal,
        RotateY,
        RotateZ,
        Scale,
        Color,
    }

    public int id;
    /// <summary>The ease curve.</summary>
    public LeanTweenType tweenType = LeanTweenType.linear;

    internal GameObject target;
    internal Kind kind;
    internal Vector3 from;
    internal Vector3 to;
    internal Color fromColor;
    internal Color toColor;
    internal LTSpline spline;
    internal float duration;
    internal float delay;
    internal float passed;
    internal float speed = -1f;
    internal bool ignoreTimeScale;
    internal bool orientToPath;
    internal bool pingPong;
    internal bool started;
    internal bool done;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    /// <summary>Runs on real time, so it goes on while the game is paused.</summary>
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }

    /// <summary>Units per second: the duration becomes the distance over the speed when the tween starts.</summary>
    public LTDescr setSpeed(float speed) { this.speed = speed; return this; }

    /// <summary>On a spline, the object faces along the path.</summary>
    public LTDescr setOrientToPath(bool doesOrient) { orientToPath = doesOrient; return this; }

    /// <summary>pingPong goes back and forth until cancelled.</summary>
    public LTDescr setLoopType(LeanTweenType loopType) { pingPong = loopType == LeanTweenType.pingPong; return this; }

    /// <summary>
    /// Takes the start value from the object, when the tween starts (after its delay).
    /// </summary>
    internal void Init()
    {
        started = true;
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Move: from = t.position; break;
            case Kind.MoveLocal: from = t.localPosition; break;
            case Kind.MoveLocalX: from = new Vector3(t.localPosition.x, 0f, 0f); break;
            case Kind.MoveLocalY: from = new Vector3(t.localPosition.y, 0f, 0f); break;
            case Kind.MoveY: from = new Vector3(t.position.y, 0f, 0f); break;
            case Kind.RotateLocal: from = t.localEulerAngles; break;
            case Kind.RotateY: from = new Vector3(t.eulerAngles.y, 0f, 0f); break;
            case Kind.RotateZ: from = new Vector3(t.eulerAngles.z, 0f, 0f); break;
            case Kind.Scale: from = t.localScale; break;
            case Kind.Color:
                // Only a SpriteRenderer is read here, so without one from equals to and nothing
                // changes; LeanTween instead falls back to the renderer's material colour.
                SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
                fromColor = null != sr ? sr.color : toColor;
                break;
        }
        if (kind == Kind.RotateLocal || kind == Kind.RotateY || kind == Kind.RotateZ)
        {
            // Each angle turns the short way round.
            to = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
        }
        // A spline tween keeps from and to at zero here, so a speed gives duration 0 and the tween
        // ends at once; LeanTween divides the spline's length by the speed.
        if (speed > 0f)
        {
            duration = Vector3.Distance(from, to) / speed;
        }
    }

    /// <summary>
    /// Applies the value at this part of the tween (0 start, 1 end) after easing.
    /// </summary>
    internal void Apply(float ratio)
    {
        float e = Ease(tweenType, ratio);
        Transform t = target.transform;
        Vector3 v = from + (to - from) * e;
        switch (kind)
        {
            case Kind.Move: t.position = v; break;
            case Kind.MoveLocal: t.localPosition = v; break;
            case Kind.MoveLocalX: t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z); break;
            case Kind.MoveLocalY: t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z); break;
            case Kind.MoveY: t.position = new Vector3(t.position.x, v.x, t.position.z); break;
            case Kind.MoveSpline:
                if (orientToPath) spline.place(t, e);
                else t.position = spline.point(e);
                break;
            case Kind.RotateLocal: t.localEulerAngles = v; break;
            case Kind.RotateY: t.eulerAngles = new Vector3(t.eulerAngles.x, v.x, t.eulerAngles.z); break;
            case Kind.RotateZ: t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, v.x); break;
            case Kind.Scale: t.localScale = v; break;
            case Kind.Color:
                SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
                if (null != sr) sr.color = Color.LerpUnclamped(fromColor, toColor, e);
                break;
        }
    }

    static float ClosestAngle(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        else if (d < -180f) d += 360f;
        return from + d;
    }

    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutCubic:
                t -= 1f;
                return t * t * t + 1f;
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutBack:
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            default:
                return t;
        }
    }
}
