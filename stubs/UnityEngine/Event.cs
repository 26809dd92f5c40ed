// Stands in for Unity's engine type UnityEngine.Event: the event OnGUI is handling.
namespace UnityEngine
{
    public sealed class Event
    {
        internal Event(EventType type, KeyCode keyCode)
        {
            this.type = type;
            this.keyCode = keyCode;
        }

        public static Event current { get; internal set; } = new Event(EventType.Layout, KeyCode.None);

        public EventType type { get; private set; }
        public KeyCode keyCode { get; private set; }
    }
}
