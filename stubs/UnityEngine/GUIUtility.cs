// Stands in for Unity's engine type UnityEngine.GUIUtility: rotating and scaling GUI.matrix about
// a pivot point.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            GUI.matrix = Matrix4x4.Plane(pivotPoint.x, pivotPoint.y, angle, 1f, 1f) * Matrix4x4.Plane(-pivotPoint.x, -pivotPoint.y, 0f, 1f, 1f) * GUI.matrix;
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.matrix = Matrix4x4.Plane(pivotPoint.x, pivotPoint.y, 0f, scale.x, scale.y) * Matrix4x4.Plane(-pivotPoint.x, -pivotPoint.y, 0f, 1f, 1f) * GUI.matrix;
        }
    }
}
