using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, against a server stand-in on a free loopback port, and
/// runs its frames.
/// </summary>
static class GameFixture
{
    private static GameServer.Server s_server;

    public static GameServer.Server Server
    {
        get
        {
            if (s_server == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                s_server = new GameServer.Server(port);
                s_server.Start();
            }
            return s_server;
        }
    }

    /// <summary>
    /// Ends the running game, then starts it anew with fresh settings pointing at the test server;
    /// with "UC" the player plays the UC build. Runs until the hall opens unless told not to.
    /// </summary>
    public static void Start(string sdk = "DL", bool toHall = true)
    {
        foreach (string name in new[] { "Main", "UIRoot", "PlatObj" })
        {
            for (GameObject obj = GameObject.Find(name); obj != null; obj = GameObject.Find(name))
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
        UnityPlayerActivity.Reset();
        UnityPlayerActivity.Sdk = sdk;
        EngineLoop.QuitRequested = false;
        Resources.RootPath = sdk == "UC" ? UCResources() : Path.Combine(AppContext.BaseDirectory, "Resources");
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        PlayerPrefs.SetString("serverInfo", new ServerConf.ServerInfo { ServerID = 1, Name = "Test", Host = "127.0.0.1", Port = Server.Port }.ToString());
        new GameObject("Main").AddComponent<AppMain>();
        Tick();
        if (toHall)
        {
            Assert.True(RunUntil(() => App.State.Current is HallState), "the game did not reach the hall");
        }
    }

    public static void Tick(int frames = 1, float deltaTime = 0.05f)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Tick(deltaTime);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds (server replies come in real time); false after 10 s.
    /// </summary>
    public static bool RunUntil(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > end)
            {
                return false;
            }
            Tick();
            Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>
    /// Waits until the server has taken a request that starts with this text; returns it.
    /// </summary>
    public static string WaitRequest(string start)
    {
        string found = null;
        RunUntil(() => (found = Array.Find(Server.Requests(), r => r.StartsWith(start))) != null);
        return found;
    }

    /// <summary>
    /// A copy of the game's resources with the UC build's platform prefab, as a UC build ships.
    /// </summary>
    private static string UCResources()
    {
        string root = Path.Combine(Path.GetTempPath(), "uc-resources");
        string source = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(root, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
        File.Copy(Path.Combine(AppContext.BaseDirectory, "UCPlatObj.prefab"), Path.Combine(root, "NowPlat", "PlatObj.prefab"), true);
        return root;
    }
}
