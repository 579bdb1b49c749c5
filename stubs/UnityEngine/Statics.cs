// Stand-in for the Unity engine's static services, written for this project: Time, Input,
// Application, Debug (to stdout), Random, Mathf, RenderSettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static void Reset() { time = 0; deltaTime = 0; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        /// <summary>
        /// The orientation is fixed at LandscapeLeft here. Unity reports the device's actual
        /// orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get; } = DeviceOrientation.LandscapeLeft;
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        internal static void Press(KeyCode key) { pending.Add(key); }
        internal static void EndFrame()
        {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return EngineHost.DataPath; } }
        /// <summary>
        /// Quit only logs and sets a flag here. Unity closes the player, and ignores the call in
        /// the editor.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int seed { set { rng = new System.Random(value); } }
        /// <summary>Integers: min inclusive, max exclusive; floats: both inclusive, as Unity has it.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
    }

    public enum DeviceOrientation { Unknown, LandscapeLeft = 3 }
    public enum FogMode { Linear = 1, Exponential = 2 }
    public enum WrapMode { Once = 1, Loop = 2, Default = 0 }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
}
