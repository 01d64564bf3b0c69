// Stand-in for NGUI's tweens: each one moves its value from "from" to "to" over its duration, after its
// delay, shaped by its curve, on unscaled time. A tween played once turns itself off when it ends and
// then runs its onFinished delegates.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Only Linear exists in this stub, and Sample ignores method; NGUI's UITweener also has easing
    /// methods such as EaseIn, EaseOut and BounceIn, applied before the curve.
    /// </summary>
    public enum Method
    {
        Linear,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;
    float direction = 1f;
    float delayLeft;

    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
            tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.delay = delay;
        tween.style = Style.Once;
        tween.direction = 1f;
        tween.factor = 0f;
        tween.delayLeft = delay;
        tween.enabled = true;
        return tween;
    }

    public void AddOnFinished(EventDelegate del) { onFinished.Add(del); }

    public void ResetToBeginning()
    {
        factor = direction > 0f ? 0f : 1f;
        delayLeft = delay;
        Sample();
    }

    public void PlayForward() { Play(true); }

    public void Play(bool forward = true)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    void Update()
    {
        // This stub always uses unscaled time; NGUI's UITweener has an ignoreTimeScale field that
        // lets a tween follow Time.timeScale instead.
        float dt = Time.unscaledDeltaTime;
        if (delayLeft > 0f)
        {
            delayLeft -= dt;
            if (delayLeft > 0f)
                return;
        }
        factor += (duration > 0f ? dt / duration : 1f) * direction;
        bool finished = false;
        if (style == Style.Loop)
        {
            if (factor > 1f)
                factor -= 1f;
        }
        else if (style == Style.PingPong)
        {
            if (factor > 1f || factor < 0f)
            {
                factor = factor > 1f ? 2f - factor : -factor;
                direction = -direction;
            }
        }
        else if (factor >= 1f || factor <= 0f)
        {
            factor = Mathf.Clamp01(factor);
            finished = true;
        }
        Sample();
        if (finished)
        {
            enabled = false;
            foreach (EventDelegate del in onFinished.ToArray())
                del.Execute();
        }
    }

    void Sample()
    {
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
    }

    protected abstract void OnUpdate(float value);

    protected static float Mix(float from, float to, float value) { return from + (to - from) * value; }

    protected static Vector3 Mix(Vector3 from, Vector3 to, float value) { return from + (to - from) * value; }
}

/// <summary>Fades the widget on its own object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration, delay);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.alpha : 1f;
        tween.to = alpha;
        return tween;
    }

    protected override void OnUpdate(float value)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = Mix(from, to, value);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float value) { transform.localPosition = Mix(from, to, value); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }

    protected override void OnUpdate(float value) { transform.localScale = Mix(from, to, value); }
}

/// <summary>Turns between two sets of Euler angles, or along the shorter arc when quaternionLerp is on.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool quaternionLerp;

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation tween = Begin<TweenRotation>(go, duration);
        tween.from = go.transform.localEulerAngles;
        tween.to = rot.eulerAngles;
        return tween;
    }

    protected override void OnUpdate(float value)
    {
        transform.localRotation = quaternionLerp
            ? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), value)
            : Quaternion.Euler(Mix(from, to, value));
    }
}
