// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in; see DESIGN.md): scenes are built by
// callbacks the host registered; a scene nobody built loads empty. Loads happen at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public string name { get { return m_Data?.Name; } }
        /// <summary>
        /// Built from the name under a fixed folder; Unity reports where the scene asset really is.
        /// </summary>
        public string path { get { return m_Data == null ? null : "Assets/Scenes/" + m_Data.Name + ".unity"; } }
        public int buildIndex { get { return m_Data == null ? -1 : m_Data.BuildIndex; } }
        public int handle { get { return m_Data == null ? 0 : m_Data.Handle; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object o) { return o is Scene s && s.m_Data == m_Data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        internal static void RaiseLoaded(SceneData s, LoadSceneMode m) { sceneLoaded?.Invoke(new Scene(s), m); }
        internal static void RaiseUnloaded(SceneData s) { sceneUnloaded?.Invoke(new Scene(s)); }
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; }

        public static Scene GetActiveScene() { return new Scene(SceneData.Active); }
        public static Scene GetSceneByName(string name) { return new Scene(SceneData.LoadedScenes.FirstOrDefault(s => s.Name == name)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { SceneData.Queue(sceneName, mode, null); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(SceneData.NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            SceneData.Queue(sceneName, mode, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(SceneData.NameOf(sceneBuildIndex), mode); }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) { return SceneData.Unload(SceneData.LoadedScenes.FirstOrDefault(s => s.Name == sceneName)); }
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(Scene scene) { return SceneData.Unload(scene.m_Data); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.Loaded) return null;
            var op = new AsyncOperation();
            op.m_Finish = () => SceneData.Unload(scene.m_Data);
            op.m_Step = 1f;
            SceneData.s_Pending.Add(op);
            return op;
        }
    }
}
