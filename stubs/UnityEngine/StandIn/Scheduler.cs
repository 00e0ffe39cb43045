// Stand-in engine internals: coroutine stepping, Invoke/InvokeRepeating and delayed Destroy, driven by
// the host loop at Unity's points of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Scheduler
    {
        internal enum Stage { Frame, Fixed, EndOfFrame }
        class InvokeEntry
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal float Time, Repeat;
            internal bool Cancelled;
        }

        const float Eps = 1e-4f;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();

        internal static void Clear()
        {
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.m_Wait = null;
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
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = y;
                c.m_ResumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        internal static void RunCoroutines(Stage stage)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                object w = c.m_Wait;
                bool ready;
                if (stage == Stage.Fixed) ready = w is WaitForFixedUpdate;
                else if (stage == Stage.EndOfFrame) ready = w is WaitForEndOfFrame;
                else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || Time.frameCount < c.m_ResumeFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.m_WaitUntil - Eps;
                else if (w is Coroutine k) ready = k.m_Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)owner && which(c)) c.m_Done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            if (Messages.Find(owner.GetType(), name) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return s_Invokes.Exists(e => !e.Cancelled && e.Owner == (object)owner && (name == null || e.Name == name));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled || Time.time < e.Time - Eps) continue;
                if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else e.Cancelled = true;
                Messages.Call(e.Owner, e.Name, null, true);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_Destroys.Add((obj, Time.time + t));
        }

        internal static void RunDestroys()
        {
            var due = s_Destroys.FindAll(d => Time.time >= d.time - Eps);
            s_Destroys.RemoveAll(d => Time.time >= d.time - Eps);
            foreach (var d in due)
                if (!d.obj.m_Destroyed) World.DestroyNow(d.obj);
        }
    }
}
