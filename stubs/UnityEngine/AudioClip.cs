// Stands in for Unity's engine type UnityEngine.AudioClip: a silent clip.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
