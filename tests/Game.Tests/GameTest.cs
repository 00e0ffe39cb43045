using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Start;
using StandIn;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Every test runs in a fresh world of the engine stand-in with its own temporary data folder.
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataFolder;

        protected GameTest()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Host.Reset(DataFolder);
            Host.PrintUi = false;
        }

        public void Dispose()
        {
            Host.Reset(DataFolder);
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }

        // A fresh start of the game (statics at their first values), then the main scene loaded and
        // one frame run. extra runs inside the build, before the roots are activated: objects made
        // there with MainScene.Root() wake with the scene.
        protected static SystemManager LoadMainScene(Action extra = null)
        {
            ResetStatics();
            Host.Boot(typeof(SystemManager).Assembly);
            MainScene.Register(extra);
            Host.LoadScene(MainScene.Name);
            Host.Step();
            return SystemManager.Instance;
        }

        // The names of the scenes loaded since StartGame, in order.
        protected static readonly List<string> Loaded = new List<string>();

        // A fresh start of the game from the Title scene, every scene registered as the start does.
        protected static void StartGame(Action mainExtra = null)
        {
            ResetStatics();
            FlowScenes.Register(mainExtra);
            Loaded.Clear();
            SceneManager.sceneLoaded += (scene, mode) => Loaded.Add(scene.name);
            Host.Boot(typeof(TitleManager).Assembly);
            Host.LoadScene("Title");
            Host.Step(3);
        }

        // Unity starts a fresh process with every static at its first value; the tests share one, so
        // the game's statics are noted when the test assembly loads and put back on each start.
        static readonly List<(FieldInfo Field, object Value)> s_Statics = new List<(FieldInfo, object)>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void NoteStatics()
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in typeof(SystemManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo f in t.GetFields(statics).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    s_Statics.Add((f, Copy(f.GetValue(null))));
        }

        protected static void ResetStatics()
        {
            foreach ((FieldInfo field, object value) in s_Statics) field.SetValue(null, Copy(value));
        }

        // Arrays and collections are copied, so a test's changes stay out of the first values.
        static object Copy(object value)
        {
            if (value is Array array) return array.Clone();
            Type t = value?.GetType();
            if (t != null && t.IsGenericType && t.Namespace == "System.Collections.Generic") return Activator.CreateInstance(t, value);
            return value;
        }
    }
}
