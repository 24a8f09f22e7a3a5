// Stand-in for the LeanTween library: tweens of position, scale, rotation, plain values and
// colours, and delayed calls, driven by EngineLoop's frame (LeanTween.update) on scaled time, or on
// unscaled time when asked. Only the members the game calls are here.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { easeOutBack, easeOutSine, punch }

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();
    // Tweens made without an object live on this one; it belongs to no scene, so they outlive scene changes.
    static readonly GameObject holder = new GameObject("LeanTween", false, false);
    static int maxTweens = 400;
    static int lastId;

    public static void init() => init(400);
    public static void init(int max) => maxTweens = max;

    /// <summary>Advances every live tween by one frame; the engine calls this after Update.</summary>
    public static void update()
    {
        foreach (LTDescr d in tweens.ToArray())
            if (tweens.Contains(d))
                d.Step();
    }

    public static void cancelAll() => tweens.Clear();
    public static void cancel(GameObject go) => tweens.RemoveAll(d => d.target == go);
    public static void cancel(RectTransform rt) => cancel(rt.gameObject);

    public static bool isTweening(GameObject go) => tweens.Exists(d => d.target == go);
    public static bool isTweening(RectTransform rt) => isTweening(rt.gameObject);
    public static bool isTweening(int id) => descr(id) != null;

    public static LTDescr descr(int id) => tweens.Find(d => d.id == id);
    public static void pause(int id) => descr(id)?.pause();
    public static void resume(int id) => descr(id)?.resume();
    public static void pauseAll() => tweens.ForEach(d => d.pause());
    public static void resumeAll() => tweens.ForEach(d => d.resume());

    public static LTSeq sequence() => new LTSeq();

    public static LTDescr value(float from, float to, float time) => value(holder, from, to, time);
    public static LTDescr value(GameObject go, Action<float> onUpdate, float from, float to, float time) => value(go, from, to, time).setOnUpdate(onUpdate);

    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        LTDescr d = Add(go, time);
        d.from = new Vector3(from, 0f, 0f);
        d.to = new Vector3(to, 0f, 0f);
        return d;
    }

    public static LTDescr value(GameObject go, Color from, Color to, float time)
    {
        LTDescr d = Add(go, time);
        d.isColor = true;
        d.fromColor = from;
        d.toColor = to;
        return d;
    }

    public static LTDescr delayedCall(float delay, Action action) => delayedCall(holder, delay, action);

    /// <summary>The call runs when the wait ends, and again at the end of every repeat.</summary>
    public static LTDescr delayedCall(GameObject go, float delay, Action action)
    {
        LTDescr d = Add(go, delay);
        d.call = action;
        return d;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Add(go, time, () => t.position, v => t.position = v, _ => to);
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time) => Add(rt.gameObject, time, () => rt.anchoredPosition, v => rt.anchoredPosition = v, _ => to);

    public static LTDescr moveX(GameObject go, float x, float time)
    {
        Transform t = go.transform;
        return Axis(go, time, () => t.position, v => t.position = v, 0, x);
    }

    public static LTDescr moveY(RectTransform rt, float y, float time) => Axis(rt.gameObject, time, () => rt.anchoredPosition, v => rt.anchoredPosition = v, 1, y);

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Add(go, time, () => t.localScale, v => t.localScale = v, _ => to);
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time) => scale(rt.gameObject, to, time);
    public static LTDescr scaleX(GameObject go, float x, float time) => ScaleAxis(go, 0, x, time);
    public static LTDescr scaleY(GameObject go, float y, float time) => ScaleAxis(go, 1, y, time);
    public static LTDescr scaleZ(GameObject go, float z, float time) => ScaleAxis(go, 2, z, time);

    /// <summary>Each target angle is taken as its equivalent closest to the current angle.</summary>
    public static LTDescr rotate(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return Add(go, time, () => t.eulerAngles, v => t.eulerAngles = v, from => new Vector3(
            from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z)));
    }

    public static LTDescr rotateY(GameObject go, float y, float time)
    {
        Transform t = go.transform;
        return Axis(go, time, () => t.localEulerAngles, v => t.localEulerAngles = v, 1, y);
    }

    static LTDescr ScaleAxis(GameObject go, int axis, float to, float time)
    {
        Transform t = go.transform;
        return Axis(go, time, () => t.localScale, v => t.localScale = v, axis, to);
    }

    /// <summary>A tween of one component: only that component is written, so tweens of the others can run alongside.</summary>
    static LTDescr Axis(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, int axis, float to) =>
        Add(go, time, get, v => set(With(get(), axis, Component(v, axis))), from => With(from, axis, to));

    static float Component(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

    static Vector3 With(Vector3 v, int axis, float value)
    {
        if (axis == 0) v.x = value;
        else if (axis == 1) v.y = value;
        else v.z = value;
        return v;
    }

    /// <summary>
    /// A new tween on go; get reads the start value when it starts, aim turns that into the end value.
    /// When the room set by init is full, the tween is refused and never runs.
    /// </summary>
    static LTDescr Add(GameObject go, float time, Func<Vector3> get = null, Action<Vector3> set = null, Func<Vector3, Vector3> aim = null)
    {
        var d = new LTDescr(++lastId, go, time, get, set, aim);
        if (tweens.Count >= maxTweens)
            Debug.Log("LeanTween error: more than " + maxTweens + " simultaneous tweens; raise the limit with LeanTween.init(max). Tween " + d + " refused.");
        else
            tweens.Add(d);
        return d;
    }
}

