// Stand-in for Unity's Transform and RectTransform (UnityEngine): a parent/child tree with local
// and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

        internal Transform root { get { return parentValue == null ? this : parentValue.root; } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == parentValue) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentValue != null) parentValue.children.Remove(this);
            else Engine.roots.Remove(go);
            parentValue = p;
            if (p != null) p.children.Add(this);
            else if (!go.isPrefab) Engine.roots.Add(go);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            var ps = p == null ? Vector3.one : p.lossyScale;
            lscale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Quaternion localRotation { get { return lrot; } set { lrot = value.normalized; } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }

        internal Vector3 lossyScale
        {
            get { return parentValue == null ? lscale : Vector3.Scale(parentValue.lossyScale, lscale); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? lpos : parentValue.TransformPoint(lpos); }
            set { lpos = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? lrot : parentValue.rotation * lrot; }
            set { lrot = (parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value).normalized; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        /// <summary>
        /// This enumerates a copy of the child list taken at the call, so children added or removed
        /// during a foreach are not seen. Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        internal Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The size here is sizeDelta alone, with anchors playing no part; in Unity that holds only
        /// when the anchors meet at one point. The defaults give (-50, -50, 100, 100).
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
    }
}
