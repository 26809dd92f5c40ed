// Stands in for Unity's engine type UnityEngine.AsyncOperation: done at once.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }
}
