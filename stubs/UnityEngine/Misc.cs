// Stand-in for Unity's Time, Input, Screen, Application, SystemInfo, Handheld and Debug (UnityEngine): fixed-step time and scripted input from UnityPlayer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        internal static bool s_mouseWanted;
        static bool s_mouseHeld, s_mouseDown, s_mouseUp;

        public static Vector3 mousePosition;
        public static int touchCount { get { return s_mouseHeld ? 1 : 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
        public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }

        internal static void BeginFrame()
        {
            s_down.UnionWith(s_pending);
            s_pending.Clear();
            s_mouseDown = s_mouseWanted && !s_mouseHeld;
            s_mouseUp = !s_mouseWanted && s_mouseHeld;
            s_mouseHeld = s_mouseWanted;
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_mouseDown = s_mouseUp = false;
        }

        internal static void Reset()
        {
            s_pending.Clear();
            EndFrame();
            s_mouseWanted = s_mouseHeld = false;
            mousePosition = Vector3.zero;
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

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static string persistentDataPath { get { return UnityPlayer.DataFolder; } }
        public static SystemLanguage systemLanguage { get { return UnityPlayer.SystemLanguage ?? SystemLanguage.English; } }

        public static void Quit() { UnityPlayer.QuitRequested = true; }

        public static void OpenURL(string url) { UnityPlayer.LastOpenedURL = url; }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "UnityPlayer stand-in"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
        public static string deviceUniqueIdentifier { get { return "unityplayer-standin-device"; } }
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

    public static class Debug
    {
        public static void Log(object message) { UnityPlayer.AddLog(Convert.ToString(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { UnityPlayer.AddLog("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { UnityPlayer.AddLog("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }
}
