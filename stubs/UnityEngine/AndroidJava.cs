// Plain stand-in for the Unity engine (renders nothing): the Android Java bridge. It answers only the Java
// classes the game names:
//   java.util.Locale                  getDefault().getLanguage() → ISO-639-1 code of Application.systemLanguage
//   <package>.gps.GPSPlugin           the share plugin: _share(message, link) keeps both (AndroidShares.Shared)
//                                     and logs them: [GPSPlugin] share: message "…", link "…"
//   com.unity3d.player.UnityPlayer    GetStatic("currentActivity"); the activity's moveTaskToBack ends the
//                                     program (EngineHost.QuitRequested, Quit at the end of the frame)
//   <package>.notifications.NotifPlugin   the notification plugin, keeping scheduled notifications in memory and logging each schedule or removal:
//                                     _getCurrNum, _clear(id, bool), _clearAll(bool); any static call whose
//                                     first argument is a notification object ("..._set...") stores it.
// Any other class is missing, as on a device without it: an error is logged and calls return defaults.
// Host-facing: AndroidNotifications.Scheduled (the stored notifications) and AndroidNotifications.Add.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Host-facing: the notifications the notification plugin holds.</summary>
    public static class AndroidNotifications
    {
        public sealed class Entry
        {
            public int Id;
            public string Method;
            public object[] Args;
        }

        public static readonly List<Entry> Scheduled = new List<Entry>();
        /// <summary>The plugin's running notification number (_getCurrNum).</summary>
        public static int CurrentNumber { get; internal set; }

        public static void Add(int id, string method, params object[] args)
        {
            Scheduled.RemoveAll(e => e.Id == id);
            Scheduled.Add(new Entry { Id = id, Method = method, Args = args });
            CurrentNumber++;
        }

        internal static void Reset() { Scheduled.Clear(); CurrentNumber = 0; }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;
        internal readonly bool m_Missing;
        internal readonly object[] m_CtorArgs;

        internal static void Reset() { AndroidNotifications.Reset(); AndroidShares.Shared.Clear(); }

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_CtorArgs = args;
            m_Missing = !Known(className);
            // A class that cannot be found only logs an error here and leaves an object whose
            // calls return defaults, while Unity throws an AndroidJavaException from the
            // constructor.
            if (m_Missing) Debug.LogError("AndroidJavaException: java.lang.ClassNotFoundException: " + className);
        }

        static bool Known(string className)
        {
            return className == "java.util.Locale" || className == "com.unity3d.player.UnityPlayer"
                || className == "android.app.Activity" || className.EndsWith(".gps.GPSPlugin") || className.EndsWith(".notifications.NotifPlugin")
                || className.EndsWith(".notifications.MyNotification") || className.EndsWith(".notifications.NotifChannel");
        }

        /// <summary>
        /// Disposing does nothing in this stub, while Unity's Dispose releases the Java object that
        /// the wrapper references.
        /// </summary>
        public void Dispose() { }

        public void Call(string methodName, params object[] args) { Answer(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Answer(methodName, args, false)); }
        public void CallStatic(string methodName, params object[] args) { Answer(methodName, args, true); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Answer(methodName, args, true)); }

        public T GetStatic<T>(string fieldName)
        {
            if (!m_Missing && m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return Convert<T>(new AndroidJavaObject("android.app.Activity"));
            // A missing static field is logged and gives default(T) here, while Unity throws an
            // AndroidJavaException.
            if (!m_Missing) Debug.LogError("AndroidJavaException: java.lang.NoSuchFieldError: no static field " + fieldName + " in " + m_ClassName);
            return default(T);
        }

        static T Convert<T>(object v) { return v is T t ? t : default(T); }

        object Answer(string method, object[] args, bool isStatic)
        {
            if (m_Missing) return null;
            switch (m_ClassName)
            {
                case "java.util.Locale":
                    if (isStatic && method == "getDefault") return new AndroidJavaObject("java.util.Locale");
                    if (!isStatic && method == "getLanguage") return IsoCode(Application.systemLanguage);
                    break;
                case "android.app.Activity":
                    // Here moveTaskToBack ends the program, while on Android it only sends the
                    // activity's task to the background.
                    if (!isStatic && method == "moveTaskToBack") { EngineHost.RequestQuit(); return true; }
                    break;
                default:
                    if (m_ClassName.EndsWith(".gps.GPSPlugin") && isStatic && method == "_share") { AndroidShares.Add((string)args[0], (string)args[1]); return null; }
                    if (m_ClassName.EndsWith(".notifications.NotifPlugin") && isStatic) return Notifications(method, args);
                    break;
            }
            // An unknown method is logged and returns null, which a typed call turns into
            // default(T), while Unity throws an AndroidJavaException.
            Debug.LogError("AndroidJavaException: java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method " + method + " in " + m_ClassName);
            return null;
        }

        static object Notifications(string method, object[] args)
        {
            switch (method)
            {
                case "_getCurrNum":
                    return AndroidNotifications.CurrentNumber;
                case "_clear":
                    LogNotification(method, args);
                    AndroidNotifications.Scheduled.RemoveAll(e => e.Id == (int)args[0]);
                    return null;
                case "_clearAll":
                    LogNotification(method, args);
                    AndroidNotifications.Scheduled.Clear();
                    return null;
            }
            if (args.Length > 0 && args[0] is AndroidJavaObject notif && notif.m_ClassName.EndsWith(".notifications.MyNotification"))
            {
                int id = notif.m_CtorArgs.Length > 0 && notif.m_CtorArgs[0] is int i ? i : AndroidNotifications.CurrentNumber;
                LogNotification(method, notif.m_CtorArgs);
                AndroidNotifications.Add(id, method, notif.m_CtorArgs);
                return null;
            }
            Debug.LogError("AndroidJavaException: java.lang.NoSuchMethodError: no static method " + method);
            return null;
        }

        static void LogNotification(string method, object[] args) { Debug.Log("[NotifPlugin] " + method + "(" + string.Join(", ", args) + ")"); }

        static string IsoCode(SystemLanguage lang)
        {
            switch (lang.ToString())
            {
                case "Arabic": return "ar";
                case "Chinese": case "ChineseSimplified": case "ChineseTraditional": return "zh";
                case "Danish": return "da";
                case "Dutch": return "nl";
                case "French": return "fr";
                case "German": return "de";
                case "Indonesian": return "in";
                case "Italian": return "it";
                case "Japanese": return "ja";
                case "Korean": return "ko";
                case "Polish": return "pl";
                case "Portuguese": return "pt";
                case "Russian": return "ru";
                case "Spanish": return "es";
                case "Thai": return "th";
                case "Turkish": return "tr";
                default: return "en";
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Host-facing: the shares the share plugin was handed, oldest first.</summary>
    public static class AndroidShares
    {
        public static readonly List<(string Message, string Link)> Shared = new List<(string Message, string Link)>();

        internal static void Add(string message, string link)
        {
            Shared.Add((message, link));
            Debug.Log("[GPSPlugin] share: message \"" + message + "\", link \"" + link + "\"");
        }
    }
}
