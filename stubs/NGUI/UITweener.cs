// Stand-in for NGUI's UITweener and the tweens the game uses (TweenAlpha, TweenPosition, TweenScale, TweenRotation):
// the factor advances each frame by the elapsed real time over duration, and onFinished runs when a play ends.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted = false;
    float mStartTime = 0f;
    float mDuration = 0f;
    float mAmountPerDelta = 1000f;
    float mFactor = 0f;

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    void Update()
    {
        // Time here is always real, unscaled time; NGUI uses scaled time when the tweener's
        // ignoreTimeScale is off.
        float delta = Time.unscaledDeltaTime;
        float time = Time.realtimeSinceStartup;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;

        // Only the play-once style exists here; NGUI's Loop and PingPong styles wrap or bounce the
        // factor instead of finishing.
        if (duration == 0f || mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            EventDelegate.Execute(onFinished);
            // Stays enabled when a callback turned it round or rewound it.
            if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
                enabled = false;
        }
        else Sample(mFactor);
    }

    /// <summary>
    /// The factor reaches OnUpdate only clamped; NGUI first reshapes it by the tween's method and
    /// animation curve.
    /// </summary>
    public void Sample(float factor) { OnUpdate(Mathf.Clamp01(factor)); }

    protected abstract void OnUpdate(float factor);

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    // Rewinds to the start of the current direction and samples it; the tween plays again from there.
    public void Reset()
    {
        mStarted = false;
        mFactor = (amountPerDelta < 0f) ? 1f : 0f;
        Sample(mFactor);
    }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.enabled = true;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    UIRect mRect;

    UIRect cachedRect
    {
        get
        {
            if (mRect == null)
            {
                mRect = GetComponent<UIRect>();
                if (mRect == null) mRect = GetComponentInChildren<UIWidget>();
            }
            return mRect;
        }
    }

    public float alpha
    {
        get { return cachedRect != null ? cachedRect.alpha : 0f; }
        set { if (cachedRect != null) cachedRect.alpha = value; }
    }

    protected override void OnUpdate(float factor) { alpha = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }
}
