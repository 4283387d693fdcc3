// Stand-in for the Unity engine's Camera, Collider/BoxCollider and Animation components (not the real engine).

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

    // Plays nothing; a clip's state takes a time that nothing reads.
    public class Animation : Component
    {
        public AnimationState this[string name]
        {
            get { return new AnimationState(); }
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
        }

        public void Sample()
        {
        }
    }
}
