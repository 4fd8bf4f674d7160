// Stand-in for the Unity engine: Resources (what the host registered, else blank placeholders), ResourceRequest and WWW (local files).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        internal static Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        internal static Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();
        internal static List<ResourceRequest> s_pending = new List<ResourceRequest>();

        internal static void Reset()
        {
            s_registered.Clear();
            s_placeholders.Clear();
            s_pending.Clear();
        }

        // Without a registered asset, an untyped load gives a placeholder prefab.
        public static Object Load(string path)
        {
            Object found;
            if (s_registered.TryGetValue(path, out found) && found) return found;
            return Placeholder(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            if (s_registered.TryGetValue(path, out found) && found)
            {
                if (systemTypeInstance.IsInstanceOfType(found)) return found;
                // A prefab loaded as one of its components.
                GameObject go = found as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                if (systemTypeInstance == typeof(Sprite) && found is Texture2D tex)
                    return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                if (systemTypeInstance == typeof(Texture2D) && found is Sprite sprite) return sprite.texture;
                return null;
            }
            // Unity gives null for a path with no asset. Here a cached blank placeholder is made
            // instead for sprites, textures, audio clips, materials and prefabs, and null only for
            // other types.
            return Placeholder(path, systemTypeInstance);
        }

        static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object obj;
            if (s_placeholders.TryGetValue(key, out obj) && obj) return obj;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Sprite))
            {
                Texture2D tex = Texture2D.Blank(name, 64, 64);
                obj = Sprite.Create(tex, new Rect(0, 0, 64, 64), Vector2.one * 0.5f);
                obj.name = name;
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture)) obj = Texture2D.Blank(name, 64, 64);
            else if (type == typeof(AudioClip)) obj = new AudioClip(name);
            else if (type == typeof(Material)) obj = new Material(name);
            else if (type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject go = new GameObject(name);
                go.isAsset = true;
                obj = go;
            }
            else return null;
            s_placeholders[key] = obj;
            return obj;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest req = new ResourceRequest();
            req.m_asset = Load<T>(path);
            s_pending.Add(req);
            return req;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            // This frees nothing and reports done at once, whereas Unity unloads unreferenced
            // assets asynchronously.
            op.m_done = true;
            return op;
        }

        // Requests made during a frame are done at its end.
        internal static void EndFrame()
        {
            foreach (ResourceRequest r in s_pending) r.m_done = true;
            s_pending.Clear();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset { get { return m_asset; } }
    }

    // Reads a local file (file:// URL or plain path) at once. A missing file gives an error and a
    // blank texture; textures are decoded from 8-bit PNGs, else blank at the image's size.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        string m_url;
        byte[] m_bytes;
        string m_error;
        Texture2D m_texture;

        public WWW(string url)
        {
            m_url = url;
            string path = url;
            if (path.StartsWith("file://")) path = Uri.UnescapeDataString(path.Substring("file://".Length));
            try
            {
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_bytes = new byte[0];
                m_error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message;
            }
        }

        public override bool keepWaiting { get { return false; } }

        public bool isDone { get { return true; } }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes; } }

        public Texture2D texture
        {
            get
            {
                if (m_texture) return m_texture;
                string name = Path.GetFileNameWithoutExtension(m_url);
                int w, h;
                Texture2D t;
                Color[] pixels = PngCodec.Decode(m_bytes, out w, out h);
                if (pixels != null)
                {
                    t = Texture2D.Blank(name, w, h);
                    t.m_pixels = pixels;
                }
                else if (PngCodec.ReadSize(m_bytes, out w, out h)) t = Texture2D.Blank(name, w, h);
                else t = Texture2D.Blank(name, 64, 64);
                m_texture = t;
                return t;
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public void Dispose() { }
    }
}
