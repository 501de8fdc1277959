// Stand-in for Unity's MonoBehaviour (UnityEngine): script base with coroutines and Invoke, run by UnityPlayer's loop; also the yield instructions and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_coroutines = new List<Coroutine>();

        internal void ResetRuntime() { m_coroutines = new List<Coroutine>(); }

        #region coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            // An inactive owner gets null with nothing reported; Unity also refuses to start the
            // coroutine but logs an error saying the game object is inactive.
            if (m_destroyed || !gameObject.activeInHierarchy)
                return null;
            var co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            UnityPlayer.s_coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = UnityPlayer.FindMessage(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                return null;
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
                if (co.m_root == routine)
                    co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines.ToArray())
                co.Stop();
        }
        #endregion

        #region invoke
        public void Invoke(string methodName, float time) { UnityPlayer.AddInvoke(this, methodName, time); }

        public void CancelInvoke() { UnityPlayer.CancelInvoke(this); }
        #endregion
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_waitUntil;
        int m_yieldFrame;
        bool m_waiting;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        bool Ready()
        {
            if (!m_waiting)
                return true;
            if (Time.frameCount <= m_yieldFrame)
                return false;
            switch (m_wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= m_waitUntil;
                case Coroutine c: return c.m_done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!m_done)
            {
                if (!Ready())
                    return;
                m_waiting = false;
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    // A thrown exception is only added to UnityPlayer.Errors before the coroutine
                    // ends; Unity writes it to the console log and likewise ends the coroutine.
                    UnityPlayer.Errors.Add(e);
                    Stop();
                    return;
                }
                if (m_done)
                    return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = y;
                m_waiting = true;
                m_yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                    m_waitUntil = Time.time + w.m_seconds;
                return;
            }
        }
    }

    #region attributes
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }
    #endregion
}
