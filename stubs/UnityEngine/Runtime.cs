// Stand-in for the Unity engine: time, input (set by the host between frames), the console log, the application,
// the screen and the device. Written from the game's calls; no window, no devices.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// A fixed sixtieth of a second scaled by timeScale, unlike Unity, which measures the real
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        /// <summary>Set by the host.</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>Set by the host for one frame.</summary>
        public static Vector2 mouseScrollDelta { get; set; }

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis its
        /// input settings do not define.
        /// </summary>
        public static float GetAxisRaw(string axisName) =>
            (_axes.TryGetValue(axisName, out float value) ? value : 0f) + (axisName == "Mouse ScrollWheel" ? mouseScrollDelta.y : 0f);

        /// <summary>Host: hold a key down from the next frame on.</summary>
        public static void Press(KeyCode key)
        {
            if (_held.Add(key)) _down.Add(key);
        }
        /// <summary>Host: let a key go.</summary>
        public static void Release(KeyCode key)
        {
            if (_held.Remove(key)) _up.Add(key);
        }
        /// <summary>Host: hold an axis at a value until set again.</summary>
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        public static void ResetInputAxes()
        {
            _held.Clear();
            _axes.Clear();
            EndFrame();
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception);
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Zenvevo", "BlasterSim");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets");
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1000 by 1000 and writable, unlike Unity, where these are read-only and follow
        /// the real window.
        /// </summary>
        public static int width = 1000;
        public static int height = 1000;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        /// <summary>
        /// Always Desktop here, unlike Unity, which reports the actual device.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();
        public static float value => (float)_random.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive == maxExclusive ? minInclusive : minInclusive + (int)Math.Floor(value * (maxExclusive - minInclusive));
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2
    }
}
