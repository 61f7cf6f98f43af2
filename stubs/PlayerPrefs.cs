// Stands in for Unity's engine PlayerPrefs: the keys are kept in the JSON file
// "playerprefs.json" in Application.persistentDataPath, read on first use (again whenever that
// folder changes) and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only int and string values are kept, unlike Unity's PlayerPrefs, which also has GetFloat and
    /// SetFloat.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "playerprefs.json";

        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static string FilePath
        {
            get
            {
                string dir = Application.persistentDataPath;
                return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, FileName);
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (file != loadedFrom)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = file;
                    if (file != null && File.Exists(file))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                                values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        /// <summary>
        /// Every set writes the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            string file = FilePath;
            if (file == null || file != loadedFrom) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }
}
