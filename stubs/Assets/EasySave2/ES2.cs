// Stand-in for Easy Save 2 (ES2): keyed values kept in one JSON file (defaultFile.txt) in
// Application.persistentDataPath; classes and components are saved by their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

public static class ES2
{
    static readonly JsonSerializerOptions Options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
    static readonly Assembly EngineAssembly = typeof(UnityEngine.Object).Assembly;

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "defaultFile.txt"); }
    }

    /// <summary>
    /// Easy Save 2 reads an identifier such as a file name with a ?tag= part as a file and a tag.
    /// Here the whole string is just one key in the single file, and every save rewrites that file.
    /// </summary>
    public static void Save<T>(T data, string identifier)
    {
        Write(identifier, data, typeof(T));
    }

    public static void Save<T>(T[] data, string identifier)
    {
        Write(identifier, data, typeof(T[]));
    }

    public static void Save<T>(List<T> data, string identifier)
    {
        Write(identifier, data, typeof(List<T>));
    }

    public static bool Exists(string identifier)
    {
        return ReadAll().ContainsKey(identifier);
    }

    public static T Load<T>(string identifier)
    {
        return (T)FromNode(Read(identifier), typeof(T), 0);
    }

    public static T[] LoadArray<T>(string identifier)
    {
        return (T[])FromNode(Read(identifier), typeof(T[]), 0);
    }

    public static List<T> LoadList<T>(string identifier)
    {
        return (List<T>)FromNode(Read(identifier), typeof(List<T>), 0);
    }

    static JsonObject ReadAll()
    {
        return File.Exists(FilePath) ? (JsonObject)JsonNode.Parse(File.ReadAllText(FilePath)) : new JsonObject();
    }

    static JsonNode Read(string identifier)
    {
        JsonNode node;
        if (!ReadAll().TryGetPropertyValue(identifier, out node))
        {
            throw new Exception("ES2: no data is saved with the identifier \"" + identifier + "\".");
        }
        return node;
    }

    static void Write(string identifier, object data, Type type)
    {
        JsonObject all = ReadAll();
        all[identifier] = ToNode(data, type, 0);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, all.ToJsonString());
    }

    static bool IsValue(Type t)
    {
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
    }

    static Type ElementType(Type t)
    {
        return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
    }

    static bool IsList(Type t)
    {
        return (t.IsArray && t.GetArrayRank() == 1) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
    }

    // What is saved inside a saved class: values, structs, the game's [Serializable] classes, and
    // one-dimensional arrays and lists of them; never UnityEngine.Object references or engine classes.
    static bool Savable(Type t)
    {
        if (IsValue(t))
        {
            return true;
        }
        if (IsList(t))
        {
            return Savable(ElementType(t));
        }
        if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t))
        {
            return false;
        }
        return t.IsValueType || (t.Assembly != EngineAssembly && t.IsDefined(typeof(SerializableAttribute), false));
    }

    static IEnumerable<FieldInfo> Fields(Type t)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        if (t.IsValueType && t.Assembly == EngineAssembly)
        {
            foreach (FieldInfo f in t.GetFields(flags))
            {
                yield return f;
            }
            yield break;
        }
        for (Type c = t; c != null && c != typeof(object) && c.Assembly != EngineAssembly; c = c.BaseType)
        {
            foreach (FieldInfo f in c.GetFields(flags))
            {
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Savable(f.FieldType))
                {
                    yield return f;
                }
            }
        }
    }

    static JsonNode ToNode(object value, Type t, int depth)
    {
        if (value == null || depth > 10)
        {
            return null;
        }
        if (IsValue(t))
        {
            return JsonSerializer.SerializeToNode(value, t, Options);
        }
        if (IsList(t))
        {
            JsonArray array = new JsonArray();
            foreach (object o in (IList)value)
            {
                array.Add(ToNode(o, ElementType(t), depth + 1));
            }
            return array;
        }
        JsonObject obj = new JsonObject();
        foreach (FieldInfo f in Fields(t))
        {
            obj[f.Name] = ToNode(f.GetValue(value), f.FieldType, depth + 1);
        }
        return obj;
    }

    static object FromNode(JsonNode node, Type t, int depth)
    {
        if (node == null)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }
        if (IsValue(t))
        {
            return node.Deserialize(t, Options);
        }
        if (IsList(t))
        {
            JsonArray array = node.AsArray();
            Type e = ElementType(t);
            IList list = t.IsArray ? Array.CreateInstance(e, array.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < array.Count; i++)
            {
                object o = FromNode(array[i], e, depth + 1);
                if (t.IsArray)
                {
                    list[i] = o;
                }
                else
                {
                    list.Add(o);
                }
            }
            return list;
        }
        // A component is loaded onto a new GameObject of its own, as Easy Save does.
        object result = typeof(Component).IsAssignableFrom(t) ? new GameObject(t.Name).AddComponent(t) : Activator.CreateInstance(t, true);
        JsonObject obj = node.AsObject();
        foreach (FieldInfo f in Fields(t))
        {
            JsonNode child;
            if (obj.TryGetPropertyValue(f.Name, out child))
            {
                f.SetValue(result, FromNode(child, f.FieldType, depth + 1));
            }
        }
        return result;
    }
}
