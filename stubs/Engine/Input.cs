// Stand-in for the game engine's Time, Input, Screen, Application and Debug. The clock is the
// stand-in's frame clock; the host sets touches, the mouse and keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float timeScale { get; set; } = 1f;
        internal static double s_time, s_fixedTime, s_unscaledTime, s_realtime;
        public static float time => (float)s_time;
        public static float fixedTime => (float)s_fixedTime;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float realtimeSinceStartup => (float)s_realtime;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = 0;
            s_time = s_fixedTime = s_unscaledTime = s_realtime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        internal static readonly List<Touch> Touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static bool MouseDown;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => Touches.Count;
        public static Touch GetTouch(int index) => Touches[index];
        /// <summary>
        /// Only button 0 can ever report down here, while Unity also tracks the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && MouseDown;
        public static bool GetKey(KeyCode key) => Keys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed defaults changed only through the host, not the real display size that Unity
        /// reports.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Fixed values, unlike Unity, which gives false for isPlaying outside play mode and
        /// reports the platform actually running.
        /// </summary>
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
