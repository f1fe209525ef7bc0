/*
 * Stand-in for the game engine's (UnityEngine) services: Time, Application, scene loading,
 * Resources, PlayerPrefs, Input (mouse and keys set by the host, no touches), Screen, Debug and
 * GUI labels. Plain state, as ../shared/engine.md describes.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get; set; }

        static Time() { Reset(); }

        internal static void Reset()
        {
            deltaTime = 0; time = 0; timeSinceLevelLoad = 0; fixedDeltaTime = EngineHost.FixedStep; timeScale = 1;
        }

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static void Quit() { quitRequested = true; }
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public bool allowSceneActivation { get; set; }
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0.9f; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object asset;
            return Engine.resources.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>
        /// Nothing is unloaded, and the operation comes back already done, unlike Unity, which
        /// frees unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary while the process runs, unlike Unity, which saves
        /// them to disk between runs.
        /// </summary>
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void DeleteAll() { values.Clear(); }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// The array is always empty, so GetTouch throws for any index, unlike Unity, which reports
        /// the current touches.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }

        /// <summary>
        /// Only button 0 can read as pressed, whereas Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void Reset() { keysDown.Clear(); mouseDown = false; mousePosition = Vector3.zero; multiTouchEnabled = false; }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();

        /// <summary>
        /// The text is only recorded; position and style are ignored and nothing is drawn, unlike
        /// Unity.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestSceneAsync(sceneName); }
    }
}
