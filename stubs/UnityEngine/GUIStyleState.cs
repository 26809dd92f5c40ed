// Stands in for Unity's engine type UnityEngine.GUIStyleState.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyleState
    {
        [SerializeField]
        private Color m_TextColor = Color.black;

        public Color textColor
        {
            get { return m_TextColor; }
            set { m_TextColor = value; }
        }
    }
}
