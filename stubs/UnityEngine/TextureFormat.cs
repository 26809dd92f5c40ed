// Stands in for Unity's engine type UnityEngine.TextureFormat.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }
}
