// Stand-in for the Unity engine's MonoBehaviour and coroutines. The frame loop (Engine) sends the
// messages by name; a coroutine resumes after Update once what it yielded is over: null (the next
// frame), WaitForSeconds, an AsyncOperation, a WWW, another Coroutine, or a nested IEnumerator, which
// runs in its place until it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        double m_ResumeAt;
        int m_StepFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (m_Wait is WaitForSeconds) return Time.s_Time >= m_ResumeAt;
                if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
                if (m_Wait is WWW) return ((WWW)m_Wait).isDone;
                if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
                return Time.frameCount > m_StepFrame;
            }
        }

        internal void Step()
        {
            m_StepFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { m_Stack.Push((IEnumerator)y); continue; }
                m_Wait = y;
                if (y is WaitForSeconds) m_ResumeAt = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // A level load or an unload: here it is done on the frame after it was asked for.
    public class AsyncOperation : YieldInstruction
    {
        readonly int m_DoneFrame = Time.frameCount + 1;
        public bool isDone { get { return Time.frameCount >= m_DoneFrame; } }
    }
}
