// Stands in for Unity's engine assets and their loading: ScriptableObject, Sprite, AudioClip,
// TextAsset and Resources.Load.
// A ScriptableObject asset is "<path>.json" under the Resources folder next to the program, read
// like JsonUtility does (public fields and [SerializeField] private ones); any other asset
// (Sprite, AudioClip, TextAsset) is a file "<path>.<any extension>". The name is the file's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Unlike Unity, no Awake or OnEnable message is sent to the new instance.
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    /// <summary>A picture asset: only its name (the file's name) is known.</summary>
    public sealed class Sprite : Object { }

    /// <summary>A sound asset: only its name (the file's name) is known.</summary>
    public sealed class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        public byte[] bytes { get; internal set; }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>The asset at path (no extension, '/' separated) as systemTypeInstance, or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null)
                return asset;
            asset = LoadFromDisk(path, systemTypeInstance);
            if (asset != null)
                cache[key] = asset;
            return asset;
        }

        static Object LoadFromDisk(string path, Type type)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (!Directory.Exists(dir))
                return null;
            // File names compare case-insensitively, as Unity's asset lookup does.
            List<string> files = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase))
                    files.Add(f);
            files.Sort(StringComparer.Ordinal);

            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                string json = files.Find(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
                if (json == null) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json)))
                    Fill(so, doc.RootElement);
                so.name = Path.GetFileNameWithoutExtension(json);
                return so;
            }
            if (files.Count == 0 || !typeof(Object).IsAssignableFrom(type))
                return null;
            // An untyped load gives a TextAsset of the first matching file, even when that file is
            // the .json of a ScriptableObject asset, whereas Unity returns the asset as the type
            // it was imported as.
            if (type == typeof(Object))
                type = typeof(TextAsset);
            if (type.IsAbstract)
                return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(files[0]);
            TextAsset textAsset = asset as TextAsset;
            if (textAsset != null)
                textAsset.bytes = File.ReadAllBytes(files[0]);
            return asset;
        }

        /// <summary>Sets the serialized fields of target from the JSON object, as JsonUtility.FromJsonOverwrite.</summary>
        static void Fill(object target, JsonElement obj)
        {
            if (obj.ValueKind != JsonValueKind.Object) return;
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    JsonElement value;
                    if (!obj.TryGetProperty(field.Name, out value)) continue;
                    field.SetValue(target, Read(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        static object Read(JsonElement e, Type t, object existing)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
                return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(byte[]) && e.ValueKind == JsonValueKind.String)
                return Convert.FromBase64String(e.GetString());
            if (t.IsArray)
            {
                Type elementType = t.GetElementType();
                Array array = Array.CreateInstance(elementType, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                    array.SetValue(Read(item, elementType, null), i++);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(Read(item, elementType, null));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
                return existing; // references to other assets are not read from JSON
            object o = existing ?? Activator.CreateInstance(t, true);
            Fill(o, e);
            return o;
        }
    }
}
