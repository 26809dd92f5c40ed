// Stands in for Unity's engine type UnityEngine.Vector3 (the mouse position and the transform's
// values): the game reads only x and y, so z is not kept.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
        }
    }
}
