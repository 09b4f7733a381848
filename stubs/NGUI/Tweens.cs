// Stand-in for the NGUI library (modified copy): UITweener and the alpha/position/scale/rotation/colour tweens, UIPlayTween.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public bool steeperCurves;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime, mElapsed;
    protected float mFactor;
    float mDirection = 1f;

    public float amountPerDelta => duration > 0f ? 1f / duration : 1000f;
    public float tweenFactor { get => mFactor; set => mFactor = Mathf.Clamp01(value); }
    public float direction => mDirection;

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        if (!enabled) return;
        float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        mElapsed += dt;
        if (!mStarted) { mStarted = true; mStartTime = mElapsed; dt = 0f; }
        if (mElapsed < mStartTime + delay) return;
        mFactor += amountPerDelta * dt * mDirection;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mDirection = -1f; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
            mFactor = Mathf.Clamp01(mFactor);
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                var before = current;
                current = this;
                try { EventDelegate.Execute(onFinished); }
                finally { current = before; }
            }
        }
        else Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);
    public void SetOnFinished(EventDelegate del) => EventDelegate.Set(onFinished, del);
    public void AddOnFinished(EventDelegate.Callback del) => EventDelegate.Add(onFinished, del);
    public void AddOnFinished(EventDelegate del) => EventDelegate.Add(onFinished, del);
    public void RemoveOnFinished(EventDelegate del) => onFinished.Remove(del);

    public void Sample(float factor, bool isFinished)
    {
        float v = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: v = 1f - Mathf.Cos(v * Mathf.PI * 0.5f); break;
            case Method.EaseOut: v = Mathf.Sin(v * Mathf.PI * 0.5f); break;
            case Method.EaseInOut: v = 0.5f - 0.5f * Mathf.Cos(v * Mathf.PI); break;
            case Method.BounceIn: v = 1f - Bounce(1f - v); break;
            case Method.BounceOut: v = Bounce(v); break;
        }
        // animationCurve and steeperCurves are ignored in this stub: NGUI passes the eased value
        // through animationCurve.Evaluate when a curve is set, and makes the EaseIn and EaseOut
        // shapes steeper when steeperCurves is on.
        OnUpdate(v, isFinished);
    }
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
    }

    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!forward && mFactor == 0f && style == Style.Once) mFactor = 1f;
        if (forward && mFactor == 1f && style == Style.Once) mFactor = 0f;
        enabled = true;
        Update();
    }
    public void Toggle() { mDirection = -mDirection; enabled = true; }
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var comp = NGUITools.Find<T>(go);
        if (comp == null) comp = go.AddComponent<T>();
        // NGUI's Begin clears onFinished and resets delay and animationCurve. This stub does none
        // of that, so onFinished handlers and a delay left from an earlier use of the same
        // component stay in effect.
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    UIRect mRect;
    UIRect Rect => mRect != null ? mRect : (mRect = (UIRect)NGUITools.Find<UIWidget>(gameObject) ?? NGUITools.Find<UIPanel>(gameObject));
    public float value { get => Rect != null ? Rect.alpha : 1f; set { if (Rect != null) Rect.alpha = value; } }
    protected override void OnUpdate(float f, bool fin) { value = Mathf.Lerp(from, to, f); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var c = Begin<TweenAlpha>(go, duration);
        c.from = c.value;
        c.to = alpha;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;
    public Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }
    protected override void OnUpdate(float f, bool fin) { value = from * (1f - f) + to * f; }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => Begin(go, duration, pos, false);
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        var c = Begin<TweenPosition>(go, duration);
        c.worldSpace = worldSpace;
        c.from = c.value;
        c.to = pos;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void OnUpdate(float f, bool fin) { value = from * (1f - f) + to * f; }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var c = Begin<TweenScale>(go, duration);
        c.from = c.value;
        c.to = scale;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { get => transform.localRotation; set => transform.localRotation = value; }
    protected override void OnUpdate(float f, bool fin) { value = Quaternion.Euler(from * (1f - f) + to * f); }
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        var c = Begin<TweenRotation>(go, duration);
        c.from = c.value.eulerAngles;
        c.to = rot.eulerAngles;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    UIWidget mWidget;
    /// <summary>
    /// This stub tints only a UIWidget. NGUI's TweenColor can also drive the colour of a Light, a
    /// SpriteRenderer or a renderer's material.
    /// </summary>
    UIWidget Widget => mWidget != null ? mWidget : (mWidget = NGUITools.Find<UIWidget>(gameObject));
    public Color value { get => Widget != null ? Widget.color : Color.white; set { if (Widget != null) Widget.color = value; } }
    protected override void OnUpdate(float f, bool fin) { value = Color.Lerp(from, to, f); }
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var c = Begin<TweenColor>(go, duration);
        c.from = c.value;
        c.to = color;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

// Plays the tweens of a target (and its children) and reports when all of them finished.
public class UIPlayTween : MonoBehaviour
{
    public static UIPlayTween current;
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    public bool resetOnPlay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    int mActive;

    public void Play(bool forward)
    {
        var go = tweenTarget != null ? tweenTarget : gameObject;
        var tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        mActive = 0;
        foreach (var tw in tweens)
        {
            if (tw == null || tw.tweenGroup != tweenGroup) continue;
            mActive++;
            if (resetOnPlay) tw.ResetToBeginning();
            EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
            tw.Play(forward);
        }
        if (mActive == 0) Done();
    }
    void OnTweenFinished() { if (--mActive == 0) Done(); }
    void Done()
    {
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }
}
