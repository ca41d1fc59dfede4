// Stand-in for UnityEngine.MonoBehaviour, Coroutine, YieldInstruction and WaitForSeconds (Unity engine),
// plain, for running the game without Unity. The frame loop (Engine) steps coroutines after Update and
// Invoke timers after coroutines. A coroutine's first step runs inside StartCoroutine; it then resumes:
// yield null or any plain value, next frame; WaitForSeconds, after that much scaled time; a Coroutine or
// an IEnumerator, when it has finished; an object with a bool isDone property (WWW), when isDone.
// Deactivating the GameObject or destroying the MonoBehaviour stops its coroutines, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal double m_ResumeTime;
        internal int m_ResumeFrame;
        // Coroutines that yielded this one: they resume as soon as it ends.
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private struct PendingInvoke
        {
            public string name;
            public double due;
            public int frame;
        }

        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        [NonSerialized] private readonly List<PendingInvoke> m_Invokes = new List<PendingInvoke>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        // Runs the IEnumerator method of that name (private too); StopCoroutine(methodName) stops it.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null || m.GetParameters().Length != 0 || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStart())
                return null;
            IEnumerator routine = (IEnumerator)Engine.Call(this, m, null);
            return routine == null ? null : Begin(routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_MethodName == methodName)
                    Stop(c);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_Routine == routine)
                    Stop(c);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
                Stop(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                Stop(c);
        }

        // Calls the method of that name (private too) after time seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            PendingInvoke p = new PendingInvoke();
            p.name = methodName;
            p.due = Time.now + time;
            p.frame = Time.frames;
            m_Invokes.Add(p);
        }

        private bool CanStart()
        {
            if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        private Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null || !CanStart())
                return null;
            Coroutine c = new Coroutine();
            c.m_Owner = this;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Push(routine);
            m_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Owner.m_Coroutines.Remove(c);
        }

        // A coroutine that runs to its end resumes the ones waiting for it, in the same frame.
        private static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine w in c.m_Waiters.ToArray())
            {
                if (!w.m_Done && w.m_Wait == c)
                    Step(w);
            }
            c.m_Waiters.Clear();
        }

        // Whether what the coroutine waits for has come.
        internal static bool Ready(Coroutine c)
        {
            if (c.m_Wait is Coroutine)
                return ((Coroutine)c.m_Wait).m_Done;
            if (Time.frames < c.m_ResumeFrame)
                return false;
            if (c.m_Wait is WaitForSeconds)
                return Time.now + 1e-6 >= c.m_ResumeTime;
            if (c.m_Wait != null)
            {
                PropertyInfo isDone = c.m_Wait.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
                if (isDone != null && isDone.PropertyType == typeof(bool))
                    return (bool)isDone.GetValue(c.m_Wait);
            }
            return true;
        }

        // Runs the coroutine up to its next yield (nested IEnumerators included).
        internal static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c.m_Done)
                    return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                c.m_Wait = y;
                c.m_ResumeFrame = Time.frames + 1;
                if (y is Coroutine && !((Coroutine)y).m_Done)
                    ((Coroutine)y).m_Waiters.Add(c);
                if (y is WaitForSeconds)
                    c.m_ResumeTime = Time.now + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        // Frame loop: resume the coroutines whose wait is over.
        internal void StepCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (!c.m_Done && Ready(c))
                    Step(c);
            }
        }

        // Frame loop: call the invokes that are due.
        internal void RunInvokes()
        {
            for (int i = 0; i < m_Invokes.Count; i++)
            {
                PendingInvoke p = m_Invokes[i];
                if (p.frame >= Time.frames || Time.now + 1e-6 < p.due)
                    continue;
                m_Invokes.RemoveAt(i);
                i--;
                MethodInfo m = Engine.FindMethod(GetType(), p.name);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + p.name + " couldn't be called.");
                    continue;
                }
                Engine.Call(this, m, null);
                if (m_Destroyed)
                    return;
            }
        }

        internal bool HasInvokes { get { return m_Invokes.Count > 0; } }
    }
}
