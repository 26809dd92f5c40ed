// Stands in for Unity's engine type UnityEngine.MonoBehaviour: the frame messages are found by
// name (Messages) and called by EngineHost; coroutines are stepped by Coroutine.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine);
        }
    }
}
