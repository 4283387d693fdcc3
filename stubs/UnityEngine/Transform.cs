// Stand-in for the Unity engine's Transform (not the real engine): hierarchy plus position/scale; rotation is not composed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; }

        // Setting the parent keeps the local values; a root leaves Engine.Roots, a detached object becomes a root.
        public Transform parent
        {
            get { return mParent; }
            // Unity's parent setter keeps the world position and adjusts the local values instead.
            set
            {
                bool was = gameObject.activeInHierarchy;
                if (mParent != null)
                {
                    mParent.children.Remove(this);
                }
                else
                {
                    Engine.Roots.Remove(gameObject);
                }
                mParent = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                else
                {
                    Engine.Roots.Add(gameObject);
                }
                if (!was)
                {
                    Engine.Activated(gameObject);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        // A child by name, or a path "a/b" of children; inactive objects included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // Unlike Unity, no parent rotation is applied: localPosition is only scaled by the
            // parents' scales and added to the parent's position.
            get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
            set
            {
                if (mParent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = mParent.lossyScale, d = value - mParent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
        }
    }
}
