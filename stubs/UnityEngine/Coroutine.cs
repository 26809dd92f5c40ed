// Stands in for Unity's engine type UnityEngine.Coroutine, and runs coroutines: the first step at
// StartCoroutine, then one step a frame. `yield return` null waits a frame, a WWW until it is
// done, a Coroutine until it ends; a yielded IEnumerator runs nested.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        private readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_wait;
        private int m_lastFrame;
        internal bool m_done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            s_running.Add(c);
            c.Step();
            return c;
        }

        internal static void StepAll()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!c.m_done && c.m_lastFrame != Time.frameCount)
                {
                    c.Step();
                }
            }
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running)
            {
                c.m_done |= c.m_owner == (object)owner;
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }

        private bool Waiting()
        {
            WWW www = m_wait as WWW;
            Coroutine inner = m_wait as Coroutine;
            return (www != null && !www.isDone) || (inner != null && !inner.m_done);
        }

        private void Step()
        {
            m_lastFrame = Time.frameCount;
            if (m_owner.m_destroyed)
            {
                m_done = true;
            }
            while (!m_done && !Waiting())
            {
                m_wait = null;
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e);
                    m_done = true;
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    m_done = m_stack.Count == 0;
                    continue;
                }
                IEnumerator nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = top.Current;
                return;
            }
        }
    }
}
