// Stands in for Unity's engine type UnityEngine.TextAnchor.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }
}
