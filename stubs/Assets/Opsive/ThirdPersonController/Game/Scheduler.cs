// Stand-in for Opsive Third Person Controller's Scheduler: delayed calls on the engine clock, run by
// the Scheduler component's Update (one is made, kept across scenes, when none is in the scene).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class ScheduledEvent
    {
        public float EndTime;
        public Action Callback;
    }

    public class Scheduler : MonoBehaviour
    {
        private static Scheduler s_Instance;
        private static readonly List<ScheduledEvent> s_Events = new List<ScheduledEvent>();

        private void Awake()
        {
            if (s_Instance == null) { s_Instance = this; }
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            s_Events.Clear();
            EnsureInstance();
        }

        private static void EnsureInstance()
        {
            if (s_Instance != null) { return; }
            s_Instance = FindObjectOfType<Scheduler>();
            if (s_Instance != null) { return; }
            var go = new GameObject("Scheduler");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<Scheduler>();
        }

        public static ScheduledEvent Schedule(float delay, Action callback)
        {
            EnsureInstance();
            var scheduled = new ScheduledEvent { EndTime = Time.time + delay, Callback = callback };
            s_Events.Add(scheduled);
            return scheduled;
        }

        private void Update()
        {
            if (s_Instance != this) { return; }
            var now = Time.time;
            foreach (var scheduled in s_Events.ToArray())
            {
                if (scheduled.EndTime > now) { continue; }
                s_Events.Remove(scheduled);
                try { scheduled.Callback(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }
    }
}
