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
        public static Exception LastException;

        internal static int FrameCount;
        static bool quitDelivered;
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
            quitDelivered = false;
            LastException = null;
            Application.Reset();
            Screen.Reset();
            SystemInfo.Reset();
            PlayerPrefs.Drop();
            Random.InitState(0);
            Localization.Drop();
        }

        // One frame: Start for new behaviours, FixedUpdate, Update, coroutines, LateUpdate, then the clock advances.
        public static void Step()
        {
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
            Phase(list, "LateUpdate");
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

        // OnApplicationQuit is delivered once; the PlayerPrefs file is written.
        public static void Quit()
        {
            QuitRequested = true;
            if (!quitDelivered)
            {
                quitDelivered = true;
                foreach (MonoBehaviour b in ActiveBehaviours())
                {
                    Send(b, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        public static bool Click(string path)
        {
            GameObject g = GameObject.Find(path);
            if (g == null || !g.activeInHierarchy)
            {
                return false;
            }
            g.SendMessage("OnClick");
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
            return !b.destroyed && b.mEnabled && b.gameObject.activeInHierarchy;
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

        internal static List<Component> ActiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject root in Roots.ToArray())
            {
                Collect(root, list);
            }
            return list;
        }

        internal static List<MonoBehaviour> ActiveBehaviours()
        {
            return ActiveComponents().FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c);
        }

        static void Collect(GameObject g, List<Component> list)
        {
            if (g.mActiveSelf)
            {
                list.AddRange(g.components);
                foreach (Transform child in g.transform.children)
                {
                    Collect(child.gameObject, list);
                }
            }
        }

        // Awake once (the first time the object is active in the scene), then OnEnable when enabled.
        internal static void Wake(MonoBehaviour b)
        {
            if (b.awoken)
            {
                return;
            }
            b.awoken = true;
            Send(b, "Awake");
            if (b.mEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now && !wasActive)
            {
                Activated(g);
            }
            else if (wasActive && !now)
            {
                Deactivated(g);
            }
        }

        internal static void Activated(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed && g.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        Wake(b);
                    }
                    else if (b.mEnabled)
                    {
                        Send(b, "OnEnable");
                    }
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (child.gameObject.mActiveSelf)
                {
                    Activated(child.gameObject);
                }
            }
        }

        static void Deactivated(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && b.mEnabled && !b.destroyed)
                {
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (child.gameObject.mActiveSelf)
                {
                    Deactivated(child.gameObject);
                }
            }
        }

        // Calls a message method (any visibility, found by reflection); exceptions are logged like Unity does.
        internal static bool Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        static void Fail(Exception e)
        {
            LastException = e;
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (routine == null || co.routine == routine))
                {
                    co.done = true;
                }
            }
        }

        // Runs a coroutine until it yields something it must wait for (at least the next frame).
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    return;
                }
                if (FrameCount < co.readyFrame || Clock < co.readyTime - 1e-6
                    || co.wait is Coroutine c && !c.done || co.wait is AsyncOperation a && !a.isDone)
                {
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Fail(e);
                    co.done = true;
                    return;
                }
                co.wait = null;
                co.readyTime = 0;
                if (!moved)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                }
                else if (y is Coroutine || y is AsyncOperation)
                {
                    co.wait = y;
                }
                else
                {
                    co.readyFrame = FrameCount + 1;
                    if (y is WaitForSeconds w)
                    {
                        co.readyTime = Clock + w.seconds;
                    }
                }
            }
        }
    }
}
