// Stands in for Unity's engine type UnityEngine.Transform (values stored, no hierarchy).
namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Quaternion rotation { get; set; }
    }
}
