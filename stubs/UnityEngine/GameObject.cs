// Stand-in for the Unity engine's GameObject (not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool mActiveSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        // A new GameObject is a scene root.
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool sceneRoot)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (sceneRoot)
            {
                Engine.Roots.Add(this);
            }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        // Active itself, under active parents, and in the scene (loaded templates are not).
        public bool activeInHierarchy
        {
            get
            {
                if (!mActiveSelf || destroyed)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent != null ? parent.gameObject.activeInHierarchy : Engine.Roots.Contains(this);
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                Engine.Wake(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !g.mActiveSelf)
            {
                return;
            }
            foreach (Component c in g.components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            foreach (Transform child in g.transform.children)
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }

        // Calls the named method (any visibility, no arguments) on each MonoBehaviour of an active object.
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Engine.Send(b, methodName);
                }
            }
        }

        // Unity rules: active objects only; "A/B" is a path from a root named A ("/A/B" too); a bare name searches every active object.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.Roots.ToArray())
                {
                    if (root.name == rootName && root.activeInHierarchy)
                    {
                        Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                GameObject found = FindActive(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindActive(GameObject g, string name)
        {
            if (!g.mActiveSelf)
            {
                return null;
            }
            if (g.name == name)
            {
                return g;
            }
            foreach (Transform child in g.transform.children)
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
