// Stands in for Unity's engine type UnityEngine.Touch.
namespace UnityEngine
{
    public struct Touch
    {
        private Vector2 m_position;
        private TouchPhase m_phase;

        // Host/test side: a touch at a screen position (pixels, y from the bottom).
        public Touch(Vector2 position, TouchPhase phase)
        {
            m_position = position;
            m_phase = phase;
        }

        public Vector2 position { get { return m_position; } }
        public TouchPhase phase { get { return m_phase; } }
    }
}
