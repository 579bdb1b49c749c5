// Host API of the Unity engine stand-in, written for this project: what the player would do around
// the game's code. The example and the tests start it, step frames with their own time step, press
// keys and shut it down.
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Folder that holds the Resources tree (the prefab text files, configs, placeholders).</summary>
        public static string ResourcesPath { get; private set; }
        /// <summary>Folder where PlayerPrefs and other local files are kept.</summary>
        public static string DataPath { get; private set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Starts a fresh engine: empty scene, time at zero, PlayerPrefs read from the data folder.</summary>
        public static void Start(string resourcesPath, string dataPath)
        {
            Scene.Clear();
            Resources.ClearCache();
            ResourcesPath = resourcesPath;
            DataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            Time.Reset();
            QuitRequested = false;
            AndroidJavaObject.Reset();
            PlayerPrefs.Load();
        }

        /// <summary>Runs one frame, advancing Time.time by deltaTime seconds first.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            AndroidJavaObject.DeliverAnswers();
            Scene.RunFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames of the given step until the given number of game seconds has passed.</summary>
        public static void Run(float seconds, float step = 0.1f)
        {
            float end = Time.time + seconds - step / 2;
            do Step(step); while (Time.time < end);
        }

        /// <summary>The key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>Ends the session: OnApplicationQuit on every live behaviour, PlayerPrefs saved, scene cleared.</summary>
        public static void Shutdown()
        {
            Scene.Quit();
            PlayerPrefs.Save();
            Scene.Clear();
        }

        /// <summary>The live root objects of the scene, for printing the UI tree.</summary>
        public static GameObject[] Roots() { return System.Linq.Enumerable.ToArray(Scene.Roots()); }
    }
}
