// Plain stand-in for the Unity engine (renders nothing): the engine enums and constants that src names.
using System;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, N = 110 }

    /// <summary>
    /// Only these languages are declared, though with Unity's numbers; the engine's enum has more
    /// members.
    /// </summary>
    public enum SystemLanguage
    {
        Arabic = 1, Chinese = 6, Danish = 8, Dutch = 9, English = 10, French = 14, German = 15, Indonesian = 20,
        Italian = 21, Japanese = 22, Korean = 23, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34,
        Thai = 36, Turkish = 37, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum Space { World, Self }

    [Flags]
    public enum HideFlags { None = 0, DontSave = 52 }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20 }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
