// Stands in for Unity's engine type UnityEngine.Quaternion: the game reads only y.
namespace UnityEngine
{
    public struct Quaternion
    {
        public float y;
    }
}
