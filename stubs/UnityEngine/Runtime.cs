// Stand-in for the game engine's services (UnityEngine): Time, Input fed by the host, Screen,
// Debug (to standard error), Random, PlayerPrefs kept in a file, Application and scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// These are plain settable fields here and nothing in this stub advances them. In Unity
        /// they are read-only properties that the engine updates each frame.
        /// </summary>
        public static float deltaTime, time, timeSinceLevelLoad;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow,
        LeftControl, RightControl, LeftShift, RightShift, LeftAlt, RightAlt,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Input for the coming frame, set by the host before it steps the loop.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static string[] joystickNames = new string[0];

        /// <summary>Presses a key for the next frame. A pad button stays held until ReleaseButton.</summary>
        public static void Press(KeyCode key) => down.Add(key);
        public static void PressButton(string name) { buttonsDown.Add(name); buttonsHeld.Add(name); }
        public static void ReleaseButton(string name) { if (buttonsHeld.Remove(name)) buttonsUp.Add(name); }
        /// <summary>An axis keeps its value, as a held stick does, until it is set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetMouse(int button, Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed && !mouseHeld[button]) { mouseDown[button] = true; if (button == 0) PressButton("MouseClick"); }
            if (!pressed && mouseHeld[button]) { mouseUp[button] = true; if (button == 0) ReleaseButton("MouseClick"); }
            mouseHeld[button] = pressed;
        }

        /// <summary>Lets go of every key, button, axis, touch and the mouse.</summary>
        public static void ResetInputAxes()
        {
            buttonsHeld.Clear(); axes.Clear();
            Array.Clear(mouseHeld, 0, 3);
            touches = new Touch[0];
            EndFrame();
        }

        internal static void EndFrame()
        {
            down.Clear();
            buttonsDown.Clear(); buttonsUp.Clear();
            Array.Clear(mouseDown, 0, 3); Array.Clear(mouseUp, 0, 3);
            touches = touches.Where(t => t.phase != TouchPhase.Ended).Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }

        public static KeyCode KeyFromName(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left ctrl": case "ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// A name that KeyFromName doesn't know gives KeyCode.None here, so the result is false.
        /// Unity throws for an unknown key name.
        /// </summary>
        public static bool GetKeyDown(string name) => down.Contains(KeyFromName(name));
        /// <summary>
        /// Button and axis names need no setup here: an unknown one reads false or 0. Unity throws
        /// for a button or axis that is not defined in its input settings.
        /// </summary>
        public static bool GetButton(string name) => buttonsHeld.Contains(name);
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        public static bool GetButtonUp(string name) => buttonsUp.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetMouseButton(int b) => mouseHeld[b];
        public static bool GetMouseButtonDown(int b) => mouseDown[b];
        public static bool GetMouseButtonUp(int b) => mouseUp[b];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
        public static string[] GetJoystickNames() => joystickNames;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and settable here. In Unity these are read-only and report the real
        /// window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }


    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
        /// <summary>
        /// NextDouble stays below 1, so max is never returned here. Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    /// <summary>Preferences kept in memory; Save writes them to <see cref="FilePath"/>, and they are read back at start.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        /// <summary>The preferences file: the PLAYERPREFS_FILE variable, else playerprefs.txt in the working folder.</summary>
        public static string FilePath
        {
            get => path ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
            set { path = value; Reload(); }
        }

        static PlayerPrefs() => Reload();

        /// <summary>Drops what is in memory and reads the file again, as a new start of the program does.</summary>
        public static void Reload()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[0]), v = Unescape(p[2]);
                values[key] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        public static void Save() => File.WriteAllLines(FilePath, values.Select(kv =>
            Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
            Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    public static class Application
    {
        [Obsolete("use SceneManager.GetActiveScene().name")]
        public static string loadedLevelName => Engine.activeScene;
        [Obsolete("use SceneManager.LoadScene")]
        public static void LoadLevel(string name) => Engine.RequestScene(name);
        [Obsolete("use SceneManager.LoadScene")]
        public static void LoadLevel(int index) => Engine.RequestScene(Engine.SceneName(index));
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed 4096 here, while Unity reports the device's memory in megabytes.
        /// </summary>
        public static int systemMemorySize = 4096;
    }

    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing here and returns a new operation at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string name) => Engine.RequestScene(name);
        public static void LoadScene(int buildIndex) => Engine.RequestScene(Engine.SceneName(buildIndex));
    }
}
