// Stand-in for the Unity engine: the host's input side (player taps, drags and keys) and the engine-more parts of Host (resources, physics step, frame end).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        // Resources.Load(path) returns obj from now on; a GameObject becomes an asset (prefab).
        public static void AddResource(string path, Object obj)
        {
            Resources.s_registered[path] = obj;
            GameObject go = obj as GameObject;
            if ((object)go == null && obj is Component) go = ((Component)obj).gameObject;
            if ((object)go != null) go.isAsset = true;
        }

        // A tap on go: pointer down, up and click as the EventSystem delivers them, with the mouse
        // button down and up in Input for one frame, then one Step.
        public static void Click(GameObject go)
        {
            Vector2 pos = RectTransformUtility.WorldToScreen(go.transform.position);
            Input.s_mousePosition = pos;
            Input.s_mouseDown = true;
            Input.s_mouseUp = true;
            PointerEventData data = NewPointer(go, pos);
            Press(go, data);
            Release(go, data, true);
            Step();
        }

        // A finger pressed on go at fromScreen, moved to toScreen in `steps` frames and lifted:
        // down (one frame), begin drag at the first move, one drag event a frame, then up and end drag
        // (one frame). No click follows a drag.
        public static void Drag(GameObject go, Vector2 fromScreen, Vector2 toScreen, int steps)
        {
            Input.s_mousePosition = fromScreen;
            Input.s_mouseDown = true;
            Input.s_mouseHeld = true;
            PointerEventData data = NewPointer(go, fromScreen);
            Press(go, data);
            Step();

            for (int i = 1; i <= steps; i++)
            {
                Vector2 pos = Vector2.Lerp(fromScreen, toScreen, (float)i / steps);
                data.delta = pos - data.position;
                data.position = pos;
                Input.s_mousePosition = pos;
                if (i == 1) BeginDrag(go, data);
                if (data.dragging) Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
                Step();
            }

            Input.s_mouseHeld = false;
            Input.s_mouseUp = true;
            data.delta = Vector2.zero;
            Release(go, data, !data.dragging);
            if (data.dragging)
            {
                Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                data.dragging = false;
            }
            Step();
        }

        // A tap on a 2D collider: OnMouseDown and OnMouseUp messages to go (only if it is active and
        // has an enabled Collider2D), the mouse button in Input for one frame, then one Step.
        public static void MouseDown(GameObject go)
        {
            Vector2 pos = RectTransformUtility.WorldToScreen(go.transform.position);
            Input.s_mousePosition = pos;
            Input.s_mouseDown = true;
            Input.s_mouseUp = true;
            if (go.activeInHierarchy && HasEnabledCollider(go))
            {
                Send(go, "OnMouseDown");
                if (go.activeInHierarchy && HasEnabledCollider(go)) Send(go, "OnMouseUp");
            }
            Step();
        }

        // Input.GetKeyDown(key) is true during the next frame, which runs at once.
        public static void Key(KeyCode key)
        {
            Input.s_keysDown.Add(key);
            Step();
        }

        static bool HasEnabledCollider(GameObject go)
        {
            foreach (Collider2D c in go.GetComponents<Collider2D>())
            {
                if (c.enabled) return true;
            }
            return false;
        }

        static PointerEventData NewPointer(GameObject go, Vector2 pos)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = pos;
            data.pressPosition = pos;
            data.pointerEnter = go;
            return data;
        }

        static bool EventsOn()
        {
            EventSystem es = EventSystem.current;
            return es == null || (es.enabled && es.gameObject.activeInHierarchy);
        }

        static bool Receives(object handler)
        {
            Behaviour b = handler as Behaviour;
            if (b == null) return true;
            return b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene;
        }

        // The first object from go up the parent chain with a component that takes T.
        static GameObject HandlerOf<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    if (Receives(h)) return t.gameObject;
                }
            }
            return null;
        }

        // Calls every component of target that takes T; false if none did.
        static bool Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy || !EventsOn()) return false;
            bool any = false;
            foreach (T h in target.GetComponents<T>())
            {
                if (!Receives(h)) continue;
                call(h);
                any = true;
            }
            return any;
        }

        static void Press(GameObject go, PointerEventData data)
        {
            if (!go.activeInHierarchy || !EventsOn()) return;
            GameObject down = HandlerOf<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(down, h => h.OnPointerDown(data));
            data.pointerPress = down != null ? down : HandlerOf<IPointerClickHandler>(go);
        }

        static void BeginDrag(GameObject go, PointerEventData data)
        {
            if (!EventsOn()) return;
            data.pointerDrag = HandlerOf<IDragHandler>(go);
            if (data.pointerDrag == null) return;
            data.dragging = true;
            Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            // The pressed object is released once something else takes the drag.
            if (data.pointerPress != null && data.pointerPress != data.pointerDrag)
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                data.pointerPress = null;
            }
        }

        // Up goes to the pressed object; the click too, if it is also go's click handler.
        static void Release(GameObject go, PointerEventData data, bool clickable)
        {
            GameObject press = data.pointerPress;
            if (press == null) return;
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            if (clickable && press == HandlerOf<IPointerClickHandler>(go))
                Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
            data.pointerPress = null;
        }

        static partial void ResetMore()
        {
            Resources.Reset();
            Input.Clear();
            Physics2D.Reset();
            AudioListener.volume = 1f;
            EventSystem.current = null;
            RenderTexture.active = null;
        }

        static partial void PhysicsStep(float dt)
        {
            Physics2D.Step(dt);
        }

        static partial void EndFrameMore()
        {
            Input.EndFrame();
            Resources.EndFrame();
        }
    }
}
