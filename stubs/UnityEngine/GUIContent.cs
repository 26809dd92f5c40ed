// Stands in for Unity's engine type UnityEngine.GUIContent.
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIContent
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public GUIContent()
        {
        }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
