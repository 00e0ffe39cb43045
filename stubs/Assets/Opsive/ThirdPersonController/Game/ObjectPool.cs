// Stand-in for Opsive Third Person Controller's ObjectPool: instantiates through the engine and reuses
// the inactive objects that were given back with Destroy.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public static class ObjectPool
    {
        private static readonly Dictionary<int, Stack<GameObject>> s_Pooled = new Dictionary<int, Stack<GameObject>>();
        private static readonly Dictionary<GameObject, int> s_OriginalOf = new Dictionary<GameObject, int>();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetPool() { s_Pooled.Clear(); s_OriginalOf.Clear(); }

        public static GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Instantiate(original, position, rotation, parent);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var id = original.GetInstanceID();
            if (s_Pooled.TryGetValue(id, out var stack))
            {
                while (stack.Count > 0)
                {
                    var pooled = stack.Pop();
                    if (pooled == null) { continue; }
                    pooled.transform.SetParent(parent);
                    pooled.transform.position = position;
                    pooled.transform.rotation = rotation;
                    pooled.SetActive(true);
                    return pooled;
                }
            }
            var instance = Object.Instantiate(original, position, rotation, parent);
            s_OriginalOf[instance] = id;
            return instance;
        }

        /// <summary>Pooled objects are deactivated and kept for reuse; others are destroyed.</summary>
        public static void Destroy(GameObject instance)
        {
            if (instance == null) { return; }
            if (!s_OriginalOf.TryGetValue(instance, out var id))
            {
                Object.Destroy(instance);
                return;
            }
            instance.SetActive(false);
            if (!s_Pooled.TryGetValue(id, out var stack)) { s_Pooled[id] = stack = new Stack<GameObject>(); }
            if (!stack.Contains(instance)) { stack.Push(instance); }
        }
    }
}
