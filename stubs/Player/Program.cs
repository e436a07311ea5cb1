// Stand-in of the host's part only: plays the Unity player. It puts the game's start script in the
// scene and runs frames until Application.Quit (or, with --frames N, for N frames).
using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the game at 30 frames a second; Escape on the console is the device's back key.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        int frames = args.Length > 1 && args[0] == "--frames" ? int.Parse(args[1]) : int.MaxValue;
        // The Android build carries the SDK of the platform whose prefab it ships.
        GameObject plat = Resources.Load<GameObject>(PlatConfig.PLAT_OBJ_NAME);
        if (plat != null && plat.GetComponent<MonoBehaviour>().GetType().Name == "UCManager")
        {
            UnityPlayerActivity.Sdk = "UC";
        }
        new GameObject("Main").AddComponent<AppMain>();
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
        {
            if (!Console.IsInputRedirected && Console.KeyAvailable && Console.ReadKey(true).Key == ConsoleKey.Escape)
            {
                Input.SimulateKeyDown(KeyCode.Escape);
            }
            EngineLoop.Tick(1f / 30);
            Thread.Sleep(33);
        }
        Debug.Log("Player stopped");
    }
}
