// Stands in for Unity's engine type UnityEngine.Behaviour.
namespace UnityEngine
{
    public class Behaviour : Component
    {
    }
}
