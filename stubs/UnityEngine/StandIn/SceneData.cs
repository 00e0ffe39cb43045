// Stand-in engine internals: the scenes (loaded, active, DontDestroyOnLoad), the scenes the host
// registered, and scene loads queued by SceneManager and done at the start of a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    internal class SceneData
    {
        static int s_NextHandle;
        internal string Name;
        internal int BuildIndex;
        internal int Handle = ++s_NextHandle;
        internal bool Loaded;

        internal static SceneData Active;
        internal static SceneData Building;
        internal static SceneData DontDestroy;
        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        internal static readonly List<string> Registered = new List<string>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        static SceneData() { Reset(); }
        internal SceneData(string name, int buildIndex) { Name = name; BuildIndex = buildIndex; Loaded = true; }

        internal static SceneData ForNewObjects { get { return Building ?? Active; } }

        internal static void Reset()
        {
            LoadedScenes.Clear();
            Registered.Clear();
            Builders.Clear();
            s_Pending.Clear();
            Building = null;
            DontDestroy = new SceneData("DontDestroyOnLoad", -1);
            Active = new SceneData("Untitled", -1);
            LoadedScenes.Add(Active);
        }

        internal static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < Registered.Count ? Registered[buildIndex] : "Scene" + buildIndex;
        }

        internal static void Queue(string name, LoadSceneMode mode, AsyncOperation op)
        {
            bool async = op != null;
            op = op ?? new AsyncOperation { m_Step = 1f };
            op.m_Finish = () => Load(name, mode);
            if (!async) op.m_Progress = 0.9f;
            s_Pending.Add(op);
        }

        // Advances queued loads/unloads; called at the start of every frame.
        internal static void Pump()
        {
            foreach (AsyncOperation op in s_Pending.ToArray())
            {
                if (op.m_Progress >= 0.9f && op.allowSceneActivation)
                {
                    s_Pending.Remove(op);
                    op.Complete();
                }
                else
                {
                    // Progress climbs by m_Step each frame, capped at 0.9, rather than following
                    // real loading work; from 0 with m_Step 0.3 it reaches 0.9 on the third Pump
                    // and completes on the fourth if activation is allowed.
                    op.m_Progress = Mathf.Min(0.9f, op.m_Progress + op.m_Step);
                }
            }
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in LoadedScenes.ToArray()) Unload(s, false);
            var scene = new SceneData(name, Registered.IndexOf(name));
            LoadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || Active == null) Active = scene;
            Building = scene;
            try
            {
                // A name with no builder still loads, as an empty scene, where Unity logs an error
                // for a scene missing from the build settings and loads nothing.
                if (Builders.TryGetValue(name, out Action build)) build();
                else Console.WriteLine("Scene '" + name + "' is not built by the host: empty");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Building = null;
            Console.WriteLine("[scene] " + name + " loaded");
            SceneManager.RaiseLoaded(scene, mode);
            Host.AfterSceneLoad();
        }

        internal static bool Unload(SceneData s) { return Unload(s, true); }
        static bool Unload(SceneData s, bool pickActive)
        {
            if (s == null || !s.Loaded) return false;
            if (pickActive && LoadedScenes.Count == 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + s.Name + " is not supported.");
                return false;
            }
            World.DestroyAll(g => g.m_Scene == s);
            s.Loaded = false;
            LoadedScenes.Remove(s);
            if (Active == s && pickActive) Active = LoadedScenes.FirstOrDefault();
            SceneManager.RaiseUnloaded(s);
            return true;
        }
    }
}
