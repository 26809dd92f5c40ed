// Stands in for Unity's engine type UnityEngine.RuntimePlatform.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }
}
