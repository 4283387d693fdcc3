// Stand-in for the Unity engine's Camera, Collider/BoxCollider and Animation components (not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class AnimationState
    {
        public float time;
    }

    // Plays nothing: it keeps each clip's time.
    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    states[name] = state = new AnimationState();
                }
                return state;
            }
        }

        public void Play()
        {
        }

        public void Play(string animation)
        {
        }

        public void Stop()
        {
        }

        public void Rewind()
        {
            foreach (AnimationState state in states.Values)
            {
                state.time = 0;
            }
        }

        public void Sample()
        {
        }
    }
}
