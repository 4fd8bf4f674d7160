// Stand-in for the Unity engine: Input (mouse and keys, driven by the Host input calls) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public class Input
    {
        internal static Vector3 s_mousePosition;
        // Held state lasts until the host releases the button; down/up flags last one frame.
        internal static bool s_mouseHeld;
        internal static bool s_mouseDown;
        internal static bool s_mouseUp;
        internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        public static bool GetMouseButton(int button) { return button == 0 && (s_mouseHeld || s_mouseDown); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        internal static void EndFrame()
        {
            s_mouseDown = false;
            s_mouseUp = false;
            s_keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            s_mouseHeld = false;
            s_mousePosition = Vector3.zero;
        }
    }
}
