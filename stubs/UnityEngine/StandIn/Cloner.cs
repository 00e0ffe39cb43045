// Stand-in engine internals: Object.Instantiate. Clones a whole GameObject hierarchy, copying the
// instance fields of each component and re-pointing references inside the hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Cloning a lone object that is not a GameObject or component copies it directly. Otherwise
    /// Clone builds a new GameObject for each one in World.Subtree of the source and creates a
    /// blank component of each undestroyed component's type. It copies fields only after that, so
    /// references found in the shared map point at the clones. The root gets the "(Clone)" suffix
    /// and the given parent. It takes the given pose, or the source's world pose unless it is
    /// parented without worldSpace, and is then registered with World. FillSerializedDefaults gives
    /// null serialized script fields an empty string, array, list or new object, up to seven nested
    /// levels.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            List<GameObject> sources = World.Subtree(src);
            var pairs = new List<(Component from, Component to)>();
            foreach (GameObject s in sources)
            {
                var d = new GameObject(s.m_Name, (SceneData)null) { tag = s.tag, layer = s.layer, isStatic = s.isStatic };
                d.m_ActiveSelf = s.m_ActiveSelf;
                map[s] = d;
                Transform st = s.m_Transform, dt = st.GetType() == typeof(Transform) ? d.m_Transform : World.ReplaceTransform(d, st.GetType());
                dt.m_LocalPosition = st.m_LocalPosition;
                dt.m_LocalRotation = st.m_LocalRotation;
                dt.m_LocalScale = st.m_LocalScale;
                if (s != src)
                {
                    dt.m_Parent = ((GameObject)map[st.m_Parent.m_GameObject]).m_Transform;
                    dt.m_Parent.m_Children.Add(dt);
                }
                map[st] = dt;
                pairs.Add((st, dt));
                foreach (Component c in s.m_Components.Skip(1))
                {
                    if (c.m_Destroyed) continue;
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.m_GameObject = d;
                    d.m_Components.Add(n);
                    map[c] = n;
                    pairs.Add((c, n));
                }
            }
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
                if (from is Behaviour fb) ((Behaviour)to).m_Enabled = fb.m_Enabled;
            }

            var root = (GameObject)map[src];
            root.m_Name = src.m_Name + "(Clone)";
            Transform rt = root.m_Transform, ot = src.m_Transform;
            Vector3 wp = ot.position;
            Quaternion wr = ot.rotation;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            else
            {
                root.m_Scene = SceneData.ForNewObjects;
            }
            if (pos.HasValue)
            {
                rt.position = pos.Value;
                rt.rotation = rot.Value;
            }
            else if (parent == null || worldSpace)
            {
                rt.position = wp;
                rt.rotation = wr;
            }
            World.SyncLive(root);
            World.Refresh(root);
            return (Object)map[original];
        }

        // Unity's serialization never leaves a serialized field of a script null: strings are empty,
        // arrays and lists empty, [Serializable] classes (UnityEvents too) made new, as AddComponent gives them.
        internal static void FillSerializedDefaults(object o, int depth = 0)
        {
            for (Type t = o.GetType(); t != null && !IsEngineBase(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(o) != null) continue;
                    object v = DefaultOf(f.FieldType, depth);
                    if (v != null) f.SetValue(o, v);
                }
        }

        static object DefaultOf(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]) ? Activator.CreateInstance(t) : null;
            if (depth >= 7 || t.IsValueType || typeof(Object).IsAssignableFrom(t) || !Serializable(t) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            object n = Activator.CreateInstance(t);
            FillSerializedDefaults(n, depth + 1);
            return n;
        }

        static bool Serializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly
                || t.IsSerializable && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    // Private fields without [SerializeField] are copied too, and so are
                    // dictionaries, which Unity's Instantiate leaves at their constructor values
                    // since it clones only serialized data.
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (TryCopy(f.GetValue(from), map, out object v)) f.SetValue(to, v);
                }
        }

        // Copies a field value; false when the clone keeps the value its constructor gave it.
        static bool TryCopy(object v, Dictionary<object, object> map, out object copy)
        {
            copy = v;
            if (v == null || v is string) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out object m)) copy = m;
                return true;
            }
            Type t = v.GetType();
            if (t.IsValueType)
            {
                if (!t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(Object).Assembly) CopyFields(v, v, map);
                return true;
            }
            if (map.TryGetValue(v, out copy)) return true;
            if (v is Delegate) return false;
            if (v is Array multi && multi.Rank > 1)
            {
                copy = map[v] = multi.Clone();
                return true;
            }
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = arr;
                for (int i = 0; i < a.Length; i++)
                    if (TryCopy(a.GetValue(i), map, out object e)) arr.SetValue(e, i);
                copy = arr;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || v is IDictionary)
            {
                object n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IDictionary d)
                {
                    foreach (DictionaryEntry e in d)
                        if (TryCopy(e.Key, map, out object k) && TryCopy(e.Value, map, out object val)) ((IDictionary)n)[k] = val;
                }
                else
                {
                    foreach (object e in (IList)v)
                        if (TryCopy(e, map, out object x)) ((IList)n).Add(x);
                }
                copy = n;
                return true;
            }
            if (t.IsSerializable && !t.IsAbstract)
            {
                object n = t.GetConstructor(Type.EmptyTypes) != null || t.GetConstructor(Flags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map);
                copy = n;
                return true;
            }
            copy = null;
            return false;
        }
    }
}
