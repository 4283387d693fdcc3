// Stand-in for the Unity engine's GameObject (not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool mActiveSelf = true;

        // A new GameObject is a scene root.
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool sceneRoot)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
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

        /// <summary>
        /// Turning an object off sends no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            mActiveSelf = value;
            if (!was)
            {
                Engine.Activated(this);
            }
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
            // Only Awake is sent; Unity also sends OnEnable right away to a behaviour added to an
            // active object.
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                Engine.Wake(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            T[] all = GetComponents<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        internal static void Collect<T>(GameObject g, bool includeInactive, List<T> result)
        {
            if (includeInactive || g.mActiveSelf)
            {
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
        }

        // Unity rules: active objects only; "A/B" is a path from a root named A; a bare name searches every active object.
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                GameObject found = slash < 0 ? FindActive(root, name)
                    : root.name == name.Substring(0, slash) ? root.transform.Find(name.Substring(slash + 1))?.gameObject : null;
                if (found != null && found.activeInHierarchy)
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
