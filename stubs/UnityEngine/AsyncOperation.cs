// Stands in for Unity's engine type UnityEngine.AsyncOperation: what Resources.UnloadUnusedAssets
// returns; the game does not look at it.
namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}
