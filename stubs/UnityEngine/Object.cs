// Plain stand-in for the Unity engine (renders nothing): UnityEngine.Object, the base of every engine
// object. A destroyed object compares equal to null, as in the engine. Instantiate copies a GameObject
// with its children and components the way the engine serializes them (see Cloner below).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Equality and the bool conversion treat a destroyed object as null, and Destroy and
    /// DestroyImmediate pass their work to EngineHost. Instantiate goes through Cloner in two
    /// passes. CopyHierarchy first creates every GameObject and component copy and records each in
    /// an identity map. Only then are each component's fields copied, so references into the
    /// hierarchy can be redirected through the finished map. FinishConstruction runs on the new
    /// root after it has been placed.
    /// </summary>
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        /// <summary>
        /// The name of a destroyed object can still be read and set in this stub, unlike Unity,
        /// which throws MissingReferenceException.
        /// </summary>
        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceID; }

        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (Resources.IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (theObject, true);");
                return;
            }
            EngineHost.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c) go = c.gameObject;
            if ((object)go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetDontDestroyOnLoad(true);
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null, null);
        }

        // ---- finding (active objects of the loaded scenes only) ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in EngineHost.FindObjects(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineHost.FindObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    /// <summary>
    /// The engine's copy of objects: a GameObject hierarchy is copied object by object; each component is a
    /// new instance of its type whose fields are copied as the engine serializes them: for project scripts
    /// the public or [SerializeField] instance fields that are not [NonSerialized] and whose type the engine
    /// serializes; for the engine's own components and assets all of their fields but [NonSerialized] ones
    /// (their dictionaries get their own copies). Arrays and List&lt;&gt; are copied
    /// element by element, [Serializable] classes deeply; references to objects inside the copied hierarchy
    /// point to their copies, others are kept.
    /// </summary>
    internal static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if ((object)srcComp != null) srcGo = srcComp.gameObject;
            if ((object)srcGo == null)
            {
                Object copy = CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyHierarchy(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                    CopyComponent(c, (Component)pair.Value, map);
            }
            Transform t = root.transform;
            if (parent != null)
            {
                if (position.HasValue) { t.SetParent(parent, false); t.position = position.Value; t.rotation = rotation.Value; }
                else t.SetParent(parent, worldSpace);
            }
            else if (position.HasValue)
            {
                t.localPosition = position.Value;
                t.localRotation = rotation.Value;
            }
            root.FinishConstruction();
            if ((object)srcComp != null) return map[srcComp];
            return root;
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = GameObject.CreateUnderConstruction(src.name, src.transform is RectTransform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            src.transform.CopyTo(dst.transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)CreateInstance(c.GetType());
                dst.AttachUnderConstruction(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.AttachChildRaw(dst.transform);
            }
            return dst;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            dst.hideFlags = src.hideFlags;
            CopyFields(src, dst, src.GetType(), map, 0);
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)CreateInstance(original.GetType());
            CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            return copy;
        }

        internal static object CreateInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static bool IsEngineType(Type t) { return t.Assembly == s_Engine; }

        /// <summary>The instance fields of t and its bases that the engine copies, down to (not into) the engine's base classes.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (Type k = t; k != null && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour)
                 && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(object); k = k.BaseType)
            {
                bool engine = IsEngineType(k);
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050 // the engine's own [NonSerialized] / [Serializable] rules
                    if (f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
#pragma warning restore SYSLIB0050
                    if (engine) { yield return f; continue; }
                    if (f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (IsEngineType(t)) return !typeof(Delegate).IsAssignableFrom(t);
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || t.IsPointer) return false;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
#pragma warning disable SYSLIB0050
            return (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
        }

        static bool IsSerializableElement(Type e)
        {
            if (e.IsArray || (e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializableType(e);
        }

        internal static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(t))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared))
            {
                Object o = v as Object;
                if ((object)o == null) return null;
                Object mapped;
                if (map.TryGetValue(o, out mapped)) return mapped;
                return o;
            }
            if (declared.IsValueType || declared == typeof(string)) return v;
            if (declared.IsArray)
            {
                Type e = declared.GetElementType();
                Array a = v as Array;
                if (a == null) return Array.CreateInstance(e, 0);
                Array na = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), e, map, depth), i);
                return na;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = declared.GetGenericArguments()[0];
                IList nl = (IList)Activator.CreateInstance(declared);
                if (v is IList l) foreach (object item in l) nl.Add(CloneValue(item, e, map, depth));
                return nl;
            }
            if (v is IDictionary d && v.GetType().IsGenericType)
            {
                // an engine object's own table (material properties, animator parameters): its own copy
                IDictionary nd = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry entry in d)
                    nd[entry.Key] = entry.Value == null ? null : CloneValue(entry.Value, entry.Value.GetType(), map, depth);
                return nd;
            }
            if (!IsSerializableType(declared) || declared.IsAbstract || declared.IsInterface)
                return v; // engine data of a kind the engine does not copy deeply: shared
            if (depth >= 10) return null;
            if (v == null && IsEngineType(declared)) return null;
            object copy = CreateInstance(declared);
            if (v != null) CopyFields(v, copy, declared, map, depth + 1);
            return copy;
        }
    }
}
