// Stands in for Unity's engine type UnityEngine.Component.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public AudioSource audio { get { return m_gameObject.GetComponent<AudioSource>(); } }
        public Animation animation { get { return m_gameObject.GetComponent<Animation>(); } }

        internal override string GetName()
        {
            return m_gameObject != null ? m_gameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (m_gameObject != null)
            {
                m_gameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }
    }
}
