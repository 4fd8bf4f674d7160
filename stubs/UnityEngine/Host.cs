// Stand-in for the Unity engine: the host side (frame loop, lifecycle messages, coroutines, Invoke, Destroy, scenes, device settings, album, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        // Hooks for other stand-ins (never cleared by Reset).
        internal static event Action FrameTick;
        internal static event Action Resetting;

        static partial void ResetMore();
        static partial void PhysicsStep(float dt);
        static partial void EndFrameMore();

        public static bool Quitting;
        public static string SceneName;

        // Device settings a run may change (Reset restores them): what Application.platform
        // reports, and the Java store bridge's platformCode (32 Google Play, 33 Amazon).
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static int IapPlatformCode;

        static List<GameObject> s_roots = new List<GameObject>();
        static List<Component> s_components = new List<Component>();
        static List<Component> s_pendingStart = new List<Component>();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<InvokeTimer> s_invokes = new List<InvokeTimer>();
        static List<PendingDestroy> s_destroys = new List<PendingDestroy>();
        static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static string s_sceneToLoad;
        static AsyncOperation s_sceneOp;
        static double s_fixedAccum;
        static bool s_inEndOfFrame;
        // While a scene is built, activation waits until the whole scene exists (as Unity loads a scene).
        static int s_deferDepth;
        static List<Component> s_deferred = new List<Component>();

        class InvokeTimer { public MonoBehaviour owner; public string method; public double at; public int frame; }
        class PendingDestroy { public Object obj; public double at; }

        // ---------- public host API ----------

        public static void AddScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        public static void Run(float seconds)
        {
            double end = Time.s_unscaledTime + seconds - 1e-6;
            while (!Quitting && Time.s_unscaledTime < end) Step();
        }

        public static void Step()
        {
            Time.s_frameCount++;
            // Each Step adds the fixed Time.FrameStep to unscaled time instead of the real time
            // since the last frame, as Unity does, so a run's timing depends only on how many
            // steps it takes.
            Time.s_unscaledTime += Time.FrameStep;
            float dt = Time.FrameStep * Time.s_timeScale;
            Time.s_time += dt;

            if (s_sceneToLoad != null) LoadPendingScene();

            RunStarts();

            s_fixedAccum += dt;
            float fdt = Time.fixedDeltaTime;
            // Fixed steps run until the accumulated scaled time is used up, with no cap such as
            // Unity's Time.maximumDeltaTime, so a large time scale runs many FixedUpdate calls in
            // one frame.
            while (s_fixedAccum >= fdt - 1e-7)
            {
                s_fixedAccum -= fdt;
                Time.s_inFixedUpdate = true;
                try
                {
                    CallAll("FixedUpdate");
                    PhysicsStep(fdt);
                }
                finally { Time.s_inFixedUpdate = false; }
            }

            RunStarts();
            CallAll("Update");
            ResumeCoroutines(false);
            FireInvokes();
            if (FrameTick != null) FrameTick();
            CallAll("LateUpdate");
            s_inEndOfFrame = true;
            try { ResumeCoroutines(true); }
            finally { s_inEndOfFrame = false; }
            RunDestroys();
            EndFrameMore();
        }

        public static void Reset()
        {
            // Scene objects go as at a scene unload (OnDisable, OnDestroy), so the game's static
            // registries drop them; then everything else goes without messages.
            foreach (GameObject root in s_roots.ToArray())
            {
                if (!root.destroyed && !root.isAsset) DestroyNow(root, true);
            }
            foreach (GameObject root in s_roots.ToArray()) MarkDestroyed(root);
            foreach (Component c in s_components) c.destroyed = true;
            s_roots.Clear();
            s_components.Clear();
            s_pendingStart.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_scenes.Clear();
            s_deferred.Clear();
            s_deferDepth = 0;
            s_sceneToLoad = null;
            s_sceneOp = null;
            SceneName = null;
            s_fixedAccum = 0;
            Time.s_time = 0;
            Time.s_unscaledTime = 0;
            Time.s_frameCount = 0;
            Time.s_timeScale = 1f;
            Time.s_inFixedUpdate = false;
            Quitting = false;
            Platform = RuntimePlatform.LinuxPlayer;
            IapPlatformCode = 0;
            PlayerPrefs.ResetMemory();
            if (Resetting != null) Resetting();
            ResetMore();
        }

        // ---------- contract helpers ----------

        // The album of the device stand-ins: writes the first length bytes as a new IMG_nnnn.png in
        // the named folder under Application.persistentDataPath and returns its path.
        internal static string SaveToAlbum(string album, byte[] bytes, int length)
        {
            string folder = Path.Combine(Application.persistentDataPath, album);
            Directory.CreateDirectory(folder);
            for (int n = 1; ; n++)
            {
                string path = Path.Combine(folder, "IMG_" + n.ToString("D4") + ".png");
                if (File.Exists(path)) continue;
                using (FileStream stream = new FileStream(path, FileMode.CreateNew)) stream.Write(bytes, 0, length);
                Debug.Log("[Album] saved " + path);
                return path;
            }
        }

        // Calls the named method on every active and enabled MonoBehaviour of go.
        internal static void Send(GameObject go, string method, params object[] args)
        {
            if (go == null) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && c.enableCalled && !c.destroyed) Call(c, method, args ?? new object[0]);
            }
        }

        // Scene objects that exist, in hierarchy order (roots in order, depth first).
        internal static IEnumerable<GameObject> LiveObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                foreach (GameObject root in s_roots.ToArray())
                {
                    if (!root.destroyed && !root.isAsset) AddTree(root, list);
                }
                return list;
            }
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            if (go.destroyed || go.isAsset) return;
            list.Add(go);
            foreach (Transform c in go.transform.children) AddTree(c.m_gameObject, list);
        }

        // ---------- roots and components ----------

        internal static void AddRoot(GameObject go) { s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { RemoveRef(s_roots, go); }

        // Destroyed objects all equal null, so lists of engine objects are searched by reference.
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item)) return i;
            }
            return -1;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0) list.RemoveAt(i);
        }

        internal static void RegisterComponent(Component c) { s_components.Add(c); }

        // ---------- messages ----------

        static Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Most-derived declaration of a method with that name and argument count, any access.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
                }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        static readonly object[] NoArgs = new object[0];

        internal static object Call(Component c, string name) { return Call(c, name, NoArgs); }

        internal static object Call(Component c, string name, object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e, c.GetType().Name + "." + name);
                return null;
            }
            catch (ArgumentException e)
            {
                LogException(e, c.GetType().Name + "." + name);
                return null;
            }
        }

        static void LogException(Exception e, string where)
        {
            // Exceptions from messages, Start and coroutines go only to standard output here,
            // while Unity reports them through its log, where Application.logMessageReceived
            // handlers receive them.
            Console.WriteLine("Exception in " + where + ": " + e);
        }

        static void CallAll(string name)
        {
            s_components.RemoveAll(c => c.destroyed);
            foreach (Component c in s_components.ToArray())
            {
                if (c.started && c.enableCalled && !c.destroyed && FindMethod(c.GetType(), name, 0) != null)
                    Call(c, name);
            }
        }

        // Brings a component's messages in line with its state: Awake on first activation, OnEnable/OnDisable.
        internal static void Refresh(Component c)
        {
            if (c.destroyed || c is Transform) return;
            GameObject go = c.m_gameObject;
            bool live = go.InScene && go.activeInHierarchy;
            if (live && s_deferDepth > 0)
            {
                if (IndexOfRef(s_deferred, c) < 0) s_deferred.Add(c);
                return;
            }
            if (!live)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c.enableCalled)
                {
                    c.enableCalled = false;
                    Call(c, "OnDisable");
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || !go.InScene || !go.activeInHierarchy) return;
            }
            bool want = !(c is Behaviour) || ((Behaviour)c).m_enabled;
            if (want && !c.enableCalled)
            {
                c.enableCalled = true;
                if (!c.started && !c.startQueued)
                {
                    c.startQueued = true;
                    s_pendingStart.Add(c);
                }
                Call(c, "OnEnable");
            }
            else if (!want && c.enableCalled)
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.m_gameObject);
        }

        // An object that becomes an asset leaves the scene without messages.
        internal static void QuietTree(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb, null); }
                c.enableCalled = false;
            }
            foreach (Transform child in go.transform.children) QuietTree(child.m_gameObject);
        }

        static void RunStarts()
        {
            while (s_pendingStart.Count > 0)
            {
                Component[] batch = s_pendingStart.ToArray();
                s_pendingStart.Clear();
                foreach (Component c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || c.started || !c.enableCalled) continue;
                    c.started = true;
                    object r = Call(c, "Start");
                    if (r is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
                }
            }
        }

        // Runs the build with activation held back until it returns (scene loading).
        static void BuildDeferred(Action build)
        {
            s_deferDepth++;
            try { build(); }
            finally { s_deferDepth--; }
            if (s_deferDepth == 0)
            {
                Component[] list = s_deferred.ToArray();
                s_deferred.Clear();
                foreach (Component c in list) Refresh(c);
            }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.m_gameObject.InScene || !owner.m_gameObject.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            Advance(co);
            if (!co.finished) s_coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.owner == (object)owner) co.finished = true;
            }
        }

        // Runs the routine until it yields something to wait for, or ends.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e, "coroutine of " + co.owner.GetType().Name);
                    co.finished = true;
                    return;
                }
                if (co.finished) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.finished = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = y;
                co.readyFrame = Time.s_frameCount + 1;
                co.endOfFrame = y is WaitForEndOfFrame;
                if (co.endOfFrame && !s_inEndOfFrame) co.readyFrame = Time.s_frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.s_time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.s_frameCount < co.readyFrame) return false;
            object y = co.waitFor;
            if (y is WaitForSeconds) return Time.s_time >= co.resumeAt - 1e-6;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is YieldInstruction yi) return !yi.KeepWaiting;
            return true;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            // Later passes only resume routines waiting for a coroutine that ended in this frame.
            bool firstPass = true, resumed = true;
            while (resumed)
            {
                resumed = false;
                foreach (Coroutine co in s_coroutines.ToArray())
                {
                    if (co.finished || co.owner.destroyed) { co.finished = true; continue; }
                    if (co.endOfFrame != endOfFrame) continue;
                    if (!firstPass && !(co.waitFor is Coroutine)) continue;
                    if (!Ready(co)) continue;
                    Advance(co);
                    resumed = true;
                }
                firstPass = false;
            }
            s_coroutines.RemoveAll(co => co.finished);
        }

        // ---------- Invoke ----------

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            s_invokes.Add(new InvokeTimer { owner = owner, method = method, at = Time.s_time + time, frame = Time.s_frameCount });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void FireInvokes()
        {
            foreach (InvokeTimer t in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(t)) continue;
                if (t.owner.destroyed) { s_invokes.Remove(t); continue; }
                if (Time.s_frameCount <= t.frame || Time.s_time < t.at - 1e-6) continue;
                s_invokes.Remove(t);
                if (FindMethod(t.owner.GetType(), t.method, 0) == null)
                    Console.WriteLine("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Call(t.owner, t.method);
            }
        }

        // ---------- Destroy ----------

        internal static void DestroyLater(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed) return;
            s_destroys.Add(new PendingDestroy { obj = obj, at = Time.s_time + t });
        }

        static void RunDestroys()
        {
            foreach (PendingDestroy d in s_destroys.ToArray())
            {
                if (Time.s_time < d.at - 1e-6) continue;
                s_destroys.Remove(d);
                DestroyNow(d.obj, true);
            }
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform parent = go.transform.m_parent;
                if (messages) SendDestroyMessages(go);
                if (go.destroyed) return;
                if (parent != null) RemoveRef(parent.children, go.transform);
                else RemoveRef(s_roots, go);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Console.WriteLine("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (messages)
                {
                    if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb, null); }
                    if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
                    if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                }
                c.destroyed = true;
                RemoveRef(c.m_gameObject.components, c);
                RemoveRef(s_components, c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void SendDestroyMessages(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) SendDestroyMessages(child.m_gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb, null); }
                if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed) { c.awoken = false; Call(c, "OnDestroy"); }
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                c.enableCalled = false;
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.m_gameObject);
        }

        // ---------- scenes ----------

        internal static AsyncOperation RequestScene(string name)
        {
            s_sceneToLoad = name;
            s_sceneOp = new AsyncOperation();
            s_sceneOp.m_progress = 0.9f;
            return s_sceneOp;
        }

        static void LoadPendingScene()
        {
            string name = s_sceneToLoad;
            AsyncOperation op = s_sceneOp;
            s_sceneToLoad = null;
            s_sceneOp = null;
            foreach (GameObject root in s_roots.ToArray())
            {
                if (!root.destroyed && !root.isAsset && !root.dontDestroyOnLoad) DestroyNow(root, true);
            }
            SceneName = name;
            Action build;
            // A scene name with no build action still unloads the current scene objects and loads
            // an empty scene, while Unity reports an error for a scene it cannot load and keeps
            // the current one.
            if (s_scenes.TryGetValue(name, out build) && build != null) BuildDeferred(build);
            else Console.WriteLine("Scene '" + name + "' has no build action; loaded empty.");
            op.m_done = true;
        }
    }
}
