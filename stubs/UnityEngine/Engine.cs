// Stand-in for the Unity player loop (not the real engine): the frame loop, messages and coroutines that hosts and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static List<GameObject> Roots = new List<GameObject>();
        public static bool QuitRequested;

        internal static int FrameCount;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Simulated seconds since start: exactly FrameTime per frame.
        internal static double Clock
        {
            get { return FrameCount * 0.02; }
        }

        public static void Reset()
        {
            foreach (GameObject g in Roots.ToArray())
            {
                Object.Destroy(g);
            }
            Roots.Clear();
            coroutines.Clear();
            FrameCount = 0;
            QuitRequested = false;
            Application.Reset();
            PlayerPrefs.Drop();
            Random.InitState(0);
            Localization.Drop();
        }

        // One frame: Start for new behaviours, FixedUpdate, Update, coroutines, then the clock advances.
        public static void Step()
        {
            // Each frame gets exactly one FixedUpdate and no LateUpdate, unlike Unity, which runs
            // FixedUpdate per fixed timestep and sends LateUpdate after Update.
            List<MonoBehaviour> list = ActiveBehaviours();
            foreach (MonoBehaviour b in list)
            {
                Begin(b);
            }
            Phase(list, "FixedUpdate");
            Phase(list, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            FrameCount++;
        }

        public static void Run(float seconds)
        {
            double end = Clock + seconds - 1e-6;
            while (Clock < end)
            {
                Step();
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                Send(b, "OnApplicationPause", paused);
            }
        }

        // OnApplicationQuit is delivered; the PlayerPrefs file is written.
        public static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                Send(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // Sends OnClick to the behaviours of an active object.
        public static bool Click(string path)
        {
            GameObject g = GameObject.Find(path);
            if (g == null)
            {
                return false;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Send(b, "OnClick");
                }
            }
            return true;
        }

        static void Phase(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour b in list)
            {
                if (Live(b))
                {
                    Begin(b);
                    Send(b, message);
                }
            }
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void Begin(MonoBehaviour b)
        {
            if (!b.started && Live(b))
            {
                Wake(b);
                b.started = true;
                Send(b, "Start");
            }
        }

        internal static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in Roots.ToArray())
            {
                GameObject.Collect(root, false, list);
            }
            return list;
        }

        // Awake once, the first time the object is active in the scene.
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        internal static void Activated(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                // OnEnable also goes to behaviours whose enabled is false, unlike Unity, which
                // sends it only to enabled ones.
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Wake(b);
                    Send(b, "OnEnable");
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Activated(child.gameObject);
            }
        }

        // Calls a message method (any visibility, found by reflection); exceptions are logged like Unity does.
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = b.GetType(); found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = found;
            }
            try
            {
                found?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs a coroutine to its next yield; whatever it yields (null, 0, WaitForEndOfFrame, an AsyncOperation) waits for the next frame.
        static void Advance(Coroutine co)
        {
            // A yielded WaitForSeconds or nested coroutine also resumes next frame here, whereas
            // Unity waits out the seconds or the inner coroutine.
            if (co.done || FrameCount < co.readyFrame)
            {
                return;
            }
            co.readyFrame = FrameCount + 1;
            try
            {
                co.done = !co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
            }
        }
    }
}
