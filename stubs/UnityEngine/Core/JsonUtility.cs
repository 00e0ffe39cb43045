// Stand-in for Unity's JsonUtility (engine stand-in; see DESIGN.md): System.Text.Json with fields.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, s_Options); }
    }
}
