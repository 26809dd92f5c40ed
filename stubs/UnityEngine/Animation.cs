// Stands in for Unity's engine type UnityEngine.Animation: it animates nothing; it is playing from
// Play until Stop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        private bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                // An unknown name gets a new state here, where Unity returns null.
                if (!m_states.TryGetValue(name, out state))
                {
                    state = m_states[name] = new AnimationState();
                }
                return state;
            }
        }

        public bool Play()
        {
            m_playing = true;
            return true;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}
