// Stands in for Unity's engine type UnityEngine.GUIUtility: rotating and scaling GUI.matrix about
// a pivot point.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            AroundPivot(pivotPoint, angle, 1f, 1f);
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            AroundPivot(pivotPoint, 0f, scale.x, scale.y);
        }

        // Moves the pivot to the origin, rotates and scales, moves it back; then the old matrix.
        private static void AroundPivot(Vector2 pivot, float angle, float sx, float sy)
        {
            Matrix4x4 m = Matrix4x4.Multiply(Matrix4x4.Plane(pivot.x, pivot.y, angle, sx, sy), Matrix4x4.Plane(-pivot.x, -pivot.y, 0f, 1f, 1f));
            GUI.matrix = Matrix4x4.Multiply(m, GUI.matrix);
        }
    }
}
