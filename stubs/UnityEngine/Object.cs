// Stand-in for the Unity engine: UnityEngine.Object (names, Unity's null, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string m_name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        // Instantiate of an asset that is not a GameObject (Sprite, Texture, Material...).
        internal Object CloneShallow()
        {
            Object o = (Object)MemberwiseClone();
            o.destroyed = false;
            return o;
        }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original)
        {
            return Host.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Host.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Host.Clone(original, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Host.DestroyLater(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            Host.DestroyLater(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj, true);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // The allowDestroyingAssets argument is ignored and true is always passed, so assets
            // are destroyed too; Unity refuses to destroy an asset unless this argument is true.
            Host.DestroyNow(obj, true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if ((object)go != null) go.dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.LiveObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }
}
