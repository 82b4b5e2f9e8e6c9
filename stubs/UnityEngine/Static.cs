// Stand-in for the Unity engine, not Unity itself: time, screen, log, quit, random numbers,
// scene loading and input, held by the host between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        /// <summary>
        /// A fixed 1/60 s here, where Unity reports the real length of the last frame.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;

        public static float unscaledTime { get; internal set; }
    }

    public static class Screen
    {
        public static bool fullScreen;

        /// <summary>
        /// Fixed at 800 by 600 here; Unity reports the real window size.
        /// </summary>
        public static int width => 800;

        public static int height => 600;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers, unlike Unity, which seeds its
        /// generator differently on each start.
        /// </summary>
        internal static System.Random _random = new System.Random(1);

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public enum KeyCode
    {
        E,
        Q,
        R
    }

    public static class Input
    {
        private static readonly HashSet<string> _held = new HashSet<string>();
        private static readonly HashSet<string> _down = new HashSet<string>();
        private static readonly HashSet<string> _up = new HashSet<string>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => GetButton(key.ToString());

        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());

        public static bool GetKeyUp(KeyCode key) => GetButtonUp(key.ToString());

        public static bool GetButton(string buttonName) => _held.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => _down.Contains(buttonName);

        public static bool GetButtonUp(string buttonName) => _up.Contains(buttonName);

        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>
        /// The host holds or releases a key or button (a KeyCode name, Fire1 or Fire2).
        /// </summary>
        public static void Hold(string name, bool held)
        {
            if (held ? _held.Add(name) : _held.Remove(name))
            {
                (held ? _down : _up).Add(name);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            _axes.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine._pendingScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine._scene };
        }
    }
}
