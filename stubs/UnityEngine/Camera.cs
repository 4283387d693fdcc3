// Stand-in for the Unity engine's Camera, Collider/BoxCollider and Animation components (not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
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
        public string name;
        public float time;
    }

    // Plays nothing: it keeps which clip was asked for and each clip's time.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public string clipName { get; private set; }
        public bool isPlaying { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    states[name] = state = new AnimationState { name = name };
                }
                return state;
            }
        }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public bool Play(string animation)
        {
            clipName = animation;
            return Play();
        }

        public void Stop()
        {
            isPlaying = false;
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
