// Stands in for Unity's engine type UnityEngine.Texture.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public virtual int width { get { return m_width; } }
        public virtual int height { get { return m_height; } }
    }
}
