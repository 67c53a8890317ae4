// Plain stand-in for the Unity engine (renders nothing): Resources, TextAsset and ScriptableObject.
// Assets come from a Resources folder: environment UNITY_RESOURCES_PATH, default <entry assembly folder>/Resources.
//   - a TextAsset from a file <path>.<ext> (.txt .json .xml .bytes .tsv .csv ...);
//   - a ScriptableObject subclass from <path>.json or <path>.asset holding JSON of its serialized fields
//     (an engine object field may name a resource path as a string);
//   - a GameObject (or a component of it) from a prefab the host registered (EngineHost.RegisterPrefab);
//   - otherwise a GameObject, AudioClip, Material, Texture, Sprite, Font, ... is a blank placeholder named
//     after the last part of the path, so missing art never blocks; TextAsset and ScriptableObject are null
//     when no file exists, as in the engine. Loaded assets are cached per path and type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return m_Bytes; } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Cloner.CreateInstance(type);
            Call(so, "Awake");
            Call(so, "OnEnable");
            return so;
        }

        static void Call(ScriptableObject so, string message)
        {
            for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(so, BindingFlags.DoNotWrapExceptions, null, null, null); }
                catch (Exception e) { Debug.LogException(e); }
                return;
            }
        }
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".tsv", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, string> s_TypeByExtension = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".wav", "AudioClip" }, { ".mp3", "AudioClip" }, { ".ogg", "AudioClip" }, { ".aif", "AudioClip" }, { ".aiff", "AudioClip" },
            { ".png", "Texture2D" }, { ".jpg", "Texture2D" }, { ".jpeg", "Texture2D" }, { ".tga", "Texture2D" }, { ".psd", "Texture2D" },
            { ".bmp", "Texture2D" }, { ".gif", "Texture2D" }, { ".exr", "Texture2D" }, { ".mat", "Material" }, { ".ttf", "Font" },
            { ".otf", "Font" }, { ".shader", "Shader" }, { ".anim", "AnimationClip" }, { ".prefab", "GameObject" }
        };

        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly HashSet<Object> s_Loaded = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Cache.Clear();
            s_Loaded.Clear();
        }

        internal static string Root
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "Resources") : p;
            }
        }

        static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        internal static void Register(string path, Object asset)
        {
            path = Normalize(path);
            s_Registered[path] = asset;
            s_Loaded.Add(asset);
            if (string.IsNullOrEmpty(asset.name)) asset.name = LastPart(path);
        }

        internal static bool IsAsset(Object o)
        {
            if (o is GameObject go) return go.m_IsAsset;
            if (o is Component c) return c.m_GameObject != null && c.m_GameObject.m_IsAsset;
            return s_Loaded.Contains(o);
        }

        static string LastPart(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type t = systemTypeInstance;
            Object reg;
            if (s_Registered.TryGetValue(path, out reg) && reg)
            {
                if (t.IsInstanceOfType(reg)) return reg;
                if (reg is GameObject rg && typeof(Component).IsAssignableFrom(t)) return rg.GetComponent(t);
                return null;
            }
            Object cached;
            if (s_Cache.TryGetValue((path, t), out cached) && cached) return cached;
            Object o = Create(path, t);
            if (o != null)
            {
                s_Cache[(path, t)] = o;
                s_Loaded.Add(o);
            }
            return o;
        }

        /// <summary>The files of the Resources folder named path.&lt;extension&gt; (exact name first, then ignoring case).</summary>
        static List<string> FilesFor(string path)
        {
            List<string> found = new List<string>();
            string root = Root;
            string full = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir) || name.Length == 0) return found;
            foreach (string f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (Path.GetFileNameWithoutExtension(f) == name) found.Add(f);
            }
            if (found.Count == 0)
                foreach (string f in Directory.GetFiles(dir))
                    if (!f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
                        && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) found.Add(f);
            found.Sort(StringComparer.Ordinal);
            return found;
        }

        static bool IsText(string file) { return s_TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()); }

        static Object Create(string path, Type t)
        {
            List<string> files = FilesFor(path);
            string name = LastPart(path);
            string textFile = files.FirstOrDefault(IsText);
            if (t == typeof(TextAsset) || (t == typeof(Object) && textFile != null))
                return textFile == null ? null : new TextAsset { m_Bytes = File.ReadAllBytes(textFile), name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                string json = files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                              ?? files.FirstOrDefault(f => f.EndsWith(".asset", StringComparison.OrdinalIgnoreCase));
                if (json == null || t.IsAbstract) return null;
                // Awake and OnEnable run inside CreateInstance, before the JSON below fills the
                // fields, so they see default values. Unity deserializes a loaded asset's fields
                // before it calls them.
                ScriptableObject so = ScriptableObject.CreateInstance(t);
                so.name = name;
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json)))
                        JsonReaderInto.Fill(so, t, doc.RootElement);
                }
                catch (Exception e) { Debug.LogException(e); }
                return so;
            }
            // the kind of asset the file is (an image is a Texture2D, a sound an AudioClip, ...)
            Type fileType = null;
            foreach (string f in files)
            {
                string typeName;
                if (s_TypeByExtension.TryGetValue(Path.GetExtension(f), out typeName)) { fileType = typeof(Object).Assembly.GetType("UnityEngine." + typeName); break; }
            }
            if (t == typeof(Object)) t = fileType ?? typeof(GameObject);
            else if (fileType != null && t != fileType && t.IsAssignableFrom(fileType)) t = fileType;
            return Placeholder(t, name);
        }

        internal static Object Placeholder(Type t, string name)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = EngineHost.CreatePrefab(name);
                if (t == typeof(GameObject)) return go;
                return t.IsAbstract ? null : go.AddComponent(t);
            }
            if (t.IsAbstract)
            {
                Type concrete = typeof(Object).Assembly.GetTypes()
                    .Where(x => t.IsAssignableFrom(x) && !x.IsAbstract).OrderBy(x => x.Name.Length).ThenBy(x => x.Name).FirstOrDefault();
                if (concrete == null) return null;
                t = concrete;
            }
            Object o = (Object)CreateBlank(t);
            o.name = name;
            return o;
        }

        static object CreateBlank(Type t)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (t.GetConstructor(all, null, Type.EmptyTypes, null) != null) return Cloner.CreateInstance(t);
            // else the smallest constructor that needs no object of its own type: ints 2, objects null
            ConstructorInfo best = t.GetConstructors(all)
                .Where(c => c.GetParameters().All(p => p.ParameterType == typeof(int) || (!p.ParameterType.IsValueType && !p.ParameterType.IsAssignableFrom(t))))
                .OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (best != null)
                return best.Invoke(best.GetParameters().Select(p => p.ParameterType == typeof(int) ? (object)2 : null).ToArray());
            return Cloner.CreateInstance(t);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            List<string> assetPaths = new List<string>();
            string dir = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    string rel = Path.GetRelativePath(Root, f).Replace(Path.DirectorySeparatorChar, '/');
                    string p = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!assetPaths.Contains(p)) assetPaths.Add(p);
                }
            }
            foreach (string key in s_Registered.Keys)
                if ((path.Length == 0 || key.StartsWith(path + "/")) && !assetPaths.Contains(key)) assetPaths.Add(key);
            assetPaths.Sort(StringComparer.Ordinal);
            List<T> result = new List<T>();
            foreach (string p in assetPaths)
            {
                // For GameObject, component and most asset types, a path with no matching file
                // still gives a blank placeholder. So LoadAll<GameObject> returns one object per
                // asset path, including text and image files. Unity returns only the assets that
                // are of type T.
                T o = Load(p, typeof(T)) as T;
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            string key = "<builtin>/" + path;
            Object cached;
            if (s_Cache.TryGetValue((key, typeof(T)), out cached) && cached) return (T)cached;
            // This always gives a blank placeholder named after the file. Unity returns its actual
            // built-in asset, such as its default font.
            Object o = Placeholder(typeof(T), Path.GetFileNameWithoutExtension(path));
            s_Cache[(key, typeof(T))] = o;
            s_Loaded.Add(o);
            return (T)o;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
            {
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components / AssetBundles or GameManagers");
                return;
            }
            if ((object)assetToUnload == null) return;
            // Only the cache entry is removed here. The object stays usable, and the next Load of
            // its path makes a new one. Unity frees the asset from memory.
            foreach (var key in s_Cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList())
                s_Cache.Remove(key);
        }

        /// <summary>
        /// Nothing is freed, and the operation reports done at once. Unity finds and unloads
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }
    }

    /// <summary>JSON (System.Text.Json DOM) into the serialized fields of an object, by field name.</summary>
    internal static class JsonReaderInto
    {
        internal static void Fill(object target, Type t, JsonElement obj)
        {
            if (obj.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Cloner.SerializedFields(t))
            {
                JsonElement e;
                if (!TryGet(obj, f.Name, out e)) continue;
                f.SetValue(target, Read(e, f.FieldType, f.GetValue(target)));
            }
        }

        static bool TryGet(JsonElement obj, string name, out JsonElement value)
        {
            if (obj.TryGetProperty(name, out value)) return true;
            foreach (JsonProperty p in obj.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) { value = p.Value; return true; }
            return false;
        }

        static object Read(JsonElement e, Type t, object current)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool))
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0)
                       || (e.ValueKind == JsonValueKind.String && e.GetString().Trim().ToLowerInvariant() == "true");
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, e.GetInt64());
                return Enum.Parse(t, e.GetString(), true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.String) return Resources.Load(e.GetString(), t);
                JsonElement n;
                if (e.ValueKind == JsonValueKind.Object && TryGet(e, "name", out n)) return Resources.Load(n.GetString(), t);
                return null;
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                if (e.ValueKind != JsonValueKind.Array) return current;
                Array a = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Read(item, et, null), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                if (e.ValueKind != JsonValueKind.Array) return current;
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, et, null));
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object) return current;
            object value = current ?? Cloner.CreateInstance(t);
            Fill(value, t, e);
            return value;
        }
    }
}
