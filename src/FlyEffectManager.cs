using System;
using UnityEngine;

// Sprites flying over the UI (rewards to the HUD, items to the bag).
public class FlyEffectManager
{
    // Flight time of a particle whose caller gives none.
    public const float FlyTime = 1.0f;

    private static FlyEffectManager s_singleton;

    public static FlyEffectManager Singleton
    {
        get
        {
            if (s_singleton == null)
            {
                s_singleton = new FlyEffectManager();
            }
            return s_singleton;
        }
    }

    // from and to are screen positions in pixels.
    public void AddFlyEffect(EffectSprite effect, string spriteName, Vector3 from, Vector3 to, float duration, float delay, Action onArrive)
    {
        Fly(spriteName, 0, from, to, duration, delay, onArrive);
    }

    // animName is the flight curve's animation, which the stand-in does not play. Returns the
    // particle's total time.
    public float AddFlyEffect(EffectSprite effect, string spriteName, string animName, Vector2 from, Vector2 to, int depth, float delay, Action onArrive)
    {
        Fly(spriteName, depth, from, to, FlyTime, delay, onArrive);
        return delay + FlyTime;
    }

    // One particle under the UI centre anchor, moved from→to by a TweenPosition after the delay;
    // it is destroyed when it arrives, then onArrive runs.
    private void Fly(string spriteName, int depth, Vector3 from, Vector3 to, float duration, float delay, Action onArrive)
    {
        GameObject particle = new GameObject("FlyEffect");
        particle.transform.parent = GameObject.Find("NGUIRootUI/CenterAnchor").transform;
        UISprite sprite = particle.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.depth = depth;

        TweenPosition tween = particle.AddComponent<TweenPosition>();
        tween.from = ScreenToAnchor(from);
        tween.to = ScreenToAnchor(to);
        tween.duration = duration;
        tween.delay = delay;
        EventDelegate.Add(tween.onFinished, delegate()
        {
            UnityEngine.Object.Destroy(particle);
            if (onArrive != null)
            {
                onArrive();
            }
        });
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    private static Vector3 ScreenToAnchor(Vector3 screenPos)
    {
        return new Vector3(screenPos.x - Screen.width / 2f, screenPos.y - Screen.height / 2f, 0);
    }
}
