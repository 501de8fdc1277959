// Stand-in for Unity's Time, Input, Screen, Application, SystemInfo, Handheld and Debug (UnityEngine): fixed-step time and scripted input from UnityPlayer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Equals deltaTime because no time scale exists here. In Unity, deltaTime is scaled by
        /// Time.timeScale and the unscaled value is not.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            time += step;
        }

        internal static void Reset()
        {
            deltaTime = time = 0f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        // Taps reach the game as the host calling its handlers, so the pointer never goes down here.
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        internal static void BeginFrame()
        {
            s_down.UnionWith(s_pending);
            s_pending.Clear();
        }

        internal static void EndFrame()
        {
            s_down.Clear();
        }

        internal static void Reset()
        {
            s_pending.Clear();
            EndFrame();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always English, whatever the machine's language is, while Unity reports the device's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>
        /// Only sets a flag on UnityPlayer, where Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { UnityPlayer.QuitRequested = true; }

        public static void OpenURL(string url) { UnityPlayer.LastOpenedURL = url; }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "UnityPlayer stand-in"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string graphicsDeviceName { get { return "No graphics (stand-in)"; } }
        public static string operatingSystem { get { return "UnityPlayer stand-in OS"; } }
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    // The player's log is not kept: nothing reads it.
    public static class Debug
    {
        public static void Log(object message) { }
    }
}
