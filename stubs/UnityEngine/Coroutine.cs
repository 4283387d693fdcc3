// Stand-in for the Unity engine's coroutine and yield types (not the real engine); the player loop in Engine runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal double readyTime;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Waits on the simulated clock.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Completes on the frame after it was created.
    public class AsyncOperation : YieldInstruction
    {
        readonly int startFrame = Engine.FrameCount;

        public bool isDone
        {
            get { return Engine.FrameCount > startFrame; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return new AsyncOperation();
        }
    }
}
