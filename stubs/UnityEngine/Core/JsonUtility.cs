// Stand-in for Unity's JsonUtility (engine stand-in; see DESIGN.md): System.Text.Json with fields.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, s_Options); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            object src = FromJson(json, objectToOverwrite.GetType());
            using (JsonDocument doc = JsonDocument.Parse(json))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    var f = objectToOverwrite.GetType().GetField(p.Name);
                    if (f != null) f.SetValue(objectToOverwrite, f.GetValue(src));
                }
        }
    }
}
