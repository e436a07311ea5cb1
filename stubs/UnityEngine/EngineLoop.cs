// Stand-in of the Unity engine: the host-driven frame loop, time, input and application state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The frame loop; the host calls Tick once per frame.</summary>
    public static class EngineLoop
    {
        /// <summary>Set by Application.Quit; a host or a test may reset it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// One frame: advances time, runs Start of every behaviour not yet started (also of those
        /// the Starts create), delivers activity answers, then runs Update and the coroutines of every
        /// live behaviour in the scene.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            Time.s_deltaTime = deltaTime;
            Time.s_time += deltaTime;
            Time.s_frameCount++;
            Input.BeginFrame();
            while (Behaviours().Count(b => b.RunStart()) > 0)
            {
            }
            UnityPlayerActivity.DeliverAnswers();
            Behaviours().ForEach(b => b.RunFrame());
            Input.EndFrame();
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.SceneSnapshot())
            {
                behaviours.AddRange(go.m_components.OfType<MonoBehaviour>());
            }
            return behaviours;
        }
    }

    /// <summary>Frame time, advanced by the engine loop.</summary>
    public static class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static int s_frameCount;

        public static float time => s_time;

        public static float deltaTime => s_deltaTime;

        public static int frameCount => s_frameCount;
    }

    /// <summary>Keys pressed for one frame, simulated by the host.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        /// <summary>The key reads as down during the next frame tick only.</summary>
        public static void SimulateKeyDown(KeyCode key) => s_pending.Add(key);

        internal static void BeginFrame()
        {
            s_down.UnionWith(s_pending);
            s_pending.Clear();
        }

        internal static void EndFrame() => s_down.Clear();
    }

    /// <summary>Key codes that the game reads.</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>Platforms a player can run on.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    /// <summary>Platform, quit request and the streaming assets folder.</summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>Only sets EngineLoop.QuitRequested; the process keeps running.</summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
    }
}
