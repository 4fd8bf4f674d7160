// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world position, rotation, scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException in this stub, where
        /// Unity throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores rotation. Under a rotated parent with
            // uneven scale this differs from Unity, which derives lossyScale from the world
            // matrix.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Rotate(Vector3 eulers)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(eulers);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (object)p == (object)m_parent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = m_gameObject.activeInHierarchy;
            bool wasInScene = m_gameObject.InScene;

            if (m_parent != null) Host.RemoveRef(m_parent.children, this);
            else Host.RemoveRoot(m_gameObject);
            m_parent = p;
            if (p != null) p.children.Add(this);
            else Host.AddRoot(m_gameObject);

            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != m_gameObject.activeInHierarchy || wasInScene != m_gameObject.InScene)
                Host.RefreshTree(m_gameObject);
        }

        public void SetAsLastSibling()
        {
            if (m_parent == null) { Host.RemoveRoot(m_gameObject); Host.AddRoot(m_gameObject); return; }
            Host.RemoveRef(m_parent.children, this);
            m_parent.children.Add(this);
        }

        // Relative path of child names, e.g. "Content/btn_close"; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (!c.destroyed && c.m_gameObject.name == part) { next = c; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        // AddComponent<RectTransform>: a RectTransform takes the plain Transform's place.
        internal static RectTransform ReplaceWithRect(Transform old)
        {
            RectTransform rt = new RectTransform();
            rt.m_gameObject = old.m_gameObject;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            rt.children = old.children;
            foreach (Transform c in rt.children) c.m_parent = rt;
            if (old.m_parent != null)
            {
                int i = Host.IndexOfRef(old.m_parent.children, old);
                old.m_parent.children[i] = rt;
            }
            old.m_gameObject.components[0] = rt;
            old.children = new List<Transform>();
            old.m_parent = null;
            old.destroyed = true;
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        // Anchors are taken as meeting at the parent's pivot, so anchoredPosition is localPosition's x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }
    }
}
