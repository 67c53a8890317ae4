// Plain stand-in for the Unity engine (renders nothing): PlayerPrefs, kept in memory and written as JSON to
// <Application.persistentDataPath>/prefs.json on Save() and on EngineHost.Quit(); read from that file on the
// first access after start or EngineHost.Reset. Host-facing: PlayerPrefs.All (every key with its value:
// int, float or string) and PlayerPrefs.FilePath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values loads the file on first use and caches it in s_Values, so Reset only drops the cache.
    /// Save does nothing until some call has loaded it, and it writes every pair in ordinal key
    /// order as an object holding a type tag and the value.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        /// <summary>Host-facing: the file the prefs are saved to.</summary>
        public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        /// <summary>Host-facing: every key and its value (int, float or string), sorted by key.</summary>
        public static IReadOnlyDictionary<string, object> All
        {
            get { return new SortedDictionary<string, object>(Values, StringComparer.Ordinal); }
        }

        internal static void Reset() { s_Values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) s_Values = Load();
                return s_Values;
            }
        }

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement type = p.Value.GetProperty("type"), value = p.Value.GetProperty("value");
                        switch (type.GetString())
                        {
                            case "int": values[p.Name] = value.GetInt32(); break;
                            case "float": values[p.Name] = value.GetSingle(); break;
                            default: values[p.Name] = value.GetString(); break;
                        }
                    }
                }
            }
            catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message); }
            return values;
        }

        public static void Save()
        {
            if (s_Values == null) return;
            string path = FilePath;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        foreach (KeyValuePair<string, object> kv in All)
                        {
                            w.WriteStartObject(kv.Key);
                            if (kv.Value is int i) { w.WriteString("type", "int"); w.WriteNumber("value", i); }
                            else if (kv.Value is float f) { w.WriteString("type", "float"); w.WriteNumber("value", f); }
                            else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(path, ms.ToArray());
                }
            }
            catch (Exception e) { Debug.LogError("PlayerPrefs: cannot write " + path + ": " + e.Message); }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteKey(string key) { Values.Remove(key); }
    }
}
