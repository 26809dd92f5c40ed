// Stands in for Unity's engine type UnityEngine.GUISkin.
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        private readonly GUISettings m_settings = new GUISettings();

        public GUISettings settings { get { return m_settings; } }
    }
}
