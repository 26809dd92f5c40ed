// Stands in for Unity's engine type UnityEngine.Input. The host or a test feeds touches, keys and
// the mouse for the next frame; the frame clears them at its end.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] s_touches = new Touch[0];
        private static readonly List<KeyCode> s_keys = new List<KeyCode>();
        private static Vector3 s_mousePosition;
        private static bool s_mouseDown;
        private static bool s_mouseWasDown;

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_mouseWasDown && !s_mouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches;
        }

        public static void PressKey(KeyCode key)
        {
            s_keys.Add(key);
        }

        public static void SetMouse(Vector3 position, bool button)
        {
            s_mousePosition = position;
            s_mouseDown = button;
        }

        internal static KeyCode[] PressedKeys()
        {
            return s_keys.ToArray();
        }

        internal static void EndFrame()
        {
            s_touches = new Touch[0];
            s_keys.Clear();
            s_mouseWasDown = s_mouseDown;
            s_mouseDown = false;
        }

        internal static void Reset()
        {
            EndFrame();
            s_mouseWasDown = false;
            s_mousePosition = new Vector3();
        }
    }
}
