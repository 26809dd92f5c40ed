// Stands in for Unity's engine type UnityEngine.Random: the game names it (using Random =
// UnityEngine.Random) but calls nothing on it.
namespace UnityEngine
{
    public static class Random
    {
    }
}
