// Stands in for Unity's engine type UnityEngine.GUIStyle. CalcSize measures text as evenly wide
// characters: half the font size wide each, 1.2 font sizes high.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
        private const int DefaultFontSize = 16;

        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private TextAnchor m_Alignment;
        [SerializeField]
        private GUIStyleState m_Normal = new GUIStyleState();

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public GUIStyleState normal { get { return m_Normal; } }

        public Vector2 CalcSize(GUIContent content)
        {
            int size = DefaultFontSize;
            int length = content.text != null ? content.text.Length : 0;
            return new Vector2(0.5f * size * length, 1.2f * size);
        }
    }
}
