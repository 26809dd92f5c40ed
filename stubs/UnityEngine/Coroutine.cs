// Stands in for Unity's engine type UnityEngine.Coroutine, and runs coroutines: the first step at
// StartCoroutine, then one step a frame. `yield return` null waits a frame, a WWW until it is
// done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        private readonly MonoBehaviour m_owner;
        private readonly IEnumerator m_routine;
        private WWW m_wait;
        private int m_lastFrame;
        private bool m_done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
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

        private void Step()
        {
            m_lastFrame = Time.frameCount;
            if (m_owner.m_destroyed)
            {
                m_done = true;
            }
            if (m_done || (m_wait != null && !m_wait.isDone))
            {
                return;
            }
            try
            {
                m_done = !m_routine.MoveNext();
                // Only a WWW holds the routine past one frame; any other yielded value, such as a
                // WaitForSeconds, resumes it on the next frame, unlike Unity, which waits the
                // given time.
                m_wait = m_done ? null : m_routine.Current as WWW;
            }
            catch (Exception e)
            {
                EngineHost.ReportException(e);
                m_done = true;
            }
        }
    }
}
