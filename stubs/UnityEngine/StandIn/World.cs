// Stand-in engine internals: the live objects and components, activation (Awake/OnEnable/OnDisable)
// and destruction (OnDestroy). Used by the core types, the host loop and other stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();

        internal static IEnumerable<Component> AllComponents() { return Components.Where(c => !c.m_Destroyed).ToArray(); }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Add(Transform t)
            {
                list.Add(t.m_GameObject);
                foreach (Transform c in t.m_Children) Add(c);
            }
            Add(root.m_Transform);
            return list;
        }

        // Registers or unregisters the subtree as live after its root scene changed.
        internal static void SyncLive(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                bool live = g.IsLive;
                if (live == g.m_InWorld) continue;
                g.m_InWorld = live;
                if (live)
                {
                    Objects.Add(g);
                    foreach (Component c in g.m_Components) { c.m_InWorld = true; Components.Add(c); }
                }
                else
                {
                    Objects.Remove(g);
                    foreach (Component c in g.m_Components) { c.m_InWorld = false; Components.Remove(c); }
                }
            }
        }

        internal static void AddComponentLive(Component c)
        {
            c.m_InWorld = true;
            Components.Add(c);
            if (c.m_GameObject.m_Notified) Activate(c);
        }

        // Sends the messages for every object of the subtree whose live-and-active state changed.
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                bool now = g.m_InWorld && !g.m_Destroyed && g.activeInHierarchy;
                if (now == g.m_Notified) continue;
                g.m_Notified = now;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (g.m_Notified != now) break;
                    if (now) Activate(c);
                    else Deactivate(c);
                }
            }
        }

        static void Activate(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Call(c, "Awake", null, true);
            }
            if (c.m_Destroyed || !c.m_GameObject.m_Notified || c.m_OnEnabled) return;
            if (c is Behaviour b && !b.m_Enabled) return;
            c.m_OnEnabled = true;
            Messages.Call(c, "OnEnable", null, true);
        }

        static void Deactivate(Component c)
        {
            if (c.m_OnEnabled)
            {
                c.m_OnEnabled = false;
                Messages.Call(c, "OnDisable", null, true);
            }
            if (c is MonoBehaviour mb) Scheduler.Stop(mb, x => true);
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.m_Destroyed || !b.m_GameObject.m_Notified || b.m_Enabled == b.m_OnEnabled) return;
            b.m_OnEnabled = b.m_Enabled;
            Messages.Call(b, b.m_Enabled ? "OnEnable" : "OnDisable", null, true);
        }

        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.m_Transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            t.m_Children = old.m_Children;
            foreach (Transform c in t.m_Children) c.m_Parent = t;
            if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            go.m_Components[0] = t;
            go.m_Transform = t;
            old.m_Destroyed = true;
            if (old.m_InWorld)
            {
                Components.Remove(old);
                AddComponentLive(t);
            }
            return t;
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                List<GameObject> all = Subtree(g);
                foreach (GameObject x in all)
                    if (x.m_Notified)
                    {
                        x.m_Notified = false;
                        foreach (Component c in x.m_Components.ToArray()) Deactivate(c);
                    }
                foreach (GameObject x in all)
                    foreach (Component c in x.m_Components.ToArray())
                        if (c.m_Awoken && !c.m_Destroyed) Messages.Call(c, "OnDestroy", null, true);
                foreach (GameObject x in all)
                {
                    foreach (Component c in x.m_Components) Forget(c);
                    x.m_Destroyed = true;
                    x.m_InWorld = false;
                }
                Transform p = g.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(g.m_Transform);
                Objects.RemoveAll(x => x.m_Destroyed);
                Components.RemoveAll(c => c.m_Destroyed);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                // No check is made for components that depend on this one: Unity refuses, with an
                // error, to destroy a component that another on the object needs through
                // RequireComponent, while here it is removed anyway.
                Deactivate(c);
                if (c.m_Awoken) Messages.Call(c, "OnDestroy", null, true);
                Forget(c);
                c.m_GameObject.m_Components.Remove(c);
                Components.Remove(c);
            }
            else
            {
                // Any other object, a ScriptableObject included, is only flagged as destroyed: no
                // OnDestroy is sent, whereas Unity calls OnDestroy on a ScriptableObject that gets
                // destroyed.
                o.m_Destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            c.m_InWorld = false;
            c.m_OnEnabled = false;
            if (c is MonoBehaviour mb)
            {
                Scheduler.Stop(mb, x => true);
                Scheduler.CancelInvoke(mb, null);
            }
        }

        internal static void DestroyAll(Func<GameObject, bool> which)
        {
            foreach (GameObject g in Objects.Where(x => x.m_Transform.m_Parent == null && which(x)).ToArray())
                if (!g.m_Destroyed) DestroyNow(g);
        }
    }
}
