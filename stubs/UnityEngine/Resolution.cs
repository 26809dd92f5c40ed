// Stands in for Unity's engine type UnityEngine.Resolution.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
    }
}
