// Typed commands, one a line: the user's taps, touches, keys and tilt, frames to run, and what to print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Commands
    {
        public const string Help =
            "tap Component.Method | touch Name | hold Name | release Name | key KeyName | tilt X | net on|off | app pause|resume | " +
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
        /// A finger on the named object: its Touchable or Multitouchable gets the touch messages.
        /// </summary>
        public static string Touch(string name, bool down, bool up)
        {
            GameObject go = Object.FindObjectsOfType<MonoBehaviour>()
                .Where(b => b is Touchable || b is Multitouchable)
                .Select(b => b.gameObject)
                .FirstOrDefault(g => g.name == name);
            if (go == null)
                return "no active touchable " + name;
            Vector3 position = go.transform.position;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b is Touchable touchable)
                {
                    if (down) touchable.OnTouchDown(position);
                    if (up) touchable.OnTouchUp();
                }
                else if (b is Multitouchable multitouchable)
                {
                    if (down) multitouchable.OnTouchDown(position);
                    if (up) multitouchable.OnTouchUp();
                }
            }
            EngineHost.Step();
            return string.Empty;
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
        /// The text an object shows: its TextMesh's, or its uGUI Text's.
        /// </summary>
        static string Caption(Transform t)
        {
            TextMesh text = t.GetComponent<TextMesh>();
            UnityEngine.UI.Text label = t.GetComponent<UnityEngine.UI.Text>();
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
            while ((line = input.ReadLine()) != null)
            {
                string result = Run(line);
                if (result == null)
                    return;
                if (result.Length > 0)
                    output.WriteLine(result);
            }
        }
    }
}
