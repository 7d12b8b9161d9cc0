// Stand-in for Unity: keys and mouse read through the axes of ProjectSettings/InputManager.asset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly List<Dictionary<string, string>> axes = new List<Dictionary<string, string>>();
        static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
        static Vector2 mouse;

        static Input()
        {
            foreach (var line in Engine.Settings("InputManager.asset"))
            {
                var pair = line.Trim().TrimStart('-', ' ').Split(':', 2);
                if (pair[0] == "m_Name") axes.Add(new Dictionary<string, string>());
                if (pair.Length == 2 && axes.Count > 0) axes[^1][pair[0]] = pair[1].Trim();
            }
        }

        static IEnumerable<Dictionary<string, string>> Axes(string name)
        {
            var found = axes.Where(a => a["m_Name"] == name).ToList();
            return found.Count > 0 ? found : throw new ArgumentException($"Input Axis {name} is not setup");
        }

        // A key axis is +1 or -1 while its key is held; a mouse axis is this frame's movement.
        public static float GetAxis(string axisName)
        {
            foreach (var a in Axes(axisName))
            {
                // Unity eases a key axis toward its value by the axis's gravity and sensitivity,
                // and scales mouse axes by sensitivity. Here keys jump straight to their value and
                // mouse movement is raw.
                float value = a["type"] == "1" ? (a["axis"] == "0" ? mouse.x : mouse.y)
                    : (held.Contains(a["positiveButton"]) ? 1 : 0) - (held.Contains(a["negativeButton"]) ? 1 : 0);
                if (value != 0) return value;
            }
            return 0;
        }

        public static bool GetButtonDown(string buttonName) => Axes(buttonName).Any(a => pressed.Contains(a["positiveButton"]));

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString().ToLowerInvariant());

        // Host: key names as in InputManager.asset.
        public static void PressKey(string key)
        {
            held.Add(key);
            pressed.Add(key);
        }

        public static void ReleaseKey(string key) => held.Remove(key);

        public static void MoveMouse(float dx, float dy) => mouse = new Vector2 { x = dx, y = dy };

        internal static void EndFrame()
        {
            pressed.Clear();
            mouse = default;
        }
    }
}
