// Stand-in of the Unity player: the host API (namespace StandIn) that boots the game's initializers,
// builds registered scenes, runs frames of 1/30 s in Unity's order and prints what a player would see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        static readonly List<MethodInfo> s_AfterSceneLoad = new List<MethodInfo>();
        static double s_FixedAccumulator;
        static bool s_QuitSent;

        public static bool QuitRequested { get; set; }
        public static bool PrintUi { get; set; } = true;

        // A fresh world: destroys every object (DontDestroyOnLoad too), scenes, time, registrations.
        public static void Reset(string dataFolder)
        {
            World.DestroyAll(g => true);
            World.Objects.Clear();
            World.Components.Clear();
            Scheduler.Clear();
            SceneData.Reset();
            Physics.ResetState();
            PresentationWorld.Reset();
            Time.Reset();
            Resources.s_Prefabs.Clear();
            Resources.s_Cache.Clear();
            PlayerPrefs.ClearCache();
            Application.ClearEvents();
            Application.version = "1.0";
            SceneManager.ClearEvents();
            s_AfterSceneLoad.Clear();
            s_FixedAccumulator = 0;
            QuitRequested = s_QuitSent = false;
            PrintUi = true;
            SetDataFolder(dataFolder);
        }

        public static void SetDataFolder(string folder)
        {
            Directory.CreateDirectory(folder);
            Application.s_PersistentDataPath = folder;
        }

        // Calls the [RuntimeInitializeOnLoadMethod] methods; AfterSceneLoad ones follow the next scene load.
        public static void Boot(params Assembly[] assemblies)
        {
            // Unity runs these initializers by itself at startup for the loaded assemblies; here
            // only the assemblies passed in are scanned, and only when Boot is called.
            var methods = assemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.a != null).ToList();
            RuntimeInitializeLoadType[] order = { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad };
            foreach (RuntimeInitializeLoadType type in order)
                foreach (var x in methods.Where(x => x.a.loadType == type)) Run(x.m);
            s_AfterSceneLoad.AddRange(methods.Where(x => x.a.loadType == RuntimeInitializeLoadType.AfterSceneLoad).Select(x => x.m));
        }

        internal static void AfterSceneLoad()
        {
            MethodInfo[] due = s_AfterSceneLoad.ToArray();
            s_AfterSceneLoad.Clear();
            foreach (MethodInfo m in due) Run(m);
        }

        static void Run(MethodInfo m)
        {
            try
            {
                m.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!SceneData.Registered.Contains(name)) SceneData.Registered.Add(name);
            SceneData.Builders[name] = build;
        }

        public static void RegisterPrefab(string resourcePath, GameObject template) { Resources.s_Prefabs[resourcePath] = template; }

        // A GameObject that is not live (no scene, no messages) until instantiated.
        public static GameObject MakeTemplate(string name) { return new GameObject(name, (SceneData)null); }

        // Loads a scene now (SceneManager.LoadScene waits for the next frame, as in Unity).
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { SceneData.Load(name, mode); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
            if (QuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                foreach (Component c in World.AllComponents()) Messages.Call(c, "OnApplicationQuit");
            }
        }

        public static void RunSeconds(float seconds) { Step(Mathf.CeilToInt(seconds / Time.FrameSeconds - 1e-3f)); }

        // A live GameObject of that name, active or not (GameObject.Find sees active ones only).
        public static GameObject FindAny(string name) { return World.Objects.FirstOrDefault(g => g.m_Name == name); }

        // The player leaves/returns to the app (OnApplicationPause).
        public static void Pause(bool paused)
        {
            foreach (Component c in World.AllComponents()) Messages.Call(c, "OnApplicationPause", paused);
        }

        // A tap on the live active GameObject of that name: presses its Button (or other Selectable).
        public static bool Tap(string gameObjectName)
        {
            // In Unity a tap reaches only what the EventSystem's raycast hits; here the first
            // live, active object of that name with an interactable Selectable is pressed, even if
            // it is covered or off screen.
            foreach (GameObject g in World.Objects.ToArray())
            {
                if (g.m_Name != gameObjectName || !g.activeInHierarchy) continue;
                var s = g.GetComponent<UnityEngine.UI.Selectable>();
                if (s == null || !s.IsInteractable()) continue;
                s.Press();
                return true;
            }
            return false;
        }

        internal static void ReportText(Component c, string text)
        {
            if (PrintUi && c != null && c.m_InWorld && c.gameObject.activeInHierarchy) Console.WriteLine("[text] " + c.name + ": " + text);
        }

        internal static void ReportClip(Object clip)
        {
            if (PrintUi && clip != null) Console.WriteLine("[clip] " + clip.name);
        }

        static void Frame()
        {
            Time.frameCount++;
            // Each frame lasts exactly Time.FrameSeconds of unscaled time, whatever the wall clock
            // does, while the Unity player measures the real time between frames; with timeScale
            // 0.5, dt is half of that fixed length.
            float dt = Time.FrameSeconds * Time.timeScale;
            Time.s_DeltaTime = dt;
            Time.s_Time += dt;
            Time.s_UnscaledTime += Time.FrameSeconds;
            SceneData.Pump();
            RunStarts();
            float fdt = Time.fixedDeltaTime;
            s_FixedAccumulator += dt;
            while (fdt > 0 && s_FixedAccumulator >= fdt - 1e-5)
            {
                s_FixedAccumulator -= fdt;
                Time.s_InFixedStep = true;
                Time.s_FixedTime += fdt;
                Send("FixedUpdate");
                Physics.StepSimulation(fdt);
                Scheduler.RunCoroutines(Scheduler.Stage.Fixed);
                Time.s_InFixedStep = false;
            }
            RunStarts();
            Send("Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines(Scheduler.Stage.Frame);
            PresentationWorld.Update(dt);
            Send("LateUpdate");
            Scheduler.RunCoroutines(Scheduler.Stage.EndOfFrame);
            Scheduler.RunDestroys();
        }

        static void RunStarts()
        {
            foreach (Component c in World.Components.ToArray())
                if (c.m_OnEnabled && !c.m_Started && !c.m_Destroyed)
                {
                    c.m_Started = true;
                    Messages.Call(c, "Start", null, true);
                }
        }

        static void Send(string message)
        {
            foreach (Component c in World.Components.ToArray())
                if (c.m_OnEnabled && c.m_Started && !c.m_Destroyed) Messages.Call(c, message, null, true);
        }
    }
}
