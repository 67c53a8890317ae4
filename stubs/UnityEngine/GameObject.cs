// Plain stand-in for the Unity engine (renders nothing): GameObject, a named node of the scene holding a
// Transform and components. A GameObject registered as a prefab/asset (EngineHost.CreatePrefab,
// EngineHost.RegisterPrefab) is in no scene: it gets no messages and Find does not see it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;          // prefab / asset: outside every scene
        internal bool m_Constructing;     // being copied by Instantiate: no messages yet
        internal bool m_DontDestroyOnLoad;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, EngineHost.s_BuildingAsset > 0, false, false) { }

        public GameObject(string name, params Type[] components) : this(name, EngineHost.s_BuildingAsset > 0, false,
            Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        GameObject(string name, bool asset, bool constructing, bool rect)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Constructing = constructing;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset && !constructing) EngineHost.RegisterObject(this);
        }

        internal static GameObject CreateUnderConstruction(string name, bool rect) { return new GameObject(name, false, true, rect); }

        internal void AttachUnderConstruction(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        /// <summary>Ends an Instantiate copy: joins the scene (or the asset world of its parent) and activates.</summary>
        internal void FinishConstruction()
        {
            Transform p = m_Transform.m_Parent;
            bool asset = p != null && p.gameObject.m_IsAsset;
            bool ddol = p != null ? p.gameObject.m_DontDestroyOnLoad : false;
            foreach (GameObject go in m_Transform.Subtree())
            {
                go.m_Constructing = false;
                go.m_IsAsset = asset;
                go.m_DontDestroyOnLoad = ddol;
                if (!asset)
                {
                    EngineHost.RegisterObject(go);
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour mb) EngineHost.RegisterBehaviour(mb);
                }
            }
            if (!asset && activeInHierarchy) EngineHost.Activate(this);
        }

        internal bool IsLive { get { return !m_IsAsset && !m_Constructing && !m_Destroyed; } }

        internal void SetDontDestroyOnLoad(bool value)
        {
            foreach (GameObject go in m_Transform.Subtree()) go.m_DontDestroyOnLoad = value;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged". Unity throws for a
        /// tag that is not defined in its tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored as the layer here. Unity accepts only layers 0 to 31 and reports an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now || !IsLive) return;
            if (now) EngineHost.Activate(this); else EngineHost.Deactivate(this);
        }

        // ---- components ----

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components.ToArray())
                if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Component c in ComponentsInChildren(typeof(T), includeInactive)) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in ComponentsInChildren(typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in m_Transform.Subtree())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) return null;
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            if (componentType == typeof(Transform)) return m_Transform;
            // Only the first type named by each RequireComponent attribute (m_Type0) is added
            // here. Unity also adds the second and third types when the attribute names them.
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type req = ((RequireComponent)a).m_Type0;
                if (req != null && GetComponent(req) == null) AddComponent(req);
            }
            Component c = (Component)Cloner.CreateInstance(componentType);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && IsLive)
            {
                EngineHost.RegisterBehaviour(mb);
                if (activeInHierarchy) EngineHost.AwakeAndEnable(mb);
            }
            return c;
        }

        void ReplaceTransform(Transform nt)
        {
            Transform old = m_Transform;
            old.CopyTo(nt);
            nt.m_GameObject = this;
            nt.m_Parent = old.m_Parent;
            nt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in old.m_Children) child.m_Parent = nt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
            m_Components[0] = nt;
            m_Transform = nt;
            old.m_Destroyed = true;
        }

        // ---- finding (active objects of the loaded scenes only) ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in EngineHost.LiveObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.name != parts[0] || (rooted && go.transform.parent != null)) continue;
                Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that no object carries just gives an empty array in this stub. Unity throws when
        /// the tag is not defined in its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineHost.LiveObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
