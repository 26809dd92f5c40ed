// Stands in for Unity's engine type UnityEngine.GUISettings.
namespace UnityEngine
{
    public sealed class GUISettings
    {
        public Color cursorColor { get; set; } = Color.white;
        public Color selectionColor { get; set; } = new Color(0.5f, 0.5f, 1f, 1f);
    }
}
