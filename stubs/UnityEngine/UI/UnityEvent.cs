// Stand-in for UnityEngine.Events.UnityAction, UnityEvent and UnityEvent<T0> (Unity engine): listeners
// added from code (runtime listeners), called in the order added and not copied by Instantiate. On
// UnityEvent also the listeners the editor wires (persistent calls): a target object and the name of
// its public method, kept with the event, called by name before the runtime listeners and copied by
// Instantiate with the target remapped into the clone (see Cloner). AddPersistentListener is not a
// Unity API: it stands for that editor wiring, for the game's start, which builds the scene in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // One persistent call, serialized with its event as Unity does.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        // Stand-in only: what the editor wires, target.methodName() (public, no argument).
        public void AddPersistentListener(Object target, string methodName)
        {
            if (target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null) == null)
                throw new ArgumentException(target.GetType().Name + " has no public method " + methodName + "()");
            PersistentCall call = new PersistentCall();
            call.target = target;
            call.methodName = methodName;
            persistentCalls.Add(call);
        }

        // Persistent calls first (a destroyed target is skipped), then the runtime listeners. A
        // listener added during the call waits for the next Invoke.
        public void Invoke()
        {
            foreach (PersistentCall p in persistentCalls.ToArray())
            {
                if (p.target == null)
                    continue;
                MethodInfo m = p.target.GetType().GetMethod(p.methodName, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                try
                {
                    m.Invoke(p.target, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
