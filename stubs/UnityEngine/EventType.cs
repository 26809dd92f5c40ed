// Stands in for Unity's engine type UnityEngine.EventType.
namespace UnityEngine
{
    public enum EventType
    {
        KeyDown = 4,
        Repaint = 7,
        Layout = 8
    }
}
