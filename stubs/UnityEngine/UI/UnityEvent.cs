// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T...>, UnityAction) (engine stand-in; see DESIGN.md).
// Runtime listeners are [NonSerialized] (not copied by Instantiate); persistent calls (a scene's wiring) are copied.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public object argument;

        internal void Invoke(object[] args)
        {
            if (target == null)
            {
                return;
            }
            object[] pass = hasArgument ? new[] { argument } : args;
            MethodInfo m = Find(pass.Length) ?? Find(0);
            try
            {
                m?.Invoke(target, m.GetParameters().Length == 0 ? null : pass);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private MethodInfo Find(int parameterCount)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == parameterCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        internal List<PersistentCall> PersistentCalls => m_PersistentCalls ??= new List<PersistentCall>();

        public void RemoveAllListeners() => m_Calls?.Clear();

        protected void AddCall(Delegate call)
        {
            (m_Calls ??= new List<Delegate>()).Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls?.Remove(call);
        }

        // Persistent calls first, then runtime listeners (a copy, so listeners may change the list).
        protected IEnumerable<Delegate> Calls(object[] args)
        {
            foreach (PersistentCall p in PersistentCalls.ToArray())
            {
                p.Invoke(args);
            }
            return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (Delegate d in Calls(Array.Empty<object>()))
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls(new object[] { arg0 }))
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

namespace StandIn
{
    using UnityEngine.Events;

    /// Host side of a scene's wiring: persistent calls, which Instantiate copies (like Unity's UnityEventTools).
    public static class EventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call) => Add(unityEvent, call, false, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => Add(unityEvent, call, false, null);
        public static void AddPersistentListener<TArg>(UnityEventBase unityEvent, UnityAction<TArg> call, TArg argument) => Add(unityEvent, call, true, argument);

        private static void Add(UnityEventBase unityEvent, Delegate call, bool hasArgument, object argument)
        {
            if (!(call.Target is UnityEngine.Object target))
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object.");
            }
            unityEvent.PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name, hasArgument = hasArgument, argument = argument });
        }
    }
}
