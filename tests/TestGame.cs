using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the start does: the game server stand-in on this machine, a data folder of
/// the test's own, the loading scene's objects, then frames.
/// </summary>
public static class TestGame
{
    public static readonly string ServerUrl;

    static TestGame()
    {
        int port = FreePort();
        GameServer.Server.Start(port);
        ServerUrl = "http://127.0.0.1:" + port;
        Environment.SetEnvironmentVariable("GAME_SERVER", ServerUrl);
    }

    /// <summary>A port on this machine that nothing listens on now.</summary>
    public static int FreePort()
    {
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        return dir;
    }

    /// <summary>Loading scene for a new player unless a data folder is given; runs until loading is done.</summary>
    public static LoadingMgr Boot(string dataDir = null)
    {
        if (dataDir == null)
        {
            // A new player: a data folder and a device of its own.
            NewDataDir();
            Environment.SetEnvironmentVariable("GAME_DEVICE_ID", Guid.NewGuid().ToString("N"));
        }
        else
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        }
        EngineLoop.Reset();
        // A new launch: the game's singletons start again.
        foreach (Type type in typeof(LoadingMgr).Assembly.GetTypes())
        {
            System.Reflection.FieldInfo field = type.GetField("g_Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            if (field != null && !type.ContainsGenericParameters)
            {
                field.SetValue(null, null);
            }
        }
        new GameObject("LoadingMgr").AddComponent<LoadingMgr>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        RunUntil(() => LoadingMgr.Inst.IsLoadCompleteScene);
        return LoadingMgr.Inst;
    }

    public static void Run(int frames, float deltaTime = 0.05f)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame(deltaTime);
        }
    }

    /// <summary>Runs frames until the condition holds, giving HTTP answers time to arrive.</summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames = 400, float deltaTime = 0.05f)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
            {
                return true;
            }
            EngineLoop.Frame(deltaTime);
            Thread.Sleep(5);
        }
        return condition();
    }

    /// <summary>Runs the steps and returns what they wrote to the console.</summary>
    public static string CaptureLog(Action steps)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            steps();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
