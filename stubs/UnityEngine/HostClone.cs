// Stand-in for the Unity engine: the host side of Object.Instantiate (hierarchy cloning with Unity's serialisation rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component) src = ((Component)original).m_gameObject;
            if ((object)src == null)
            {
                Object copy = original.CloneShallow();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root = CloneObject(src, null, map, pairs);
            root.m_name = src.m_name + "(Clone)";
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            AddRoot(root);
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            for (int i = 1; i < pairs.Count; i += 2) RegisterComponent(pairs[i]);
            RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject go = new GameObject(src.m_name, true);
            go.m_active = src.m_active;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component nc;
                if (c is Transform t)
                {
                    // Only local position, rotation and scale, plus sizeDelta for a RectTransform,
                    // are carried over to the clone, while Unity's Instantiate copies all of the
                    // transform's serialised settings.
                    Transform nt = t is RectTransform ? new RectTransform() : new Transform();
                    nt.m_localPosition = t.m_localPosition;
                    nt.m_localRotation = t.m_localRotation;
                    nt.m_localScale = t.m_localScale;
                    if (t is RectTransform rt)
                    {
                        RectTransform nrt = (RectTransform)nt;
                        nrt.m_sizeDelta = rt.m_sizeDelta;
                    }
                    nt.m_gameObject = go;
                    go.components.Add(nt);
                    map[c] = nt;
                    continue;
                }
                nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = go;
                if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                go.components.Add(nc);
                map[c] = nc;
                pairs.Add(c);
                pairs.Add(nc);
            }
            go.transform.m_parent = parent;
            if (parent != null) parent.children.Add(go.transform);
            foreach (Transform child in src.transform.children)
            {
                if (!child.destroyed) CloneObject(child.m_gameObject, go.transform, map, pairs);
            }
            return go;
        }

        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Engine stand-in types copy every field; game types copy what Unity serialises.
        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "Spine" || ns.StartsWith("Spine.")
                || ns == "DG" || ns.StartsWith("DG.");
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (engine)
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    }
                    else if (!IsSerialized(f)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map, 0));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Rect))
                return true;
            // [Serializable] types count only when declared in the same assembly as Object, while
            // Unity also serialises such types from other game assemblies.
            if (t.Assembly != typeof(Object).Assembly || t.IsAbstract || t.IsGenericType || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object MapValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null stays null in the copy, while Unity's serialiser fills a null field of a
            // [Serializable] class type with a new instance.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o)
            {
                object other;
                return map.TryGetValue(o, out other) ? other : o;
            }
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (depth > 10) return v;
            if (v is Array arr && t.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(MapValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(MapValue(item, map, depth + 1));
                return list;
            }
            if (t.Assembly == typeof(Object).Assembly && !IsEngineType(t) && t.IsDefined(typeof(SerializableAttribute), false))
            {
                // Structs arrive boxed (already a copy); classes are deep-copied as Unity does.
                object copy = t.IsValueType ? v : CreateInstance(t);
                for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(FieldFlags))
                    {
                        if (IsSerialized(f)) f.SetValue(copy, MapValue(f.GetValue(v), map, depth + 1));
                    }
                }
                return copy;
            }
            return v;
        }

        static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}
