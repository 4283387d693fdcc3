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

        public virtual string name { get; set; }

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

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // Deep copy of a GameObject hierarchy; the copy becomes a scene root.
        public static Object Instantiate(Object original)
        {
            // Any Object other than a GameObject fails this cast, whereas Unity's Instantiate also
            // clones a component with its GameObject and returns the copied component.
            var src = (GameObject)original;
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
            Engine.Activated(copy);
            return copy;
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

        // Field values are copied, references into the copied hierarchy pointing to the copies; collections
        // keep the copy's own fresh value (the game copies none that holds anything).
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, private ones included, whereas Unity copies only
                // serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is string || !(value is IEnumerable))
                    {
                        f.SetValue(to, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                    }
                }
            }
            if (from is MonoBehaviour b)
            {
                ((MonoBehaviour)to).enabled = b.enabled;
            }
        }

        // Takes effect at once: OnDestroy runs, the object leaves the scene and compares equal to null.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            // Unity defers this until the end of the current frame; here it finishes before
            // Destroy returns.
            if (obj is GameObject g)
            {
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
                DestroyTree(g);
            }
            else
            {
                var c = (Component)obj;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                DestroyComponent(c);
            }
            g.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static void DestroyComponent(Component c)
        {
            // No OnDisable precedes OnDestroy here, unlike Unity.
            if (c is MonoBehaviour b && b.awoken)
            {
                Engine.Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
