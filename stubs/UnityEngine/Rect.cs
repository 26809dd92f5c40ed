// Stands in for Unity's engine type UnityEngine.Rect.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Moving the min edge keeps the max edge where it is, as Unity does.
        public float xMin { get { return x; } set { float xMax = x + width; x = value; width = xMax - x; } }
        public float yMin { get { return y; } set { float yMax = y + height; y = value; height = yMax - y; } }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }

        public void Set(float x, float y, float width, float height)
        {
            this = new Rect(x, y, width, height);
        }
    }
}