public class LTDescr
{
    const float Eps = 1e-4f;

    public readonly int id;
    /// <summary>Seconds run in the current cycle; set it and call updateNow to jump there.</summary>
    public float passed;

    internal readonly GameObject target;
    internal readonly float time;
    internal float delay;
    internal Vector3 from, to;
    internal Color fromColor, toColor;
    internal bool isColor;
    internal Action call;

    readonly Func<Vector3> get;
    readonly Action<Vector3> set;
    readonly Func<Vector3, Vector3> aim;
    Func<float, float> ease;
    bool started, paused, unscaled, pingPong, backward;
    int loops;
    Action onStart, onComplete;
    Action<object> onCompleteParam;
    object completeParam, updateParam;
    Action<float> onUpdateFloat;
    Action<Color> onUpdateColor;
    Action<Color, object> onUpdateColorParam;

    internal LTDescr(int id, GameObject target, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> aim)
    {
        this.id = id;
        this.target = target;
        this.time = time;
        this.get = get;
        this.set = set;
        this.aim = aim;
    }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
    public LTDescr setEase(AnimationCurve curve) { ease = curve.Evaluate; return this; }

    public LTDescr setEase(LeanTweenType type)
    {
        ease = type switch
        {
            LeanTweenType.easeOutBack => t => { float u = t - 1f; return 1f + 2.70158f * u * u * u + 1.70158f * u * u; },
            LeanTweenType.easeOutSine => t => (float)Math.Sin(t * Math.PI / 2),
            LeanTweenType.punch => t => (float)(Math.Sin(t * Math.PI * 3) * (1 - t)),
            _ => throw new ArgumentOutOfRangeException(nameof(type)),
        };
        return this;
    }

    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }

    public LTDescr setOnUpdate(Action<Color, object> onUpdate, object param = null)
    {
        onUpdateColorParam = onUpdate;
        updateParam = param ?? updateParam;
        return this;
    }

    public LTDescr setOnUpdateParam(object param) { updateParam = param; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setOnComplete(Action<object> onComplete, object param)
    {
        onCompleteParam = onComplete;
        completeParam = param;
        return this;
    }

    /// <summary>There and back without end.</summary>
    public LTDescr setLoopPingPong() => setLoopPingPong(-1);

    /// <summary>count round trips there and back (0 or less: without end), then completes at the start value.</summary>
    public LTDescr setLoopPingPong(int count)
    {
        pingPong = true;
        loops = count <= 0 ? -1 : 2 * count - 1;
        return this;
    }

    /// <summary>Restarts from the start value without end.</summary>
    public LTDescr setLoopClamp() { loops = -1; return this; }

    /// <summary>Runs count times in all (0 or less: without end), each time from the start value.</summary>
    public LTDescr setRepeat(int count) { loops = count <= 0 ? -1 : count - 1; return this; }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { unscaled = useEstimatedTime; return this; }

    public LTDescr pause() { paused = true; return this; }
    public LTDescr resume() { paused = false; return this; }

    /// <summary>Applies the tween at passed at once, starting it first if it has not started.</summary>
    public LTDescr updateNow()
    {
        if (!started)
            Begin();
        Apply();
        return this;
    }

    public override string ToString() => FormattableString.Invariant(
        $"LTDescr id:{id} target:{target.name} passed:{passed:0.###}/{time:0.###}s delay:{delay:0.###}{(paused ? " paused" : "")}");

    /// <summary>One frame: the delay first, then the cycle; a destroyed target ends the tween silently.</summary>
    internal void Step()
    {
        if (target.destroyed)
        {
            LeanTween.tweens.Remove(this);
            return;
        }
        if (paused) return;
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            delay -= dt;
            if (delay > Eps) return;
            dt = -delay > Eps ? -delay : 0f; // what is left of the frame, float noise dropped
            Begin();
            if (!LeanTween.tweens.Contains(this)) return;
        }
        passed += dt;
        if (passed >= time - Eps)
        {
            if (loops == 0)
            {
                Finish();
                return;
            }
            if (loops > 0) loops--;
            passed = Math.Max(0f, passed - time);
            backward = pingPong && !backward;
            call?.Invoke();
        }
        Apply();
    }

    void Begin()
    {
        started = true;
        delay = 0f;
        onStart?.Invoke();
        if (get != null)
        {
            from = get();
            to = aim(from);
        }
    }

    void Apply()
    {
        float t = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        if (backward) t = 1f - t;
        float k = ease == null ? t : ease(t);
        if (isColor)
        {
            Color c = k == 1f ? toColor : k == 0f ? fromColor : Color.Lerp(fromColor, toColor, k);
            onUpdateColor?.Invoke(c);
            onUpdateColorParam?.Invoke(c, updateParam);
        }
        else
        {
            Vector3 v = k == 1f ? to : k == 0f ? from : from + (to - from) * k;
            set?.Invoke(v);
            onUpdateFloat?.Invoke(v.x);
        }
    }

    void Finish()
    {
        passed = time;
        Apply();
        call?.Invoke();
        onComplete?.Invoke();
        onCompleteParam?.Invoke(completeParam);
        LeanTween.tweens.Remove(this);
    }
}

/// <summary>Tweens appended one after another: each starts when the ones before it have ended.</summary>
public class LTSeq
{
    float end;

    public LTSeq append(LTDescr tween)
    {
        tween.delay += end;
        end = tween.delay + tween.time;
        return this;
    }
}
