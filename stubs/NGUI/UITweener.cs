// Stand-in for NGUI's tweens UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale and AnimationOrTween.Direction (not the real NGUI).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }
}

// Plays once from the current factor toward 1 (Forward) or 0 (Reverse) on the simulated clock, then disables itself and runs onFinished.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public AnimationOrTween.Direction direction { get; set; } = AnimationOrTween.Direction.Forward;

    float mFactor;
    bool mStarted;
    float mStartTime;

    // Tweens start disabled (views and AddComponent alike); the game starts them with Play*.
    protected UITweener()
    {
        enabled = false;
    }

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    bool Reversed
    {
        get { return direction == AnimationOrTween.Direction.Reverse; }
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        direction = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = Reversed ? 1f : 0f;
        Sample();
    }

    void Update()
    {
        float delta = Time.deltaTime;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime)
        {
            return;
        }
        // Like NGUI, it ends on the frame the factor passes its end, not on the frame that reaches it.
        float step = duration > 0f ? delta / duration : 1f;
        mFactor += Reversed ? -step : step;
        bool finished = duration <= 0f || mFactor > 1f || mFactor < 0f;
        mFactor = Mathf.Clamp01(mFactor);
        Sample();
        if (finished)
        {
            mStarted = false;
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Sample()
    {
        OnUpdate(mFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = Mathf.Lerp(from, to, factor);
        }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }
}
