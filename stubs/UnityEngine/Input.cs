// Stands in for Unity's engine type UnityEngine.Input. The host or a test feeds touches and keys
// for the next frame; the frame clears them at its end. As on a phone, the first touch is the
// mouse too: its position, and button 0 down while the finger is down, up on the frame it lifts.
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
            if (touches.Length > 0)
            {
                s_mousePosition = new Vector3(touches[0].position.x, touches[0].position.y, 0);
                s_mouseDown = touches[0].phase != TouchPhase.Ended;
            }
        }

        public static void PressKey(KeyCode key)
        {
            s_keys.Add(key);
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
