// Stands in for Unity's engine type UnityEngine.AnimationState.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        public float speed { get; set; } = 1f;
    }
}
