// Stand-in for LeanTween (not available here): starts tweens, and as the hidden "~LeanTween" object runs them each frame.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween driver;
    static int lastId = 0;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.Move, to, time); }

    public static LTDescr move(GameObject gameObject, LTSpline to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.MoveSpline, Vector3.zero, time);
        d.spline = to;
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocal, to, time); }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time); }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0f, 0f), time); }

    public static LTDescr moveY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveY, new Vector3(to, 0f, 0f), time); }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.RotateLocal, to, time); }

    public static LTDescr rotateY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.RotateY, new Vector3(to, 0f, 0f), time); }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.RotateZ, new Vector3(to, 0f, 0f), time); }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.Scale, to, time); }

    /// <summary>
    /// Tweens the colour of the object's SpriteRenderer.
    /// </summary>
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.Color, Vector3.zero, time);
        d.toColor = to;
        return d;
    }

    /// <summary>
    /// Stops every tween of the object, without their onComplete.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (ReferenceEquals(d.target, gameObject))
            {
                Remove(d);
            }
        }
    }

    /// <summary>
    /// Stops the tween of that id, without its onComplete.
    /// </summary>
    public static void cancel(int uniqueId)
    {
        LTDescr d = tweens.Find(t => t.id == uniqueId);
        if (null != d)
        {
            Remove(d);
        }
    }

    public static bool isTweening(int uniqueId)
    {
        return tweens.Exists(t => t.id == uniqueId);
    }

    static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (null == driver)
        {
            // First use, or the driver went with an engine reset: tweens left from before are dropped.
            tweens.Clear();
            GameObject go = new GameObject("~LeanTween");
            go.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr();
        d.id = ++lastId;
        d.target = gameObject;
        d.kind = kind;
        d.to = to;
        d.duration = time;
        tweens.Add(d);
        return d;
    }

    static void Remove(LTDescr d)
    {
        d.done = true;
        tweens.Remove(d);
    }

    /// <summary>
    /// Moves every tween on by this frame's time (real time when it ignores time scale). A
    /// tween whose object is destroyed is dropped. At its end a tween calls onComplete, or
    /// with pingPong turns back.
    /// </summary>
    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done)
            {
                continue;
            }
            if (null == d.target)
            {
                Remove(d);
                continue;
            }
            float dt = d.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (d.delay > 0f)
            {
                d.delay -= dt;
                if (d.delay > 0f)
                {
                    continue;
                }
                dt = -d.delay;
            }
            if (!d.started)
            {
                d.Init();
            }
            d.passed += dt;
            float ratio = d.duration > 0f ? Mathf.Min(d.passed / d.duration, 1f) : 1f;
            d.Apply(ratio);
            if (ratio < 1f)
            {
                continue;
            }
            if (d.pingPong)
            {
                Vector3 v = d.from;
                d.from = d.to;
                d.to = v;
                d.passed = d.duration > 0f ? d.passed - d.duration : 0f;
                continue;
            }
            Remove(d);
            if (null != d.onComplete)
            {
                d.onComplete();
            }
        }
    }
}
