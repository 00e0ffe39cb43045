// Stand-in for Unity's ScriptableObject (engine stand-in; see DESIGN.md).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            StandIn.Messages.Call(o, "Awake");
            StandIn.Messages.Call(o, "OnEnable");
            return o;
        }
    }
}
