// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (engine host, not rebuilt): see README.md.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return ReferenceEquals(parentT, null) ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentT, null) ? localRot : parentT.rotation * localRot; }
            set { localRot = ReferenceEquals(parentT, null) ? value : Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            // Sets only the z angle from x and y and ignores value.z; Unity uses FromToRotation
            // from up, so a z part tilts it.
            set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform root
        {
            get
            {
                Transform r = this;
                while (!ReferenceEquals(r.parentT, null))
                {
                    r = r.parentT;
                }
                return r;
            }
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public int childCount { get { return children.Count; } }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT))
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = LossyScale();
            bool was = go.activeInHierarchy;
            List<GameObject> affected = was ? go.ActiveSubtree() : null;
            if (!ReferenceEquals(parentT, null))
            {
                parentT.children.Remove(this);
            }
            parentT = parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Add(this);
                if (parent.go.isPrefab && !go.isPrefab)
                {
                    foreach (GameObject g in go.Subtree())
                    {
                        g.isPrefab = true;
                    }
                    EngineHost.dirty = true;
                }
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = ReferenceEquals(parent, null) ? Vector3.one : parent.LossyScale();
                localScl = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
            }
            bool now = go.activeInHierarchy;
            if (was && !now)
            {
                EngineHost.Deactivated(affected);
            }
            else if (!was && now)
            {
                EngineHost.Activated(go.ActiveSubtree());
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Matches direct children by whole name only; Unity also takes a path like "a/b" and walks
        /// one child per segment.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>
        /// Internal here, as is InverseTransformPoint below; Unity makes both public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = localRot * new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z) + localPos;
            return ReferenceEquals(parentT, null) ? r : parentT.TransformPoint(r);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!ReferenceEquals(parentT, null))
            {
                p = parentT.InverseTransformPoint(p);
            }
            Vector3 d = Inverse(localRot) * (p - localPos);
            return new Vector3(Div(d.x, localScl.x), Div(d.y, localScl.y), Div(d.z, localScl.z));
        }

        internal Vector3 LossyScale()
        {
            Vector3 s = localScl;
            for (Transform p = parentT; !ReferenceEquals(p, null); p = p.parentT)
            {
                s = new Vector3(s.x * p.localScl.x, s.y * p.localScl.y, s.z * p.localScl.z);
            }
            return s;
        }

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 size;

        public Vector2 anchoredPosition
        {
            // No anchors exist in this stub, so this is just local x and y; Unity measures it from
            // the anchor reference point.
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        /// <summary>
        /// Takes sizeDelta as the full size with a centred pivot; in Unity that holds only with
        /// joined anchors and pivot (0.5, 0.5).
        /// </summary>
        public Rect rect { get { return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y); } }
    }
}
