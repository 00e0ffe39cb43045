// Stand-in for Unity's Input (engine stand-in; see DESIGN.md): the state comes from
// the host through StandIn.HostInput; a press or release counts as "down"/"up" for the frame that sees it.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return HostInput.Held("k" + (int)key); }
        public static bool GetKeyDown(KeyCode key) { return HostInput.Edge("k" + (int)key, true); }
        public static bool GetKeyUp(KeyCode key) { return HostInput.Edge("k" + (int)key, false); }
        public static bool GetKey(string name) { return GetKey(HostInput.KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(HostInput.KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(HostInput.KeyFromName(name)); }

        public static bool GetButton(string buttonName) { HostInput.Read(buttonName); return HostInput.Held("b" + buttonName) || HostInput.ButtonKeys(buttonName, GetKey); }
        public static bool GetButtonDown(string buttonName) { HostInput.Read(buttonName); return HostInput.Edge("b" + buttonName, true) || HostInput.ButtonKeys(buttonName, GetKeyDown); }
        public static bool GetButtonUp(string buttonName) { HostInput.Read(buttonName); return HostInput.Edge("b" + buttonName, false) || HostInput.ButtonKeys(buttonName, GetKeyUp); }

        public static float GetAxis(string axisName)
        {
            float v;
            if (HostInput.s_Axes.TryGetValue(axisName, out v)) { return v; }
            switch (axisName)
            {
                // Keys give only -1, 0 or 1 with no smoothing here, like Unity's GetAxisRaw;
                // Unity's GetAxis eases toward those values by the axis's gravity and sensitivity.
                case "Horizontal": return Key(KeyCode.RightArrow, KeyCode.D) - Key(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Key(KeyCode.UpArrow, KeyCode.W) - Key(KeyCode.DownArrow, KeyCode.S);
                // An axis that the host has not set and that is not listed reads as 0 here; Unity
                // throws an ArgumentException for an axis not set up in the input manager.
                default: return 0f;
            }
        }
        static float Key(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

    }
}

namespace StandIn
{
    // The host's side of Input: set keys, buttons and axes, then step frames.
    public static class HostInput
    {
        internal static readonly HashSet<string> s_Held = new HashSet<string>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        // Pending presses/releases: key -> (down?, frame first seen or -1).
        static readonly Dictionary<string, (bool down, int frame)> s_Edges = new Dictionary<string, (bool, int)>();
        static Dictionary<string, KeyCode> s_Names;


        public static void SetKey(KeyCode key, bool down) { Set("k" + (int)key, down); }
        public static void SetButton(string buttonName, bool down) { Set("b" + buttonName, down); }
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void Clear()
        {
            s_Held.Clear();
            s_Axes.Clear();
            s_Edges.Clear();
        }

        static void Set(string id, bool down)
        {
            if (down ? !s_Held.Add(id) : !s_Held.Remove(id)) { return; }
            s_Edges[id] = (down, -1);
        }

        // The names of the buttons the game has read: the touch-control buttons the host can press.
        static readonly HashSet<string> s_Read = new HashSet<string>();
        internal static void Read(string buttonName) { s_Read.Add(buttonName); }
        public static bool IsButtonRead(string buttonName) { return s_Read.Contains(buttonName); }

        internal static bool Held(string id) { return s_Held.Contains(id); }
        internal static bool Edge(string id, bool down)
        {
            (bool down, int frame) e;
            if (!s_Edges.TryGetValue(id, out e) || e.down != down) { return false; }
            if (e.frame < 0) { s_Edges[id] = e = (e.down, Time.frameCount); }
            return e.frame == Time.frameCount;
        }

        // Called once a frame by the presentation update: edges nobody asked about expire with this frame.
        internal static void EndFrame()
        {
            foreach (var id in new List<string>(s_Edges.Keys))
            {
                var e = s_Edges[id];
                if (e.frame < 0) { s_Edges[id] = (e.down, Time.frameCount); }
                else if (e.frame < Time.frameCount) { s_Edges.Remove(id); }
            }
        }

        // Unity's default input settings map these buttons to keys as well.
        internal static bool ButtonKeys(string button, Func<KeyCode, bool> test)
        {
            switch (button)
            {
                case "Fire1": return test(KeyCode.LeftControl) || test(KeyCode.Mouse0);
                case "Fire2": return test(KeyCode.LeftAlt) || test(KeyCode.Mouse1);
                case "Fire3": return test(KeyCode.LeftShift) || test(KeyCode.Mouse2);
                case "Jump": return test(KeyCode.Space);
                case "Submit": return test(KeyCode.Return) || test(KeyCode.KeypadEnter) || test(KeyCode.Space);
                case "Cancel": return test(KeyCode.Escape);
                // A button the host has not pressed and that is not listed reads as not pressed
                // here, where Unity throws an ArgumentException for a button not set up in the
                // input manager.
                default: return false;
            }
        }

        // Unity's key names: "a", "1", "[1]", "up", "left shift", "space", "f1", "mouse 0"...
        internal static KeyCode KeyFromName(string name)
        {
            if (s_Names == null)
            {
                s_Names = new Dictionary<string, KeyCode>();
                foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
                {
                    string n = k.ToString();
                    if (n.StartsWith("Alpha")) { n = n.Substring(5); }
                    else if (n.StartsWith("Keypad") && n.Length == 7) { n = "[" + n.Substring(6) + "]"; }
                    else if (n.EndsWith("Arrow")) { n = n.Substring(0, n.Length - 5); }
                    else
                    {
                        var sb = new System.Text.StringBuilder();
                        for (int i = 0; i < n.Length; i++)
                        {
                            if (i > 0 && (char.IsUpper(n[i]) || char.IsDigit(n[i]) && !char.IsDigit(n[i - 1]) && n[0] != 'F')) { sb.Append(' '); }
                            sb.Append(n[i]);
                        }
                        n = sb.ToString();
                    }
                    s_Names[n.ToLowerInvariant()] = k;
                }
            }
            KeyCode key;
            if (!s_Names.TryGetValue(name ?? "", out key)) { throw new ArgumentException("Input Key named: " + name + " is unknown"); }
            return key;
        }
    }
}
