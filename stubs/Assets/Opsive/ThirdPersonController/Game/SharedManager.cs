// Stand-in for Opsive Third Person Controller's SharedManager, SharedMethod and SharedProperty: a field
// m_Name of a SharedMethod/SharedProperty type is bound by reflection to the method SharedMethod_Name or
// the property SharedProperty_Name of a component on the given GameObject.
using System;
using System.Reflection;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class SharedMethod<TResult>
    {
        private readonly Func<TResult> m_Func;
        public SharedMethod(Func<TResult> func) { m_Func = func; }
        public TResult Invoke() { return m_Func(); }
    }

    public class SharedMethod<T1, TResult>
    {
        private readonly Func<T1, TResult> m_Func;
        public SharedMethod(Func<T1, TResult> func) { m_Func = func; }
        public TResult Invoke(T1 arg) { return m_Func(arg); }
    }

    public class SharedProperty<T>
    {
        private readonly Func<T> m_Get;
        private readonly Action<T> m_Set;
        public SharedProperty(Func<T> get, Action<T> set) { m_Get = get; m_Set = set; }
        public T Get() { return m_Get(); }
        public void Set(T value) { if (m_Set != null) { m_Set(value); } }
    }

    public static class SharedManager
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Binds the still unset shared fields of target to the components of owner.</summary>
        public static void InitializeSharedFields(GameObject owner, object target)
        {
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (!field.FieldType.IsGenericType || field.GetValue(target) != null) { continue; }
                    var definition = field.FieldType.GetGenericTypeDefinition();
                    var name = field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
                    object value = null;
                    foreach (var component in owner.GetComponents<Component>())
                    {
                        if (component == null) { continue; }
                        if (definition == typeof(SharedProperty<>))
                        {
                            var property = component.GetType().GetProperty("SharedProperty_" + name, Flags);
                            if (property == null) { continue; }
                            var argType = field.FieldType.GetGenericArguments()[0];
                            var getter = Delegate.CreateDelegate(typeof(Func<>).MakeGenericType(argType), component, property.GetGetMethod(true));
                            var setMethod = property.GetSetMethod(true);
                            var setter = setMethod == null ? null : Delegate.CreateDelegate(typeof(Action<>).MakeGenericType(argType), component, setMethod);
                            value = Activator.CreateInstance(field.FieldType, getter, setter);
                        }
                        else if (definition == typeof(SharedMethod<>) || definition == typeof(SharedMethod<,>))
                        {
                            var method = component.GetType().GetMethod("SharedMethod_" + name, Flags);
                            if (method == null) { continue; }
                            var args = field.FieldType.GetGenericArguments();
                            var funcType = args.Length == 1 ? typeof(Func<>).MakeGenericType(args) : typeof(Func<,>).MakeGenericType(args);
                            value = Activator.CreateInstance(field.FieldType, Delegate.CreateDelegate(funcType, component, method));
                        }
                        if (value != null) { break; }
                    }
                    if (value != null) { field.SetValue(target, value); }
                }
            }
        }
    }
}
