// Stand-in for the Unity engine's Object (not the real engine): names, Instantiate, Destroy, null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string mName;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // Deep copy of the GameObject hierarchy (of a GameObject or of a Component's object); the copy becomes a scene root.
        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                return (Object)original.MemberwiseClone();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            Engine.Roots.Add(copy);
            if (copy.activeInHierarchy)
            {
                Engine.Activated(copy);
            }
            return original is Component ? (Object)map[original] : copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false);
            g.mActiveSelf = src.activeSelf;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            g.transform.localRotation = src.transform.localRotation;
            if (parent != null)
            {
                g.transform.mParent = parent;
                parent.children.Add(g.transform);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = g;
                    g.components.Add(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in src.transform.children)
            {
                CopyTree(child.gameObject, g.transform, map);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    // Other collections (dictionaries, sets...) keep the copy's own fresh value, as Unity doesn't copy them.
                    if (!(value is IEnumerable) || value is string || value is Array || IsList(value))
                    {
                        f.SetValue(to, Remap(value, map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).mEnabled = b.mEnabled;
            }
        }

        // References into the copied hierarchy point to the copies; lists and arrays are new containers.
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (IsList(value))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        static bool IsList(object value)
        {
            return value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>);
        }

        // Takes effect at once: OnDisable/OnDestroy run, the object leaves the scene and compares equal to null.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject g)
            {
                bool wasActive = g.activeInHierarchy;
                Transform parent = g.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(g.transform);
                    g.transform.mParent = null;
                }
                else
                {
                    Engine.Roots.Remove(g);
                }
                DestroyTree(g, wasActive);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }

        // The first component of type T on an active scene object.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.ActiveComponents())
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return null;
        }

        static void DestroyTree(GameObject g, bool wasActive)
        {
            foreach (Component c in g.components.ToArray())
            {
                DestroyComponent(c, wasActive);
            }
            g.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray())
            {
                DestroyTree(child.gameObject, wasActive && child.gameObject.activeSelf);
            }
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (wasActive && b.enabled)
                {
                    Engine.Send(b, "OnDisable");
                }
                Engine.Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
