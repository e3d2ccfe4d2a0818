// Stand-in for Unity's runtime services: Time, Input (set by the host for the coming frame), PlayerPrefs (in memory),
// Debug, Application, Screen, LayerMask, Gizmos and the editor attributes (which do nothing here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time => (float)Host.time;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { None, Backspace, Escape, Equals, Minus, JoystickButton7 }

    /// <summary>Buttons, keys and axes as the host sets them for the coming frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), heldLast = new HashSet<string>(), pressOnce = new HashSet<string>(), releaseAfter = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host: presses a button (by name) or key (KeyCode name) for the coming frame, then releases it.</summary>
        public static void Press(string name) { pressOnce.Add(name); }
        public static void Press(KeyCode key) => Press(KeyName(key));
        /// <summary>Host: holds or releases a button or key from the coming frame on.</summary>
        public static void Hold(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
        public static void Hold(KeyCode key, bool down) => Hold(KeyName(key), down);
        /// <summary>Host: sets an axis value, kept until changed.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void Reset() { held.Clear(); heldLast.Clear(); pressOnce.Clear(); releaseAfter.Clear(); axes.Clear(); }
        internal static void BeginFrame()
        {
            foreach (var p in pressOnce) if (held.Add(p)) releaseAfter.Add(p);
            pressOnce.Clear();
        }
        internal static void EndFrame()
        {
            heldLast.Clear(); heldLast.UnionWith(held);
            foreach (var r in releaseAfter) held.Remove(r);
            releaseAfter.Clear();
        }

        /// <summary>
        /// Any name is accepted here; Unity's Input throws for a button not set up in the Input
        /// Manager.
        /// </summary>
        public static bool GetButtonDown(string name) => held.Contains(name) && !heldLast.Contains(name);
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(KeyName(key));
        public static bool GetKey(KeyCode key) => GetButton(KeyName(key));
        /// <summary>
        /// Any key name is accepted here, where Unity throws ArgumentException for a name it does
        /// not know.
        /// </summary>
        public static bool GetKeyDown(string key) => GetButtonDown(key.ToLowerInvariant());
        public static bool GetKey(string key) => GetButton(key.ToLowerInvariant());
        // Keys go by Unity's key names: "a", "1", "f5", "escape".
        static string KeyName(KeyCode key) { var n = key.ToString(); return (n.StartsWith("Alpha") ? n.Substring(5) : n).ToLowerInvariant(); }
        /// <summary>
        /// Returns the value as set, without the sensitivity and gravity smoothing Unity applies to
        /// keyboard axes.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) { float v = GetAxis(name); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "GroundSpecial", "Player", "Enemy" };
        public int value;
        /// <summary>
        /// Layer names come from the fixed table above, not from project settings; an unknown name
        /// gives -1, as in Unity.
        /// </summary>
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing in this stub.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class SerializeField : Attribute { }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
