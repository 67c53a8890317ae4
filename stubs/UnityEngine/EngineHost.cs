// Plain stand-in for the Unity engine (renders nothing): the player loop, stepped by a host program.
//
// Host-facing API (all static on EngineHost):
//   Reset()                          destroy every object (DontDestroyOnLoad ones too), forget scenes, prefabs,
//                                    assets, timers and coroutines; reset Time, Input, Screen, OpenURL, Social,
//                                    the Android notification store and the logs; PlayerPrefs are read again
//                                    from disk on their next access.
//   RegisterScene(name, build)       the builder SceneManager.LoadScene(name) runs. Objects made inside the
//                                    builder get Awake/OnEnable after it returns (their fields are set by then,
//                                    as in a loaded scene); Start comes on their first frame.
//   CreatePrefab(name)               a GameObject that is an asset (in no scene, no messages); children made
//                                    with CreatePrefab and parented to it are assets too.
//   RegisterPrefab(path, go)         marks go (and its children) an asset that Resources.Load(path) returns
//                                    (a scene object is taken out of the scene silently);
//   RegisterPrefab(path, build)      same, with every GameObject made inside build() an asset from the start
//                                    (no Awake ever runs on it); returns the prefab.
//   LoadFirstScene(name)             loads a registered scene at once (outside a frame).
//   StepSeconds                      the frame step in seconds (default 1/30); Time.deltaTime = StepSeconds * timeScale.
//   Step(), RunFrames(n), RunSeconds(s)   run frames (RunFrames/RunSeconds stop once HasQuit).
//   Destroy(), LoadScene() and LoadSceneAsync() called between frames take effect at the end of the next
//   frame, except LoadScene between frames, which loads at once.
//   Pause(bool)                      OnApplicationPause(paused) to every behaviour of an active object.
//   Quit()                           OnApplicationQuit to every behaviour, then PlayerPrefs.Save(); HasQuit = true.
//   QuitRequested / HasQuit          the game asked to end (moveTaskToBack on the Android activity): Quit() runs at
//                                    the end of that frame.
//   ActiveSceneName                  name of the loaded scene.
//   Debug.Exceptions                 the exceptions logged (see Debug.cs).
//
// One frame: Start (for new behaviours) → fixed steps (FixedUpdate, physics trigger/collision messages,
// WaitForFixedUpdate coroutines) → mouse messages → Start → Update → coroutines (null, WaitForSeconds,
// nested, AsyncOperation/WWW) → Invoke timers → LateUpdate → WaitForEndOfFrame coroutines → deferred
// Destroy (OnDisable, OnDestroy) → scene loads → quit request. OnGUI is not sent. A message or coroutine that throws is logged (Debug.LogException)
// and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a single-threaded imitation of the player loop over static lists of live GameObjects,
    /// behaviours, coroutines, Invoke timers, pending destroys and pending scene loads. Step
    /// advances Time by StepSeconds and walks these lists in frame order, iterating copies so that
    /// handlers may add or remove entries while a pass runs. Messages are found by reflection,
    /// cached per type, name and argument count, and invoked with their exceptions logged. Two
    /// counters change how new objects are treated: while a prefab is being built they become
    /// assets, and while a scene builder runs, Awake and OnEnable are held back until it returns.
    /// </summary>
    public static class EngineHost
    {
        // ---- registry ----
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<SceneManagement.PendingLoad> s_PendingLoads = new List<SceneManagement.PendingLoad>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int s_BuildingAsset;
        static int s_BuildingScene;
        static bool s_EndOfFramePhase;
        static int s_FixedStepCount;
        static bool s_InFrame;

        public static float StepSeconds { get; set; } = 1f / 30f;
        public static string ActiveSceneName { get; internal set; } = "";
        public static bool QuitRequested { get; private set; }
        public static bool HasQuit { get; private set; }

        // ---- host API ----

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.transform.parent == null && !go.m_Destroyed) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Scenes.Clear();
            s_PendingLoads.Clear();
            s_BuildingAsset = 0;
            s_BuildingScene = 0;
            s_EndOfFramePhase = false;
            s_InFrame = false;
            s_FixedStepCount = 0;
            ActiveSceneName = "";
            QuitRequested = false;
            HasQuit = false;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Physics.Reset();
            Social.Reset();
            AndroidJavaObject.Reset();
            Debug.ClearLogs();
        }

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

        public static GameObject CreatePrefab(string name)
        {
            s_BuildingAsset++;
            try { return new GameObject(name); }
            finally { s_BuildingAsset--; }
        }

        public static void RegisterPrefab(string resourcePath, GameObject prefab)
        {
            if (!prefab.m_IsAsset) MakeAsset(prefab);
            Resources.Register(resourcePath, prefab);
        }

        public static GameObject RegisterPrefab(string resourcePath, Func<GameObject> build)
        {
            GameObject go;
            s_BuildingAsset++;
            try { go = build(); }
            finally { s_BuildingAsset--; }
            RegisterPrefab(resourcePath, go);
            return go;
        }

        public static void LoadFirstScene(string name)
        {
            if (!s_Scenes.ContainsKey(name)) { Debug.LogError(SceneManagement.SceneManager.NotInBuild(name)); return; }
            DoLoadScene(name);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n && !HasQuit; i++) Step(); }

        public static void RunSeconds(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / StepSeconds - 1e-4);
            RunFrames(n);
        }

        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

        public static void Quit()
        {
            if (HasQuit) return;
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            HasQuit = true;
        }

        internal static void RequestQuit() { QuitRequested = true; if (!s_InFrame) Quit(); }

        // ---- one frame ----

        public static void Step()
        {
            s_InFrame = true;
            try
            {
                float dt = StepSeconds;
                Time.s_FrameCount++;
                // Real time advances by exactly StepSeconds each frame and ignores timeScale,
                // unlike Unity, where real time follows the wall clock.
                Time.s_RealTime += dt;
                Time.s_DeltaTime = dt * Time.timeScale;
                Time.s_Time += Time.s_DeltaTime;
                Input.BeginFrame();

                RunStarts();
                // Unity also clamps Time.deltaTime to Time.maximumDeltaTime, but this stub leaves
                // deltaTime unclamped and only caps how far fixed time may lag, using a fixed
                // 0.3333 s. For example, fixedDeltaTime 0.02 gives ceil(16.665) = 17, so with
                // StepSeconds 1 the fixed time is pulled up to 0.34 s behind and 17 fixed steps
                // run in that frame.
                int maxSteps = (int)Math.Ceiling(0.3333f / Time.fixedDeltaTime);
                if (Time.s_Time - Time.s_FixedTime > maxSteps * Time.fixedDeltaTime)
                    Time.s_FixedTime = Time.s_Time - maxSteps * Time.fixedDeltaTime;
                while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixedStep = true;
                    try
                    {
                        s_FixedStepCount++;
                        ForEachRunning("FixedUpdate");
                        Physics.Step();
                        ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                    }
                    finally { Time.s_InFixedStep = false; }
                }
                Input.SendMouseEvents();
                RunStarts();
                ForEachRunning("Update");
                ResumeCoroutines(Coroutine.Wait.NextFrame);
                RunInvokes();
                ForEachRunning("LateUpdate");
                s_EndOfFramePhase = true;
                try { ResumeCoroutines(Coroutine.Wait.EndOfFrame); }
                finally { s_EndOfFramePhase = false; }
                ProcessDestroys();
                ProcessSceneLoads();
                Input.EndFrame();
            }
            finally { s_InFrame = false; }
            if (QuitRequested) Quit();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || !b.m_EnabledState || b.m_Started) continue;
                b.m_Started = true;
                Send(b, "Start");
            }
        }

        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_EnabledState && b.m_Started) Send(b, message);
        }

        // ---- messages ----

        /// <summary>The method named name that the type (or a base below MonoBehaviour) declares, of any access level.</summary>
        internal static MethodInfo FindMethod(Type type, string name) { return FindMethod(type, name, -1); }

        static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            var key = (type, name, maxParams);
            MethodInfo found;
            lock (s_Methods)
                if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (maxParams >= 0 && n > maxParams) continue;
                    if (found == null || n < found.GetParameters().Length) found = m;
                }
            }
            lock (s_Methods) s_Methods[key] = found;
            return found;
        }

        /// <summary>Sends a message to one behaviour if its class has the method; exceptions are logged.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] callArgs = null;
            if (ps.Length > 0)
            {
                callArgs = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return;
                    callArgs[i] = args[i];
                }
            }
            try
            {
                object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, callArgs, null);
                if (result is IEnumerator routine && !b.m_Destroyed) StartCoroutine(b, routine, null);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>A message to every behaviour on one GameObject (disabled ones too, as the engine does for physics messages).</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (go == null || !go.IsLive) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Send(mb, message, arg);
        }

        static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.activeInHierarchy) Send(b, message, args);
        }

        // ---- objects in the scenes ----

        internal static void RegisterObject(GameObject go) { s_Objects.Add(go); }
        internal static void RegisterBehaviour(MonoBehaviour b) { s_Behaviours.Add(b); }

        static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.IsLive) yield return go;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>Takes a hierarchy out of the scene, silently: it becomes an asset (no more messages, timers or coroutines).</summary>
        internal static void MakeAsset(GameObject root)
        {
            foreach (GameObject go in root.transform.Subtree())
            {
                go.m_IsAsset = true;
                RemoveRef(s_Objects, go);
                foreach (Component c in go.m_Components)
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    RemoveRef(s_Behaviours, mb);
                    StopCoroutines(mb, x => true);
                    CancelInvoke(mb, null);
                    mb.m_EnabledState = false;
                }
            }
        }

        internal static void Activate(GameObject root)
        {
            if (s_BuildingScene > 0) return;
            foreach (GameObject go in root.transform.Subtree())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) AwakeAndEnable(mb);
            }
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (s_BuildingScene > 0) return;
            GameObject go = mb.m_GameObject;
            if (!go.IsLive || !go.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Destroyed || !mb.m_Enabled || mb.m_EnabledState || !go.activeInHierarchy) return;
            mb.m_EnabledState = true;
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnabledState) return;
            mb.m_EnabledState = false;
            Send(mb, "OnDisable");
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in root.transform.Subtree())
            {
                if (!go.IsLive) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    StopCoroutines(mb, x => true);
                    Disable(mb);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Resources.IsAsset(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (theObject, true);");
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.s_Time + t : float.NegativeInfinity));
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                if (s_PendingDestroy[i].Value <= Time.s_Time) { due.Add(s_PendingDestroy[i]); s_PendingDestroy.RemoveAt(i); i--; }
            }
            foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.IsLive && go.activeInHierarchy) Deactivate(go);
                List<GameObject> all = new List<GameObject>(go.transform.Subtree());
                foreach (GameObject g in all)
                {
                    if (!g.IsLive) continue;
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                }
                Transform p = go.transform.m_Parent;
                if (p != null) { RemoveRef(p.m_Children, go.transform); go.transform.m_Parent = null; }
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    RemoveRef(s_Objects, g);
                    foreach (Component c in g.m_Components) ForgetComponent(c);
                }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (comp is MonoBehaviour mb && comp.m_GameObject.IsLive)
                {
                    StopCoroutines(mb, x => true);
                    Disable(mb);
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                RemoveRef(comp.m_GameObject.m_Components, comp);
                ForgetComponent(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void ForgetComponent(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                RemoveRef(s_Behaviours, mb);
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
        }

        // ---- scenes ----

        internal static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }

        internal static void QueueLoad(SceneManagement.PendingLoad load)
        {
            s_PendingLoads.Add(load);
            if (!s_InFrame && load.Operation == null) ProcessSceneLoads();
        }

        static void ProcessSceneLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                SceneManagement.PendingLoad load = s_PendingLoads[0];
                if (load.Operation != null && Time.s_FrameCount < load.Frame + 1) return;
                s_PendingLoads.RemoveAt(0);
                DoLoadScene(load.Name);
                if (load.Operation != null) { load.Operation.m_IsDone = true; }
            }
        }

        static void DoLoadScene(string name)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.IsLive && go.transform.parent == null && !go.m_DontDestroyOnLoad && (go.hideFlags & HideFlags.DontSave) == 0) DestroyNow(go);
            for (int i = 0; i < s_PendingDestroy.Count; i++)
                if (s_PendingDestroy[i].Key.m_Destroyed) { s_PendingDestroy.RemoveAt(i); i--; }
            ActiveSceneName = name;
            Time.s_LevelLoadTime = Time.s_Time;
            int before = s_Objects.Count;
            s_BuildingScene++;
            try { s_Scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_BuildingScene--; }
            if (s_BuildingScene > 0) return;
            foreach (GameObject go in s_Objects.ToArray())
                if (go.IsLive && go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || !owner.m_GameObject.IsLive || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.m_GameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.m_Done) return;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            if (c.m_Done) return;
            if (!more) { Finish(c); return; }
            object y = c.m_Routine.Current;
            c.m_WaitObject = null;
            c.m_ResumeFrame = Time.s_FrameCount + 1;
            if (y is WaitForSeconds ws) { c.m_Wait = Coroutine.Wait.Seconds; c.m_Until = Time.s_Time + ws.m_Seconds; }
            else if (y is WaitForEndOfFrame) { c.m_Wait = Coroutine.Wait.EndOfFrame; c.m_ResumeFrame = s_EndOfFramePhase ? Time.s_FrameCount + 1 : Time.s_FrameCount; }
            else if (y is WaitForFixedUpdate) { c.m_Wait = Coroutine.Wait.FixedUpdate; c.m_ResumeFrame = s_FixedStepCount + 1; }
            else if (y is Coroutine child)
            {
                if (child.m_Done) c.m_Wait = Coroutine.Wait.NextFrame;
                else { c.m_Wait = Coroutine.Wait.Child; c.m_WaitObject = child; }
            }
            else if (y is IEnumerator nested)
            {
                Coroutine ch = new Coroutine(c.m_Owner, nested, null);
                s_Coroutines.Add(ch);
                c.m_Wait = Coroutine.Wait.Child;
                c.m_WaitObject = ch;
                Advance(ch);
                if (ch.m_Done && c.m_Wait == Coroutine.Wait.Child && c.m_WaitObject == ch) c.m_Wait = Coroutine.Wait.NextFrame;
            }
            else if (y is AsyncOperation || y is WWW) { c.m_Wait = Coroutine.Wait.Poll; c.m_WaitObject = y; }
            else c.m_Wait = Coroutine.Wait.NextFrame;
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            foreach (Coroutine w in s_Coroutines.ToArray())
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Child && w.m_WaitObject == c)
                {
                    w.m_Wait = Coroutine.Wait.NextFrame;
                    if (OwnerAlive(w)) Advance(w);
                }
        }

        static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return !o.m_Destroyed && o.m_GameObject.IsLive && o.m_GameObject.activeInHierarchy;
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!OwnerAlive(c)) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
                bool go;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.NextFrame: go = phase == Coroutine.Wait.NextFrame && Time.s_FrameCount >= c.m_ResumeFrame; break;
                    case Coroutine.Wait.Seconds: go = phase == Coroutine.Wait.NextFrame && Time.s_FrameCount >= c.m_ResumeFrame && Time.s_Time >= c.m_Until; break;
                    case Coroutine.Wait.Poll: go = phase == Coroutine.Wait.NextFrame && Time.s_FrameCount >= c.m_ResumeFrame && IsDone(c.m_WaitObject); break;
                    case Coroutine.Wait.EndOfFrame: go = phase == Coroutine.Wait.EndOfFrame && Time.s_FrameCount >= c.m_ResumeFrame; break;
                    case Coroutine.Wait.FixedUpdate: go = phase == Coroutine.Wait.FixedUpdate && s_FixedStepCount >= c.m_ResumeFrame; break;
                    default: go = false; break;
                }
                if (go) Advance(c);
            }
        }

        static bool IsDone(object o)
        {
            if (o is AsyncOperation op) return op.isDone;
            if (o is WWW w) return w.isDone;
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)owner && !c.m_Done && which(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }

        // ---- Invoke timers ----

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public MethodInfo Method;
            public float Time;
            public float Rate;
            public bool Cancelled;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            MethodInfo m = name == null ? null : FindMethod(owner.GetType(), name, 0);
            if (m == null)
            {
                Debug.LogWarning("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Method = m, Time = Time.s_Time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
                if (e.Owner == (object)owner && (name == null || e.Name == name)) { e.Cancelled = true; s_Invokes.Remove(e); }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Owner == (object)owner && e.Name == name && !e.Cancelled) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                int guard = 0;
                while (!e.Cancelled && e.Time <= Time.s_Time && guard++ < 100)
                {
                    if (e.Owner.m_Destroyed) { e.Cancelled = true; s_Invokes.Remove(e); break; }
                    if (e.Rate <= 0f) { e.Cancelled = true; s_Invokes.Remove(e); }
                    else e.Time += e.Rate;
                    try { e.Method.Invoke(e.Owner, BindingFlags.DoNotWrapExceptions, null, null, null); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
            }
        }
    }
}
