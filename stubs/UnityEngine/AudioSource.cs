// Stands in for Unity's engine type UnityEngine.AudioSource: plays nothing; a clip "plays" from
// Play until Stop or Pause.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_clip;
        [SerializeField]
        private float m_volume = 1f;
        private bool m_playing;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return m_playing; } }

        public void Play()
        {
            m_playing = m_clip != null;
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void Pause()
        {
            m_playing = false;
        }
    }
}
