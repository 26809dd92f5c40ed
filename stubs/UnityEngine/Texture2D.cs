// Stands in for Unity's engine type UnityEngine.Texture2D: it has a size but no pixels.
// LoadImage takes the size from PNG bytes; EncodeToPNG writes a blank PNG of that size.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!Images.ReadSize(data, out w, out h))
            {
                return false;
            }
            m_width = w;
            m_height = h;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Images.BlankPng(m_width, m_height);
        }
    }
}
