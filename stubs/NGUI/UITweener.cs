// Stand-in for NGUI's tweens UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale, UIPlayTween and AnimationOrTween's
// Direction, Trigger and DisableCondition (not the real NGUI).
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Forward = 1
    }

    public enum Trigger
    {
        OnClick,
        OnActivate
    }

    public enum DisableCondition
    {
        DisableOnReverse = -1,
        DoNotDisable = 0,
        DisableOnForward = 1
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
    double mStartTime;

    // Tweens start disabled (views and AddComponent alike); the game starts them with Play*.
    protected UITweener()
    {
        enabled = false;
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
        OnUpdate(mFactor);
    }

    void Update()
    {
        float delta = Engine.FrameTime;
        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = Engine.Clock + delay;
        }
        if (Engine.Clock < mStartTime)
        {
            return;
        }
        // Like NGUI, it ends on the frame the factor passes its end, not on the frame that reaches it.
        float step = duration > 0f ? delta / duration : 1f;
        mFactor += Reversed ? -step : step;
        bool finished = duration <= 0f || mFactor > 1f || mFactor < 0f;
        mFactor = Mathf.Clamp01(mFactor);
        OnUpdate(mFactor);
        if (finished)
        {
            mStarted = false;
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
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
    public float from;
    public float to;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from;
    public Color to;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().color = Color.Lerp(from, to, factor);
    }
}

// Plays its object's tweens forward when its trigger is OnActivate and the object is enabled; with DisableOnForward the object is deactivated when they end.
public class UIPlayTween : MonoBehaviour
{
    public AnimationOrTween.Trigger trigger = AnimationOrTween.Trigger.OnClick;
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

    void OnEnable()
    {
        if (trigger == AnimationOrTween.Trigger.OnActivate)
        {
            Play();
        }
    }

    void Play()
    {
        foreach (UITweener tween in gameObject.GetComponents<UITweener>())
        {
            tween.direction = AnimationOrTween.Direction.Forward;
            tween.ResetToBeginning();
            EventDelegate.Set(tween.onFinished, delegate
            {
                if (disableWhenFinished == AnimationOrTween.DisableCondition.DisableOnForward)
                {
                    gameObject.SetActive(false);
                }
            });
            tween.PlayForward();
        }
    }
}
