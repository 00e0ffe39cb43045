// Stand-in for Unity's Resources and TextAsset (engine stand-in; see DESIGN.md): text files beside the
// build, host-registered prefabs, MonoBehaviour templates named by the path, blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, Type> s_Scripts;
        static int s_ScannedAssemblies;
        static readonly string[] s_TextExtensions = { ".txt", ".csv", ".tsv", ".json", ".bytes" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            string key = t.FullName + ":" + path;
            if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
            Object found = Find(path, t);
            if (found != null) s_Cache[key] = found;
            return found;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // Completes at once here; Unity unloads over later frames.
            op.Complete();
            return op;
        }

        static Object Find(string path, Type t)
        {
            bool any = t == typeof(Object);
            if (any || t == typeof(TextAsset))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                if (!any) return null;
            }
            if (any || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = Template(path);
                if (go == null || any || t == typeof(GameObject)) return go;
                return go.GetComponent(t);
            }
            // Any other concrete Object type gets a new blank instance named by the path, whether
            // or not anything exists there; Unity returns null when no asset matches.
            if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = path;
                return o;
            }
            return null;
        }

        static GameObject Template(string path)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject go)) return go;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Scripts == null || s_ScannedAssemblies != assemblies.Length)
            {
                s_ScannedAssemblies = assemblies.Length;
                s_Scripts = new Dictionary<string, Type>();
                foreach (Type x in assemblies.Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } }))
                    if (typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters) s_Scripts.TryAdd(x.Name, x);
            }
            // Without a registered prefab, a path whose last part names a MonoBehaviour class
            // yields a fresh template carrying that script; Unity returns null unless a prefab
            // exists at that path.
            if (!s_Scripts.TryGetValue(name, out Type type)) return null;
            go = Host.MakeTemplate(name);
            EmptySerializedCollections(go.AddComponent(type));
            return s_Prefabs[path] = go;
        }

        // A prefab's component is deserialized: its serialized arrays and lists are empty, never null.
        static void EmptySerializedCollections(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }
    }
}
