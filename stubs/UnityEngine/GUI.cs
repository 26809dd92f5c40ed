// Stands in for Unity's engine type UnityEngine.GUI. It draws nothing; it keeps the state that
// scripts set (depth, color, matrix, skin), reset at the start of each script's OnGUI as Unity does.
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin s_skin;
        private static int s_groups;

        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static GUISkin skin
        {
            get { return s_skin ?? (s_skin = ScriptableObject.CreateInstance<GUISkin>()); }
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the label; Box and both DrawTexture calls are
        /// empty as well.
        /// </summary>
        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
        }

        public static void BeginGroup(Rect position)
        {
            s_groups++;
        }

        public static void EndGroup()
        {
            if (--s_groups < 0)
            {
                Debug.LogError("GUI Error: You are popping more GUIClips than you are pushing.");
                s_groups = 0;
            }
        }

        public static void SetNextControlName(string name)
        {
        }

        /// <summary>
        /// Ignored here, unlike Unity, which moves keyboard focus to the named control.
        /// </summary>
        public static void FocusControl(string name)
        {
        }

        internal static void BeginScript()
        {
            depth = 0;
            color = Color.white;
            matrix = Matrix4x4.identity;
            s_groups = 0;
        }

        internal static void Reset()
        {
            BeginScript();
            s_skin = null;
        }
    }
}
