// Stands in for Unity's engine type UnityEngine.Screen: 1920x1080 at 160 dpi; SetResolution
// changes the size the game sees.
namespace UnityEngine
{
    public static class Screen
    {
        private static int s_width = 1920;
        private static int s_height = 1080;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get { return 160f; } }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width;
            s_height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }
    }
}
