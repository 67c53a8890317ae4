// Plain stand-in for the Unity engine (renders nothing): Input (touches, keys, mouse, accelerometer, gyro),
// fed by the host. As on a phone, the mouse follows the first touch, and OnMouseDown/OnMouseDrag/OnMouseUp
// go to the collider under it (ray from the cameras).
// Host-facing setters (static on Input):
//   SetTouches(params Touch[])      the touches of the next frame only (Touch has settable position/fingerId/phase)
//   PressKey(KeyCode | string)      the key goes down for the next frame (GetKeyDown true in that frame)
//   SetAcceleration(Vector3)        Input.acceleration
//   SetGyroGravity(Vector3)         Input.gyro.gravity
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 1f / 60f;
        public Vector3 gravity { get { return Input.s_Gravity; } }
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        static Touch[] s_NextTouches;
        static readonly HashSet<string> s_Down = new HashSet<string>();
        static readonly HashSet<string> s_NextPress = new HashSet<string>();
        static Vector3 s_Mouse;
        static bool s_MouseDown, s_MouseWasDown;
        static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
        internal static Vector3 s_Gravity = new Vector3(0f, 0f, -1f);
        static Gyroscope s_Gyro = new Gyroscope();
        static GameObject s_MouseTarget;

        internal static void Reset()
        {
            s_Touches = new Touch[0];
            s_NextTouches = null;
            s_Down.Clear(); s_NextPress.Clear();
            s_Mouse = Vector3.zero;
            s_MouseDown = s_MouseWasDown = false;
            s_Acceleration = new Vector3(0f, 0f, -1f);
            s_Gravity = new Vector3(0f, 0f, -1f);
            s_Gyro = new Gyroscope();
            s_MouseTarget = null;
        }

        static string Key(KeyCode key) { return key.ToString().ToLowerInvariant(); }
        static string Key(string name) { return (name ?? "").ToLowerInvariant(); }

        // ---- host-facing ----

        public static void SetTouches(params Touch[] touches) { s_NextTouches = touches ?? new Touch[0]; }
        public static void PressKey(KeyCode key) { s_NextPress.Add(Key(key)); }
        public static void PressKey(string key) { s_NextPress.Add(Key(key)); }
        public static void SetAcceleration(Vector3 acceleration) { s_Acceleration = acceleration; }
        public static void SetGyroGravity(Vector3 gravity) { s_Gravity = gravity; }

        // ---- per frame (EngineHost) ----

        internal static void BeginFrame()
        {
            s_Touches = s_NextTouches ?? new Touch[0];
            s_NextTouches = null;
            s_Down.Clear();
            foreach (string k in s_NextPress) s_Down.Add(k);
            s_NextPress.Clear();
            s_MouseWasDown = s_MouseDown;
            if (s_Touches.Length > 0)
            {
                s_Mouse = s_Touches[0].position;
                s_MouseDown = s_Touches[0].phase != TouchPhase.Ended && s_Touches[0].phase != TouchPhase.Canceled;
            }
            else s_MouseDown = false;
        }

        internal static void EndFrame() { s_Down.Clear(); }

        /// <summary>OnMouseDown / OnMouseDrag / OnMouseUp to the collider under the mouse, as the engine sends them.</summary>
        internal static void SendMouseEvents()
        {
            if (s_MouseDown && !s_MouseWasDown)
            {
                s_MouseTarget = ObjectUnderMouse();
                if (s_MouseTarget != null) EngineHost.SendToObject(s_MouseTarget, "OnMouseDown", null);
            }
            else if (s_MouseDown && s_MouseTarget != null)
                EngineHost.SendToObject(s_MouseTarget, "OnMouseDrag", null);
            else if (!s_MouseDown && s_MouseWasDown && s_MouseTarget != null)
            {
                GameObject target = s_MouseTarget;
                s_MouseTarget = null;
                EngineHost.SendToObject(target, "OnMouseUp", null);
            }
        }

        static GameObject ObjectUnderMouse()
        {
            List<Camera> cams = new List<Camera>();
            Camera main = Camera.main;
            foreach (Camera c in Object.FindObjectsOfType<Camera>())
                if (c.enabled && c != main) cams.Add(c);
            if (main != null) cams.Add(main);
            foreach (Camera cam in cams)
            {
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(s_Mouse), out hit, float.PositiveInfinity, ~(1 << 2)))
                    return hit.collider.gameObject;
            }
            return null;
        }

        // ---- the game's side ----

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { return s_Touches.Length; } }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(Key(key)); }
        /// <summary>
        /// Any string, including null or an unknown name, is accepted here: it is lowercased and
        /// looked up among the keys pressed this frame. Unity throws an ArgumentException for a key
        /// name it does not know.
        /// </summary>
        public static bool GetKeyDown(string name) { return s_Down.Contains(Key(name)); }

        public static Vector3 mousePosition { get { return s_Mouse; } }
        public static Vector3 acceleration { get { return s_Acceleration; } }
        public static Gyroscope gyro { get { return s_Gyro; } }
    }
}
