// Stand-in for the Unity engine: GameObject (components, activation, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Transform is always components[0].
        internal List<Component> components = new List<Component>();
        internal bool m_active = true;
        internal bool dontDestroyOnLoad;
        // Prefab/asset objects are outside the scene: no messages, not found, survive scene loads.
        internal bool isAsset
        {
            get { return m_isAsset; }
            set
            {
                m_isAsset = value;
                if (value) Host.QuietTree(this);
            }
        }
        bool m_isAsset;

        public GameObject(string name)
        {
            m_name = name;
            Transform t = new Transform();
            t.m_gameObject = this;
            components.Add(t);
            Host.AddRoot(this);
        }

        // For clones: no transform, not registered yet.
        internal GameObject(string name, bool bare)
        {
            m_name = name;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    if (!t.m_gameObject.m_active) return false;
                    t = t.m_parent;
                }
                return true;
            }
        }

        // In the scene: neither this object nor an ancestor is an asset.
        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    if (t.m_gameObject.isAsset) return false;
                    t = t.m_parent;
                }
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform))
            {
                RectTransform existing = transform as RectTransform;
                if (existing != null) return existing;
                return Transform.ReplaceWithRect(transform);
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            }
            // An abstract type, or one with no constructor that takes no arguments, makes
            // Activator.CreateInstance throw here, while Unity's AddComponent logs an error and
            // returns null.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            components.Add(c);
            Host.RegisterComponent(c);
            Host.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        // Active objects only (this one included), depth first.
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            if (activeInHierarchy) Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.m_gameObject.m_active) Collect(child.m_gameObject, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            Transform t = transform;
            while (t != null)
            {
                if (t.m_gameObject.activeInHierarchy)
                {
                    T found = t.m_gameObject.GetComponent<T>();
                    if (found != null) return found;
                }
                t = t.m_parent;
            }
            return default(T);
        }

        // Active scene objects only. "/a/b" starts at a root; "a/b" matches the tail of any path.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = (rooted ? name.Substring(1) : name).Split('/');
            foreach (GameObject go in Host.LiveObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (Matches(go.transform, parts, rooted)) return go;
            }
            return null;
        }

        static bool Matches(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_gameObject.name != parts[i]) return false;
                t = t.m_parent;
            }
            return !rooted || t == null;
        }
    }
}
