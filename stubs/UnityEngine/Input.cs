// Stand-in for Unity's Input (the keyboard, mouse and pads): the host presses keys and holds axes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab, Escape, Space, A, E, F, O, P, R, Mouse1,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button4, Joystick1Button5, Joystick1Button7, Joystick1Button9,
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Input
    {
        static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static Dictionary<string, float> s_previousAxes = new Dictionary<string, float>();
        static Dictionary<string, float> s_frameAxes = new Dictionary<string, float>();
        static bool s_zeroed;

        internal static void Reset()
        {
            s_held.Clear(); s_pressed.Clear(); s_down.Clear();
            s_axes.Clear(); s_previousAxes.Clear(); s_frameAxes.Clear();
            s_zeroed = false;
        }

        /// <summary>The key goes down (GetKeyDown holds through the next frame) and stays down.</summary>
        public static void Press(KeyCode key) { if (s_held.Add(key)) s_pressed.Add(key); }
        public static void Release(KeyCode key) { s_held.Remove(key); }
        public static void SetAxis(string name, float value) { s_axes[name] = value; }

        internal static void NextFrame()
        {
            s_zeroed = false;
            s_down = s_pressed;
            s_pressed = new HashSet<KeyCode>();
            s_previousAxes = s_frameAxes;
            s_frameAxes = new Dictionary<string, float>(s_axes);
        }

        public static bool GetKey(KeyCode key) => (s_held.Contains(key) && !s_zeroed) || s_down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool anyKeyDown => s_down.Count > 0;

        public static float GetAxis(string name) => s_frameAxes.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>
        /// GetAxis returns exactly the value set with SetAxis. Unity's GetAxis smooths keyboard and
        /// joystick axes by the axis's sensitivity and gravity, and only GetAxisRaw is unsmoothed.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetButtonDown(string name) =>
            GetAxis(name) != 0f && (!s_previousAxes.TryGetValue(name, out float p) || p == 0f);

        /// <summary>Keys and axes read 0 for the rest of this frame; what is still held counts again from the next.</summary>
        public static void ResetInputAxes()
        {
            s_zeroed = true;
            s_pressed.Clear(); s_down.Clear();
            s_frameAxes.Clear();
        }
    }
}
