// Stands in for Unity's engine type UnityEngine.AnimationState.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
        public float speed { get; set; } = 1f;
    }
}
