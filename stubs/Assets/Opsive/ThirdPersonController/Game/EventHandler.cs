// Stand-in for Opsive Third Person Controller's EventHandler: events by name, global or per GameObject,
// with zero to four typed arguments.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public static class EventHandler
    {
        private static readonly Dictionary<object, Dictionary<string, List<Delegate>>> s_Events = new Dictionary<object, Dictionary<string, List<Delegate>>>();
        private static readonly object s_Global = new object();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetEvents() { s_Events.Clear(); }

        private static void Register(object owner, string name, Delegate handler)
        {
            owner = owner ?? s_Global;
            if (!s_Events.TryGetValue(owner, out var events)) { s_Events[owner] = events = new Dictionary<string, List<Delegate>>(); }
            if (!events.TryGetValue(name, out var list)) { events[name] = list = new List<Delegate>(); }
            list.Add(handler);
        }

        private static void Unregister(object owner, string name, Delegate handler)
        {
            if (s_Events.TryGetValue(owner ?? s_Global, out var events) && events.TryGetValue(name, out var list)) { list.Remove(handler); }
        }

        private static IEnumerable<T> Handlers<T>(object owner, string name) where T : Delegate
        {
            if (!s_Events.TryGetValue(owner ?? s_Global, out var events) || !events.TryGetValue(name, out var list)) { yield break; }
            foreach (var handler in list.ToArray())
            {
                if (handler is T typed) { yield return typed; }
            }
        }

        public static void RegisterEvent(string name, Action handler) { Register(null, name, handler); }
        public static void RegisterEvent<T1>(string name, Action<T1> handler) { Register(null, name, handler); }
        public static void RegisterEvent<T1, T2>(string name, Action<T1, T2> handler) { Register(null, name, handler); }
        public static void RegisterEvent<T1, T2, T3>(string name, Action<T1, T2, T3> handler) { Register(null, name, handler); }
        public static void RegisterEvent(GameObject obj, string name, Action handler) { Register(obj, name, handler); }
        public static void RegisterEvent<T1>(GameObject obj, string name, Action<T1> handler) { Register(obj, name, handler); }
        public static void RegisterEvent<T1, T2>(GameObject obj, string name, Action<T1, T2> handler) { Register(obj, name, handler); }
        public static void RegisterEvent<T1, T2, T3>(GameObject obj, string name, Action<T1, T2, T3> handler) { Register(obj, name, handler); }
        public static void RegisterEvent<T1, T2, T3, T4>(GameObject obj, string name, Action<T1, T2, T3, T4> handler) { Register(obj, name, handler); }

        public static void UnregisterEvent(string name, Action handler) { Unregister(null, name, handler); }
        public static void UnregisterEvent<T1>(string name, Action<T1> handler) { Unregister(null, name, handler); }
        public static void UnregisterEvent<T1, T2>(string name, Action<T1, T2> handler) { Unregister(null, name, handler); }
        public static void UnregisterEvent<T1, T2, T3>(string name, Action<T1, T2, T3> handler) { Unregister(null, name, handler); }
        public static void UnregisterEvent(GameObject obj, string name, Action handler) { Unregister(obj, name, handler); }
        public static void UnregisterEvent<T1>(GameObject obj, string name, Action<T1> handler) { Unregister(obj, name, handler); }
        public static void UnregisterEvent<T1, T2>(GameObject obj, string name, Action<T1, T2> handler) { Unregister(obj, name, handler); }
        public static void UnregisterEvent<T1, T2, T3>(GameObject obj, string name, Action<T1, T2, T3> handler) { Unregister(obj, name, handler); }
        public static void UnregisterEvent<T1, T2, T3, T4>(GameObject obj, string name, Action<T1, T2, T3, T4> handler) { Unregister(obj, name, handler); }

        public static void ExecuteEvent(string name) { foreach (var h in Handlers<Action>(null, name)) { h(); } }
        public static void ExecuteEvent<T1>(string name, T1 a) { foreach (var h in Handlers<Action<T1>>(null, name)) { h(a); } }
        public static void ExecuteEvent<T1, T2>(string name, T1 a, T2 b) { foreach (var h in Handlers<Action<T1, T2>>(null, name)) { h(a, b); } }
        public static void ExecuteEvent<T1, T2, T3>(string name, T1 a, T2 b, T3 c) { foreach (var h in Handlers<Action<T1, T2, T3>>(null, name)) { h(a, b, c); } }
        public static void ExecuteEvent(GameObject obj, string name) { foreach (var h in Handlers<Action>(obj, name)) { h(); } }
        public static void ExecuteEvent<T1>(GameObject obj, string name, T1 a) { foreach (var h in Handlers<Action<T1>>(obj, name)) { h(a); } }
        public static void ExecuteEvent<T1, T2>(GameObject obj, string name, T1 a, T2 b) { foreach (var h in Handlers<Action<T1, T2>>(obj, name)) { h(a, b); } }
        public static void ExecuteEvent<T1, T2, T3>(GameObject obj, string name, T1 a, T2 b, T3 c) { foreach (var h in Handlers<Action<T1, T2, T3>>(obj, name)) { h(a, b, c); } }
        public static void ExecuteEvent<T1, T2, T3, T4>(GameObject obj, string name, T1 a, T2 b, T3 c, T4 d) { foreach (var h in Handlers<Action<T1, T2, T3, T4>>(obj, name)) { h(a, b, c, d); } }
    }
}
