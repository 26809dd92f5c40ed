// Stands in for Unity's engine type UnityEngine.TouchPhase.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3
    }
}
