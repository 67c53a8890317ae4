// Typed commands, one a line: the user's taps, touches, keys and tilt, frames to run, and what to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Commands
    {
        public const string Help =
            "tap Component.Method | touch Name | hold Name | release Name | drag Name DX DY | key KeyName | tilt X | net on|off | app pause|resume | " +
            "run N (frames) | wait S (seconds) | scene Name | screen | prefs | quit";

        /// <summary>
        /// Runs one command; returns what it prints, or null after quit.
        /// </summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return string.Empty;
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;

            switch (words[0])
            {
                case "tap":
                    return Tap(arg);
                case "touch":
                    return Touch(arg, true, true);
                case "hold":
                    return Touch(arg, true, false);
                case "release":
                    return Touch(arg, false, true);
                case "drag":
                    return Drag(arg);
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    EngineHost.Step();
                    return string.Empty;
                case "tilt":
                    float x = float.Parse(arg, CultureInfo.InvariantCulture);
                    Input.SetAcceleration(new Vector3(x, 0f, -1f));
                    Input.SetGyroGravity(new Vector3(x, 0f, -1f));
                    return string.Empty;
                case "net":
                    Network(arg == "on");
                    EngineHost.Step();
                    return string.Empty;
                case "app":
                    // The player leaves the app (pause) or comes back to it (resume).
                    EngineHost.Pause(arg == "pause");
                    EngineHost.Step();
                    return string.Empty;
                case "run":
                    EngineHost.RunFrames(int.Parse(arg));
                    return string.Empty;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "scene":
                    UnityEngine.SceneManagement.SceneManager.LoadScene(arg);
                    EngineHost.Step();
                    return string.Empty;
                case "screen":
                    return Screen();
                case "prefs":
                    return string.Join("\n", PlayerPrefs.All.OrderBy(p => p.Key).Select(p => p.Key + " = " + p.Value));
                case "quit":
                    EngineHost.Quit();
                    return null;
                default:
                    return "unknown command: " + line + "\n" + Help;
            }
        }

        /// <summary>
        /// The device's network goes up or down: the reachability setting changes and the platform's
        /// network-state receiver is told, as the device's connectivity plugin tells it.
        /// </summary>
        public static void Network(bool on)
        {
            Environment.SetEnvironmentVariable("UNITY_INTERNET_REACHABILITY", on ? "ReachableViaLocalAreaNetwork" : "NotReachable");
            GameObject receiver = GameObject.Find("NetworkStateReceiver");
            if (receiver != null)
                receiver.GetComponent<MIVEFEN.Connectivity.Internal.NetworkStateReceiver>().NetworkStateChange(on ? "1" : "0");
        }

        /// <summary>
        /// A scene button's tap: the method runs by name on the component, as the project's Button runs it.
        /// </summary>
        public static string Tap(string target)
        {
            int dot = target.LastIndexOf('.');
            string type = target.Substring(0, dot);
            string method = target.Substring(dot + 1);
            MonoBehaviour control = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == type);
            if (control == null)
                return "no active " + type;
            control.Invoke(method, 0f);
            EngineHost.Step();
            return string.Empty;
        }

        /// <summary>
        /// A finger on the named object: its Touchable or Multitouchable gets the touch messages in the next frame.
        /// </summary>
        public static string Touch(string name, bool down, bool up)
        {
            GameObject go = Touched(name);
            if (go == null)
                return "no active touchable " + name;
            Vector2 at = Fingers.ContainsKey(go) ? Fingers[go] : OnScreen(go);
            InFrames(go, () =>
            {
                if (down) Finger(go, TouchPhase.Began, at);
                if (up) Finger(go, TouchPhase.Ended, at);
            });
            return string.Empty;
        }

        /// <summary>
        /// A finger on the named object moves DX, DY screen pixels over a few frames: its touch handlers get the
        /// drag, its uGUI drag handlers their event data. A finger held there stays down, else it goes down
        /// before and up after.
        /// </summary>
        public static string Drag(string arg)
        {
            string[] words = arg.Split(' ');
            GameObject go = Touched(words[0]);
            if (go == null)
                return "no active touchable " + words[0];
            Vector2 step = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) * (1f / DragFrames);
            bool held = Fingers.ContainsKey(go);
            Vector2 at = held ? Fingers[go] : OnScreen(go);
            List<Action> frames = new List<Action>();
            if (!held)
                frames.Add(() => Finger(go, TouchPhase.Began, at));
            for (int i = 1; i <= DragFrames; i++)
            {
                Vector2 to = new Vector2(at.x + step.x * i, at.y + step.y * i);
                frames.Add(() => Finger(go, TouchPhase.Moved, to, step));
            }
            if (!held)
                frames.Add(() => Finger(go, TouchPhase.Ended, at));
            InFrames(go, frames.ToArray());
            return string.Empty;
        }

        const int DragFrames = 5;

        /// <summary>
        /// Where each finger that is down rests on the screen, by the object it touches.
        /// </summary>
        static readonly Dictionary<GameObject, Vector2> Fingers = new Dictionary<GameObject, Vector2>();

        static readonly HashSet<GameObject> Dragged = new HashSet<GameObject>();

        static GameObject Touched(string name)
        {
            return Object.FindObjectsOfType<MonoBehaviour>()
                .Where(b => b is Touchable || b is Multitouchable || b is IEventSystemHandler)
                .Select(b => b.gameObject)
                .FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// The object's place on the screen, seen by the interface camera the touch managers cast from.
        /// </summary>
        static Vector2 OnScreen(GameObject go)
        {
            TouchManager touches = Object.FindObjectsOfType<TouchManager>().FirstOrDefault();
            if (touches == null)
                return new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Vector3 viewport = touches.GetComponent<Camera>().WorldToViewportPoint(go.transform.position);
            return new Vector2(viewport.x * UnityEngine.Screen.width, viewport.y * UnityEngine.Screen.height);
        }

        /// <summary>
        /// Each action in a frame of its own, in the frame's Update after every pending Start, as a touch reaches the
        /// game through a touch manager's Update.
        /// </summary>
        static void InFrames(GameObject go, params Action[] actions)
        {
            go.AddComponent<Fingertip>().actions = new Queue<Action>(actions);
            EngineHost.RunFrames(actions.Length);
        }

        /// <summary>
        /// The host's finger on an object: one action each Update, then it lifts.
        /// </summary>
        class Fingertip : MonoBehaviour
        {
            public Queue<Action> actions;

            void Update()
            {
                actions.Dequeue()();
                if (actions.Count == 0)
                    Destroy(this);
            }
        }

        /// <summary>
        /// One touch message to the object's Touchable or Multitouchable and, for a move, its uGUI drag handlers.
        /// </summary>
        static void Finger(GameObject go, TouchPhase phase, Vector2 at, Vector2 delta = default(Vector2))
        {
            if (phase == TouchPhase.Ended)
                Fingers.Remove(go);
            else
                Fingers[go] = at;
            // a uGUI drag begins with the finger's first move and ends when it lifts
            bool begins = phase == TouchPhase.Moved && Dragged.Add(go);
            bool ends = phase == TouchPhase.Ended && Dragged.Remove(go);
            PointerEventData data = new PointerEventData { position = at, delta = delta };
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (begins && b is IBeginDragHandler begin)
                    begin.OnBeginDrag(data);
                if (phase == TouchPhase.Moved && b is IDragHandler drag)
                    drag.OnDrag(data);
                if (ends && b is IEndDragHandler end)
                    end.OnEndDrag(data);
                if (b is Touchable touchable)
                {
                    if (phase == TouchPhase.Began) touchable.OnTouchDown(at);
                    if (phase == TouchPhase.Moved) touchable.OnTouchDrag(at);
                    if (phase == TouchPhase.Ended) touchable.OnTouchUp();
                }
                else if (b is Multitouchable multitouchable)
                {
                    if (phase == TouchPhase.Began) multitouchable.OnTouchDown(at);
                    if (phase == TouchPhase.Moved) multitouchable.OnTouchDrag(at);
                    if (phase == TouchPhase.Ended) multitouchable.OnTouchUp();
                }
            }
        }

        /// <summary>
        /// The scene, its open panes and popups, and every text they show.
        /// </summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[" + EngineHost.ActiveSceneName + "]");
            // The curved world's bend (not drawn), while a ride's camera is its pivot.
            if (VacuumShaders.CurvedWorld.CurvedWorldBend.Pivot != null)
                sb.AppendLine("road bend: " + VacuumShaders.CurvedWorld.CurvedWorldBend.Amount);
            // The showroom's pivot (not drawn), while the garage is open.
            CarRotate showroom = Object.FindObjectOfType<CarRotate>();
            if (showroom != null)
                sb.AppendLine("showroom angle: " + ((Transform)Build.Get(showroom.showcaseCamera, "_Pivot")).localEulerAngles);
            foreach (GameObject root in Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).OrderBy(g => g.name))
                Print(root.transform, 0, sb);
            return sb.ToString().TrimEnd();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf || !Shows(t))
                return;
            string text = Caption(t);
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            if (!string.IsNullOrEmpty(text))
                sb.Append(": ").Append(text.Replace("\n", " "));
            sb.AppendLine();
            foreach (Transform child in Children(t))
                Print(child, depth + 1, sb);
        }

        /// <summary>
        /// An object is printed when it, or an active child of it, shows a text.
        /// </summary>
        static bool Shows(Transform t)
        {
            if (!t.gameObject.activeSelf)
                return false;
            return !string.IsNullOrEmpty(Caption(t)) || Children(t).Any(Shows);
        }

        /// <summary>
        /// The text an object shows: its TextMesh's, or its uGUI Text's; a progress bar of some width shows its fill.
        /// </summary>
        static string Caption(Transform t)
        {
            TextMesh text = t.GetComponent<TextMesh>();
            UnityEngine.UI.Text label = t.GetComponent<UnityEngine.UI.Text>();
            ProgressBarController bar = t.GetComponent<ProgressBarController>();
            if (bar != null && bar.maxSizeByX != 0f)
                return (100f * bar.fill.transform.localScale.x / bar.maxSizeByX).ToString("0", CultureInfo.InvariantCulture) + "%";
            return text != null ? text.text : label != null ? label.text : null;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
                yield return t.GetChild(i);
        }

        public static void RunScript(TextReader input, TextWriter output)
        {
            string line;
            while (!EngineHost.HasQuit && (line = input.ReadLine()) != null)
            {
                string result = Run(line);
                if (result == null)
                    return;
                if (result.Length > 0)
                    output.WriteLine(result);
            }
            // the game ended itself (its exit popup): no more commands reach it
            if (EngineHost.HasQuit)
                output.WriteLine("the game has quit");
        }
    }
}
