// Plain stand-in for the Unity engine's immediate-mode GUI (renders nothing): buttons are never pressed, fields and
// sliders give back the value they are handed, and a window runs its contents function once per call.
namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
        /// <summary>
        /// Unity looks the name up as a style in the current GUI skin; this stub only makes a new
        /// style that holds the name.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }

    public sealed class GUILayoutOption
    {
        public readonly string type;
        public readonly object value;
        public GUILayoutOption(string type, object value) { this.type = type; this.value = value; }
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static bool RepeatButton(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func(id);
            return clientRect;
        }
    }

    public class GUILayout
    {
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption("MaxWidth", maxWidth);
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => value;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }
}
