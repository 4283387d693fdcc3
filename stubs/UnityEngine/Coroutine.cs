// Stand-in for the Unity engine's coroutine and yield types (not the real engine); the player loop in Engine runs them.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal int readyFrame;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    // Done by the next frame, when a coroutine that yields it goes on.
    public class AsyncOperation
    {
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
